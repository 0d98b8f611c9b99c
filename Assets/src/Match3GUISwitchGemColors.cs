/*
 * Recolours the gems in one frame. For each gem on the field with a logic gem, it looks up that
 * gem's colour name in the settings. If the gem's stored colour differs, it saves the new one and
 * restarts state 0 so the new colour appears. Unless built with false, or the manager is not
 * initialised, it then enqueues Match3GUIAfterReshuffleEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3GUISwitchGemColors : Match3IAction
{
	public Match3GUISwitchGemColors(bool effect = true)
	{
		this.needEffect = effect;
	}

	public void OnStart()
	{
		this.started = true;
		this.gameManager = Match3GameManager.Instance;
		this.gui = Match3View.Instance;
		Match3Settings settings = this.gui.settings;
		Match3GameFieldGUI gameField = this.gui.gameField;
		List<Match3GemGUI> gems = gameField.GetGems();
		for (int i = 0; i < gems.Count; i++)
		{
			Match3GemGUI match3GemGUI = gems[i];
			if (match3GemGUI != null && match3GemGUI.gemLogic != null)
			{
				// Valid indexes run from 0 to Count - 1. A colour of -1 ("any" elsewhere) is
				// logged here and left unchanged.
				if (match3GemGUI.gemLogic.Color < 0 || match3GemGUI.gemLogic.Color > settings.gemColors.Count - 1)
				{
					Debug.Log("wrong color index = " + match3GemGUI.gemLogic.Color);
				}
				else
				{
					string text = settings.gemColors[match3GemGUI.gemLogic.Color];
					if (match3GemGUI.color != text)
					{
						match3GemGUI.color = text;
						// Restarting state 0 from a random frame applies the new colour and keeps
						// the idle loops out of step.
						match3GemGUI.SetState(match3GemGUI.states[0], WrapMode.Loop, true, true);
					}
				}
			}
		}
	}

	public void Update()
	{
		if (!this.started)
		{
			this.OnStart();
		}
		this.OnFinish();
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void OnFinish()
	{
		this.isDone = true;
		// Built with false, the action only marks itself done.
		if (!this.needEffect)
		{
			return;
		}
		if (!this.gameManager.notInited)
		{
			this.gameManager.EnqueueEffect(new Match3GUIAfterReshuffleEffect());
		}
	}

	private Match3GameManager gameManager;

	private Match3View gui;

	private bool isDone;

	private bool started;

	private bool needEffect = true;
}
