/*
 * Holds queued Match3IAction objects and runs them strictly in order: Update advances the front
 * action and removes each one that reports done.
 */
using UnityEngine.Assertions;
using System.Collections.Generic;

/// <summary>
/// Wrapper queue class for convenience
/// </summary>
public class MRActionsQueue {
	
	private List<Match3IAction> queue;
	
	public MRActionsQueue() {
		queue = new List<Match3IAction>();
	}
	
	public void Enqueue(Match3IAction action) {
		queue.Add(action);
	}

	/// <summary>
	/// An index outside the list is ignored instead of throwing.
	/// </summary>
	public void Dequeue(int index = 0) {
		if (index < 0 || index > queue.Count - 1) {
			return;
		}
		queue.RemoveAt(index);
	}
	
	public void Clean() {
		queue = new List<Match3IAction>();
	}
	
	/// <summary>
	/// Finished actions are removed within the same call, so several instant actions can complete
	/// in one frame. Returns true while an action is still running and false once the list is
	/// empty.
	/// </summary>
	public bool Update() {
		while (queue.Count > 0) {
			Match3IAction action = queue[0];
			action.Update();
			if (action.IsDone()) {
				Dequeue();
			}
			else {
				return true;
			}
		}
		return false;
	}
	
	public bool IsEmpty() {
		return queue.Count < 1;
	}
}
