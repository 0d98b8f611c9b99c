using System;

/// <summary>
/// Marks a public member that Lua scenario scripts call on a component.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
public class CalledFromLuaAttribute : Attribute
{
}
