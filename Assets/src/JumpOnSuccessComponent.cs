/*
 * Makes the object jump onto a chosen target when a chosen object gets a right or wrong tap. The
 * ids, delay and size percentages come from the JSON config. Start reuses a JumpComponent or adds
 * one.
 */
using LuaInterface;
using Newtonsoft.Json.Linq;

public class JumpOnSuccessComponent : BaseComponent, IScenarioParamsSetter
{
    protected class JumpOnSuccessComponentSettings
    {
		public float delayTime;
		/// <summary>
		/// A value of -1 means keep the JumpComponent's own multiplier.
		/// </summary>
		public float widthPercent = -1f;
		public float heightPercent = -1f;
		public string tapObjectId = string.Empty;
		public string targetObjectId = string.Empty;
	}

	JumpOnSuccessComponentSettings vars;
	JumpComponent jumpComponent;

    public void SetParamsFromLua(System.Collections.Generic.Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		vars = ScenarioParamsConverter.ConvertJVars<JumpOnSuccessComponentSettings>(jVars) ?? new JumpOnSuccessComponentSettings();
	}

	void OnTap(Notification n)
	{
		EntityComponent tap = n.reciever.GetComponent<EntityComponent>();
		// Taps on any object other than tapObjectId are ignored.
		if (tap == null || tap.entity.id != vars.tapObjectId)
			return;

		var target = jumpComponent.FindTargetObject(vars.targetObjectId);
		jumpComponent.PerformJump(target, vars.delayTime);
	}
	
	void Start ()
	{
		jumpComponent = gameObject.GetComponent<JumpComponent>();
		// An existing JumpComponent is reused, so several components on one object share one jump
		// state.
		if (jumpComponent == null)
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
