/*
 * Base for the conditions polled by ConditionalSystem. CanProcess is true only while both func and
 * the settable flag allow it, and subclasses update that state from statistics events.
 */
using System;

public abstract class Condition
{
	public Action action;
	public int priority;

	public Func<bool> func = () => { return true; };
	private bool canProcess = true;

	protected Condition(int priority = 0, Action action = null, Func<bool> func = null)
	{
		this.action = action;
		this.priority = priority;
		if (func != null)
			this.func = func;
	}

	public virtual bool CanProcess
	{
		get { return func() && canProcess; }

		set { canProcess = value; }
	}

	public virtual void Process(Action alternativeAction = null)
	{
		// An alternative action replaces the stored one for later calls as well; if there is
		// neither, Process throws.
		if (alternativeAction != null)
			action = alternativeAction;

		if (action == null)
			throw new NotImplementedException("No action in condition: " + GetType());

		action();
	}

	public virtual void PostInstantEvent(InstantEvent instantEvent)
	{
	}

	public virtual void PostTimedEvent(TimedEvent timedEvent)
	{
	}
}
