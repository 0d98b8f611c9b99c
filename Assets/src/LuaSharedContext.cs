/*
 * Lazily builds one Lua state, runs the bridge scripts and the assembly load on it in a fixed
 * order, and hands out that state until ClearContext disposes it.
 */
using UnityEngine;
using LuaInterface;

public class LuaSharedContext {
	private static LuaSharedContext instance;
	private Lua context;

	private LuaSharedContext(){
		context = new Lua ();
		context.DoString (Resources.Load<TextAsset> ("Lua/CLRPackage").text);
		context.DoString ("luanet.load_assembly('Assembly-CSharp')\n");
		context.DoString (Resources.Load<TextAsset> ("Lua/CLRInit").text);
	}

	public static LuaSharedContext Instance{
		get{
			// The context is built on the first read of Instance, and no lock guards this check.
			return instance != null ? instance : instance = new LuaSharedContext ();
		}
	}

	public Lua Context{
		get{
			return context;
		}
	}

	public void ClearContext(){
		if (context != null) {
			context.Dispose ();
			context = null;
		}
		if (instance == this) {
			instance = null;
		}
	}
}
