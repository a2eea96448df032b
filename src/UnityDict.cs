/*
 * Serializable data types for the inspector: an ingredient record, a generic key/value pair, and a
 * dictionary wrapper with a closed string-to-string subclass.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ingredient
{
	public string name;
	public IngredientUnit unit;
	public int amount = 1;
}


[System.Serializable]
public class CustomKeyValuePair<T, K>
{
	public T key;
	public K value;
}


[System.Serializable]
public class UnityDict<T, K>
{
	/// <summary>
	/// Unity does not serialize Dictionary fields, so only KVPairs and keyList keep inspector data.
	/// </summary>
	public Dictionary<T, K> Dict = new Dictionary<T, K>();
	public CustomKeyValuePair<T, K> KVPairs = new CustomKeyValuePair<T, K>();
	public List<CustomKeyValuePair<T, K>> keyList = new List<CustomKeyValuePair<T, K>>();

	public void Init()
	{
		// The loop body is empty, so no entries reach Dict.
		for (int i = 0; i < keyList.Count; i++)
		{
		}
	}
}

[System.Serializable]
public class UnityDictStringString : UnityDict<string, string>
{

}
