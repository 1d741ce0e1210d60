using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Keeps [Serializable] objects in PlayerPrefs: binary-formatted, then stored as a base64 string
/// under the key.
/// </summary>
public static class Serializer
{
	public static BinaryFormatter bf;

	static Serializer()
	{
		// .NET turns BinaryFormatter off unless this switch is on (the project file sets it too).
		AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
		bf = new BinaryFormatter();
	}

	public static void Save(string key, object value)
	{
		using (MemoryStream memStr = new MemoryStream())
		{
			bf.Serialize(memStr, value);
			PlayerPrefs.SetString(key, Convert.ToBase64String(memStr.ToArray()));
		}
	}

	/// <summary>
	/// The object kept under the key, or the type's default (null) when there is none.
	/// </summary>
	public static T Load<T>(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return default(T);
		string loadedString = PlayerPrefs.GetString(key);
		if (String.IsNullOrEmpty(loadedString))
			return default(T);
		using (MemoryStream memStr = new MemoryStream(Convert.FromBase64String(loadedString)))
		{
			return (T)bf.Deserialize(memStr);
		}
	}
}
