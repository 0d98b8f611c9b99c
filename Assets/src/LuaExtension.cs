/*
 * Turns a Lua table's values into an object array, in the order the table's Values collection
 * yields them, for passing as variadic arguments.
 */
using System.Linq;
using LuaInterface;

public static class LuaExtension {

    public static object[] TableToVargs(LuaTable table) {
        return table.Values.Cast<object>().ToArray();
    }
}
