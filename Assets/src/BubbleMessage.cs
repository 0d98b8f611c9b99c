/*
 * Wraps one message entity. Init sets its text and puts it in the one-shot default state with the
 * last SetState flag off. Appear replays that state with the flag on.
 */
using UnityEngine;
using Braredex.Localization;
using Braredex.SWF;

public class BubbleMessage : BaseComponent
{
	private SwfWrapper wrapper;
	private CustomEntityComponent entity;
	private string text;

    public void Init(CustomEntityComponent entity, string text)
    {
		this.entity = entity;
		this.text = text;

        entity.SetState("default", WrapMode.Once, false, true, false);
		entity.SetText(text);
    }

    public SwfWrapper Wrapper
	{
		get { return wrapper ?? (wrapper = GetComponent<SwfWrapper>()); }
	}
	public void Appear()
	{
		entity.SetState("default", WrapMode.Once, false, true, true);
	}
}
