/*
 * Turns loosely typed scenario parameters into typed values: JSON objects into classes, a Lua
 * table literal into a string-keyed dictionary, boxed doubles into bool, float or int, and JSON
 * tokens into vectors or nested string lists. Several converters swallow failures and fall back to
 * null, zero or an empty result instead of throwing. The nested-list converters build on each
 * other, with each depth passing inner arrays to the converter one level down, and a scalar at any
 * depth is wrapped into single-element lists.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LuaInterface;
using UnityEngine;

public static class ScenarioParamsConverter {
    /// <summary>
    /// Returns null instead of throwing when the JSON cannot be deserialized into T, and also when
    /// jObject is null, because the resulting NullReferenceException is caught too.
    /// </summary>
    public static T ConvertJVars<T>(JObject jObject) where T : class {
        var result = default(T);
        try {
            result = jObject.ToObject<T>();
        } catch (Exception) {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Runs the Lua text as the right side of an assignment to the global vars and copies that
    /// table into a dictionary keyed by each key's ToString. For example, "{a = 1}" becomes the
    /// script "local var, varType vars = {a = 1}", which declares two nil locals and then sets
    /// vars. Values are stored as LuaInterface returns them.
    /// </summary>
    public static Dictionary<string, object> GetScenarioVarsFromLua(string vars, Lua sharedContext) {
        var result = new Dictionary<string, object>();
        var str = new StringBuilder();
        // With a shared context, the vars global stays set in it afterwards and replaces any
        // earlier one; otherwise a private Lua state is created and then disposed in the finally
        // block.
        Lua lua = sharedContext ?? new Lua();

        str.Append("local var, varType ");
        str.Append("vars = ");
        str.Append(vars);

        var temp_script = str.ToString();

        try {
            lua.DoString(temp_script);
            // If vars is not a table, the empty dictionary is returned; errors thrown by DoString
            // are not caught here and reach the caller after cleanup.
            var table = lua["vars"] as LuaTable;
            if (table == null) {
                return result;
            }
            
            foreach (DictionaryEntry o in table) {
                result[o.Key.ToString()] = o.Value;
            }
        } finally {
            if (sharedContext == null) {
                lua.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// A double whose magnitude exceeds 0.00001 counts as true, so 1.0 and -0.5 are true and
    /// 0.000001 is false; null, a bool or any other non-double is false.
    /// </summary>
    public static bool ObjectToBool(object o) {
        if (o is Double) {
            return Math.Abs((double)o) > 0.00001;
        }
        return false;
    }

    /// <summary>
    /// Only a boxed double converts; null, an int or a string gives 0.
    /// </summary>
    public static float ObjectToFloat(object o) {
        if (o is Double) {
            return (float)(Double)o;
        }
        return 0;
    }

    /// <summary>
    /// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2; any non-double gives 0.
    /// </summary>
    public static int ObjectToInt(object o) {
        if (o is Double) {
            return (int)(Double)o;
        }
        return 0;
    }

    /// <summary>
    /// Null and non-string values give an empty string, not their ToString text.
    /// </summary>
    public static string ObjectToString(object o) {
        return o as string ?? String.Empty;
    }

    /// <summary>
    /// Accepts a JSON array or a List&lt;float&gt;. Two elements set x and y, a third sets z, and
    /// any further elements are ignored. For example, [1,2] gives (1,2,0), while [3], other input
    /// or a conversion error leaves Vector3.zero.
    /// </summary>
    public static Vector3 ConvertObjectToVector3(object obj) {
        var result = Vector3.zero;
        try {
            var a = obj as JArray;

            List<float> v = null;

            if (a != null) {
                v = new List<float>(a.Values<float>());    
            } else if (obj is List<float>) {
                v = (List<float>)obj;
            } else {
                v = new List<float>();
            }

            if (v.Count >= 2) {
                result.x = v[0];
                result.y = v[1];

                if (v.Count >= 3) {
                    result.z = v[2];
                }
            }
        } catch (Exception) {

        }
        return result;
    }

    /// <summary>
    /// Only a JArray is converted; any other input, or an element that cannot convert to T, yields
    /// an empty list.
    /// </summary>
    public static List<T> ConvertObjectToList<T>(object obj) {
        try {
            var array = obj as JArray;
            if (array != null) {
                return new List<T>(array.Values<T>());
            }
        } catch (Exception) {
        }
        return new List<T>();
    }

    /// <summary>
    /// Unlike ObjectToString, a non-string becomes its ToString text, and a null argument throws
    /// NullReferenceException.
    /// </summary>
    public static string ConvertObjectToString(object obj) {
        return obj as string ?? obj.ToString();
    }

    /// <summary>
    /// Null gives an empty list, a scalar such as 5 gives [5], and an array gives one entry per
    /// item; conversion errors are not caught.
    /// </summary>
    public static List<int> ConvertJTokenToListInt(JToken arElement) {
        if (arElement == null) {
            return new List<int>();
        }

        var list = arElement as JArray;

        return (list == null) ? new List<int> { arElement.Value<int>() } : new List<int>(arElement.Values<int>());
    }

    public static List<string> ConvertJTokenToListString(JToken arElement) {
        if (arElement == null) {
            return new List<string>();
        }

        var list = arElement as JArray;

        return (list == null) ? new List<string> { arElement.Value<string>() } : new List<string>(arElement.Values<string>());
    }

    /// <summary>
    /// A scalar "s" becomes [["s"]]. In an array, each scalar element becomes its own inner list
    /// and each array element becomes one list, so ["a",["b","c"]] gives [["a"],["b","c"]].
    /// </summary>
    public static List<List<string>> ConvertObjectToDoubleStringList(JToken jToken) {
        var result = new List<List<string>>();

        var jArray = jToken as JArray;
        // Null is checked before the failed cast is acted on, so a null token yields an empty
        // outer list rather than being wrapped as a scalar.
        if (jToken == null) {
            return result;
        } else if (jArray == null) {
            result.Add(ConvertJTokenToListString(jToken));

            return result;
        }

        foreach (var element in jArray) {
            var list = element as JArray;
            if (list == null) {
                result.Add(new List<string> { element.Value<string>() });
            } else {
                result.Add(new List<string>(list.Values<string>()));
            }
        }

        return result;
    }

    /// <summary>
    /// Same pattern one level deeper: a scalar becomes [[["s"]]], and ["a",["b","c"]] gives
    /// [[["a"]],[["b"],["c"]]] because the inner array goes through
    /// ConvertObjectToDoubleStringList.
    /// </summary>
    public static List<List<List<string>>> ConvertObjectToTripleStringList(JToken jToken) {
        var result = new List<List<List<string>>>();

        var jArray = jToken as JArray;
        if (jToken == null) {
            return result;
        } else if (jArray == null) {
            result.Add(ConvertObjectToDoubleStringList(jToken));

            return result;
        }

        foreach (var element in jArray) {
            var list = element as JArray;
            if (list == null) {
                result.Add(new List<List<string>> { new List<string> { element.Value<string>() } });
            } else {
                result.Add(ConvertObjectToDoubleStringList(list));
            }
        }

        return result;
    }

    /// <summary>
    /// Four levels: a scalar becomes [[[["s"]]]], each scalar element is wrapped to that depth, and
    /// each array element is handled by ConvertObjectToTripleStringList.
    /// </summary>
    public static List<List<List<List<string>>>> ConvertObjectToQuadStringList(JToken jToken) {
        var result = new List<List<List<List<string>>>>();

        var jArray = jToken as JArray;
        if (jToken == null) {
            return result;
        } else if (jArray == null) {
            result.Add(ConvertObjectToTripleStringList(jToken));

            return result;
        }

        foreach (var element in jArray) {
            var list = element as JArray;
            if (list == null) {
                result.Add(new List<List<List<string>>> { new List<List<string>> { new List<string> { element.Value<string>() } } });
            } else {
                result.Add(ConvertObjectToTripleStringList(list));
            }
        }

        return result;
    }
}
