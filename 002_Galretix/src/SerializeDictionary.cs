using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class SerializeDictionary<TKey,TValue>
{
	/// <summary>
	/// All members forward to this dictionary, so its rules apply: null keys throw and each key is
	/// unique.
	/// </summary>
	protected Dictionary<TKey, TValue> data;

	public SerializeDictionary()
	{
		//Init the Dictionary
		data = new Dictionary<TKey, TValue>();
	}

	public TValue this[TKey key]
	{
		get
		{
			// A missing key throws KeyNotFoundException; check ContainsKey first.
			return data[key];
		}
		set
		{
			//if there is the same key, this will assign a new value to that key, while Add() will throw error because the key is exist
			data [key] = value;
			Debug.Log ("SerializeDictionary Setter");
		}
	}

	public int Count {
		get
		{
			return data.Count;
		}
	}

	public Dictionary<TKey, TValue>.KeyCollection Keys
	{
		get 
		{
			return data.Keys;
		}
	}

	public bool ContainsKey(TKey key)
	{
		return data.ContainsKey (key);
	}

	public bool ContainsValue(TValue value)
	{
		return data.ContainsValue (value);
	}

	public void Add(TKey key, TValue value)
	{
		// Unlike the indexer setter, this throws when the key already exists.
		data.Add (key, value);
	}

	public bool Remove(TKey key)
	{
		return data.Remove (key);
	}

	public void Clear()
	{
		data.Clear ();
	}

	/// <summary>
	/// Items come out boxed as object (KeyValuePair&lt;TKey,TValue&gt;), because the enumerator is
	/// non-generic.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return data.GetEnumerator ();
	}
}
