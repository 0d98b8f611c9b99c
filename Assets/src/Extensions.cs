using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Extension methods on delegates, dictionaries and rects used across the project.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// Calls the action when it has any subscriber.
	/// </summary>
	public static void InvokeSelf(this Action action)
	{
		if (action != null)
		{
			action();
		}
	}

	public static void InvokeSelf<T>(this Action<T> action, T value)
	{
		if (action != null)
		{
			action(value);
		}
	}

	/// <summary>
	/// A new dictionary with the entries of both; on a shared key the other's value wins.
	/// </summary>
	public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
	{
		var result = new Dictionary<TKey, TValue>(dictionary);
		result.MergeDerived(other);
		return result;
	}

	/// <summary>
	/// Adds the other's entries whose keys the dictionary lacks; its own values stay.
	/// </summary>
	public static void MergeBase<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
	{
		foreach (var pair in other)
		{
			if (!dictionary.ContainsKey(pair.Key))
			{
				dictionary.Add(pair.Key, pair.Value);
			}
		}
	}

	/// <summary>
	/// Copies all the other's entries in, replacing values of the same keys.
	/// </summary>
	public static void MergeDerived<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
	{
		foreach (var pair in other)
		{
			dictionary[pair.Key] = pair.Value;
		}
	}

	/// <summary>
	/// Renames statistic values by a name-to-parameter map; parameters without a value are left out.
	/// </summary>
	public static Dictionary<string, object> Link(this Dictionary<string, StatisticParam> link, Dictionary<StatisticParam, object> statParams)
	{
		var result = new Dictionary<string, object>();
		foreach (var pair in link)
		{
			object value;
			if (statParams.TryGetValue(pair.Value, out value))
			{
				result[pair.Key] = value;
			}
		}
		return result;
	}

	/// <summary>
	/// One "key: value" line per entry; entries of nested dictionaries and lists are indented once
	/// more.
	/// </summary>
	public static string RecursiveString(this Dictionary<string, object> dictionary, string indent)
	{
		var text = new StringBuilder();
		AppendValue(text, dictionary, indent, string.Empty);
		return text.ToString();
	}

	private static void AppendValue(StringBuilder text, object value, string indent, string prefix)
	{
		var dictionary = value as IDictionary;
		var list = value as IEnumerable;
		if (dictionary != null)
		{
			foreach (DictionaryEntry entry in dictionary)
			{
				text.AppendLine().Append(prefix).Append(entry.Key).Append(": ");
				AppendValue(text, entry.Value, indent, prefix + indent);
			}
		}
		else if (list != null && !(value is string))
		{
			foreach (object item in list)
			{
				text.AppendLine().Append(prefix).Append("- ");
				AppendValue(text, item, indent, prefix + indent);
			}
		}
		else
		{
			text.Append(value);
		}
	}

	/// <summary>
	/// Like Rect.Contains, but points on the right and top edges count as inside.
	/// </summary>
	public static bool ContainsWithBoundaries(this Rect rect, Vector3 point)
	{
		return point.x >= rect.xMin && point.x <= rect.xMax && point.y >= rect.yMin && point.y <= rect.yMax;
	}
}
