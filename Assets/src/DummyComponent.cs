using LuaInterface;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

/// <summary>
/// Временный компонент с пустыми методами, чтобы загружать уровни из "старых" кейсов, которые предполагали наличие страницы напрямую через кейс
/// </summary>
public class DummyComponent : BaseComponent, IScenarioParamsSetter
{
    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
    }
}
