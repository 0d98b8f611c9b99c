/*
 * A scenario file name plus untyped vars, both defaulting to empty values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

[Serializable]
public class Scenarios
{
	public string file = string.Empty;
	public object vars = new object();
}
