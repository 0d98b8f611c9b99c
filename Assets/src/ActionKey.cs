/*
 * Immutable key pairing a state with an action name. Keys are equal when both strings match, so
 * they work as dictionary keys.
 */
using System;

public class ActionKey : IEquatable<ActionKey>
{
	public readonly string state;

	public readonly string stateActionName;

	public ActionKey(string state, string stateActionName)
	{
		this.stateActionName = stateActionName;
		this.state = state;
	}

	public override int GetHashCode()
	{
		// Keys with equal strings hash alike. For example, ("a_b","c") and ("a","b_c") hash alike
		// too, but Equals still tells them apart.
		return (state + "_" + stateActionName).GetHashCode();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ActionKey);
	}

	public bool Equals(ActionKey other)
	{
		if ((object)other == null)
		{
			return false;
		}
		return state.Equals(other.state) && stateActionName.Equals(other.stateActionName);
	}

	public static bool operator ==(ActionKey x, ActionKey y)
	{
		// Casting to object compares references, which keeps this operator from calling itself.
		if ((object)x == null && (object)y == null)
		{
			return true;
		}
		if ((object)x == null || (object)y == null)
		{
			return false;
		}
		return x.Equals(y);
	}

	public static bool operator !=(ActionKey x, ActionKey y)
	{
		return !(x == y);
	}
}
