/*
 * Makes the object jump onto whatever object gets a right or wrong tap. Start adds a new
 * JumpComponent, with size percentages from the JSON config when they are given.
 */
using LuaInterface;
using Newtonsoft.Json.Linq;

public class JumpOnTapComponent : BaseComponent, IScenarioParamsSetter
{
    protected class JumpOnTapComponentSettings
    {
		/// <summary>
		/// A value of -1 means keep the JumpComponent's default multiplier of 1.
		/// </summary>
		public float widthPercent = -1f;
		public float heightPercent = -1f;
	}

	JumpOnTapComponentSettings vars;
	JumpComponent jumpComponent;

    public void SetParamsFromLua(System.Collections.Generic.Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }	

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		vars = ScenarioParamsConverter.ConvertJVars<JumpOnTapComponentSettings>(jVars) ?? new JumpOnTapComponentSettings();
	}

	void OnTap(Notification n)
	{
		// The tapped object is the jump target, and there is no delay.
		jumpComponent.PerformJump(n.reciever.gameObject);
	}
	
	void Start ()
	{
		// A new JumpComponent is added each time, even if the object already has one.
		jumpComponent = gameObject.AddComponent<JumpComponent>();
		if(vars != null)
		{
			if(vars.widthPercent != -1f)
				jumpComponent.widthMult = vars.widthPercent / 100f;

			if(vars.heightPercent != -1f)
				jumpComponent.heightMult = vars.heightPercent / 100f;
		}
		NotificationCenter.Instance.AddObserver(this, OnTap, NotificationName.ON_WRONG_TAP_ACTION);
		NotificationCenter.Instance.AddObserver(this, OnTap, NotificationName.ON_RIGHT_TAP_ACTION);
	}
}
