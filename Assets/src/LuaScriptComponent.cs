/*
 * Runs scenario Lua text as the behaviour of a component. The script is wrapped in a global
 * function in the shared Lua context. Calling that function with this component lets the script's
 * InitComponentBehavior fill a behaviour table, copies vars into its params, and reports whether
 * anything beyond params and notifications was set. In Start, components with nothing to keep
 * destroy themselves, while others call onStart, forward onUpdate every frame and pass chosen
 * notifications to Lua handlers.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Braredex.SWF;
using LuaInterface;

public class LuaScriptComponent : BaseComponent
{
	/// <summary>
	/// Global name the wrapped script is defined under.
	/// </summary>
	const string wrappingFunction = "__LuaComponent__";

	public string scenario;
	public string luaPath;

	private bool permanentComponent;

	private LuaFunction OnUpdate;
	private LuaFunction OnStart;
	private LuaFunction __luaComponent;
	private LuaTable behaviour;
	private LuaTable notifications;

    /// <summary>
    /// Lua table constructor text inserted as the params literal; empty means {}.
    /// </summary>
    public string vars;
	
	/// <summary>
	/// Running the wrapped text only defines the function; calling it executes the script body and
	/// returns the behaviour and the permanent flag.
	/// </summary>
	private void InitComponent(string script)
	{
		var lua = LuaSharedContext.Instance.Context;
		lua.DoString(WrapLuaScript(script, vars));
		__luaComponent = lua[wrappingFunction] as LuaFunction;
        permanentComponent = false;

		if (__luaComponent == null)
		{
			return;
		}

		var result = __luaComponent.Call(this);
		behaviour = result[0] as LuaTable;
		permanentComponent = (bool)result[1];

		if (!permanentComponent)
		{
			return;
		}

		permanentComponent = true;
		OnUpdate = behaviour["onUpdate"] as LuaFunction;
		OnStart = behaviour["onStart"] as LuaFunction;
		notifications = behaviour ["notifications"] as LuaTable;
        if (notifications["not_ondragstart"] != null)
        {
            // Each handler looks up its Lua function again when the notification fires; drop and
            // tap handlers also get a bool meaning success.
            NotificationCenter.Instance.AddObserver(this, (d) => (notifications["not_ondragstart"] as LuaFunction).Call(this, d.sender), NotificationName.ON_DRAG_OBJECT_START_DRAG);
        }
		if (notifications["not_drop_success"] != null)
		{
			NotificationCenter.Instance.AddObserver(this, (d) => (notifications["not_drop_success"] as LuaFunction).Call(this, d.sender, d.reciever, false), NotificationName.ON_FAILURE_DROP);
			NotificationCenter.Instance.AddObserver(this, (d) => (notifications["not_drop_success"] as LuaFunction).Call(this, d.sender, d.reciever, true), NotificationName.ON_SUCCESSFUL_DROP);
		}
        if (notifications["not_after_bubble_tap"] != null)
        {
            NotificationCenter.Instance.AddObserver(this, (d) => (notifications["not_after_bubble_tap"] as LuaFunction).Call(this, d.reciever, false), NotificationName.ON_WRONG_TAP_ACTION);
            NotificationCenter.Instance.AddObserver(this, (d) => (notifications["not_after_bubble_tap"] as LuaFunction).Call(this, d.reciever, true), NotificationName.ON_RIGHT_TAP_ACTION);
        }
        if (notifications["on_card_complete"] != null)
        {
            NotificationCenter.Instance.AddObserver(this, n => (notifications["on_card_complete"] as LuaFunction).Call(this, false), NotificationName.ON_CARD_FAIL);
            NotificationCenter.Instance.AddObserver(this, n => (notifications["on_card_complete"] as LuaFunction).Call(this, true), NotificationName.ON_CARD_SUCCESS);
        }

        lua[wrappingFunction] = null;
	}
	
	/// <summary>
	/// The script becomes the function body, so its locals are scoped to the call, and
	/// InitComponentBehavior is reset first so a previous script's definition is not run. The flag
	/// turns true if notifications is non-empty or any other key such as onUpdate exists.
	/// </summary>
	private string WrapLuaScript(string script, string vars)
	{
		var wrapper = new StringBuilder();
		
		wrapper.Append("function ");
		wrapper.Append(wrappingFunction);
		wrapper.Append(@"(component)
				InitComponentBehavior = null
			"); 
		wrapper.Append(script);
		wrapper.Append(@"
				local __behaviour = {}
				local __permanentComponent = false

				__behaviour.notifications = {}
				__behaviour.params = {}

				local behaviourParams = ");
		wrapper.Append(string.IsNullOrEmpty(vars) ? "{}" : vars);
		wrapper.Append(@"
				
				for k, v in pairs(behaviourParams) do
					__behaviour.params[k] = v
				end

				if InitComponentBehavior then
					InitComponentBehavior(__behaviour, component)
					InitComponentBehavior = null
				end

				for _ in pairs(__behaviour.notifications) do
					__permanentComponent = true
						
					break
				end
				
				if not __permanentComponent then
					for _ in pairs(__behaviour) do
						if _ ~= 'params' and _ ~= 'notifications' then
							__permanentComponent = true
							
							break
						end
					end
				end
				
				return __behaviour, __permanentComponent
			end");

		return wrapper.ToString();
	}
	
	private void Start()
	{
		InitComponent(scenario);

		if (!permanentComponent)
		{
			Destroy(this);
		}
		else if (OnStart != null)
		{
			OnStart.Call();
		}
	}
	
	/// <summary>
	/// Passes the frame's delta time to the Lua update handler.
	/// </summary>
	private void Update()
	{
		if (OnUpdate != null)
		{
			OnUpdate.Call(Time.deltaTime);
		}
	}
}
