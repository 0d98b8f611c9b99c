/*
 * Serializable scenario entry: file name, raw vars text and a parsed JObject.
 */
using System;
using Newtonsoft.Json.Linq;

[Serializable]
public class ScenariosObject
{
    public string file = string.Empty;
    public string vars = string.Empty;

    public JObject jVars;
}
