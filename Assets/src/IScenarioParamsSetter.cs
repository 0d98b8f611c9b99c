/*
 * Applies scenario parameters to an Entity, taken either from a Lua dictionary or from a JObject,
 * together with the source file name.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public interface IScenarioParamsSetter
{
    void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item);
    void SetParamsFromJVars(JObject jVars, string fileName, Entity item);
}
