using System.Collections.Generic;

/// <summary>
/// A Dictionary under the project's own name.
/// </summary>
public class CustomDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
