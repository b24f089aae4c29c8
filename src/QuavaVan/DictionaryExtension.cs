/*
 * Chainable dictionary helpers: TryAdd keeps any existing value for the key, AddOrReplace
 * overwrites it, and both return the same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuavaVan
{
	public static class DictionaryExtension
	{
		public static Dictionary<TKey, TValue> TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			if (!dict.ContainsKey(key))
			{
				dict.Add(key, value);
			}
			return dict;
		}

		public static Dictionary<TKey, TValue> AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			dict[key] = value;
			return dict;
		}
	}
}
