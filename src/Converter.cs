using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// JSON to and from the Parse model classes.
/// </summary>
public class Converter<T>
{
	public static string GetJsonFromObject(T _object)
	{
		return JsonWriter.Serialize(_object);
	}

	public static T GetObjectFromJson(string _json)
	{
		return JsonReader.Deserialize<T>(_json);
	}

	/// <summary>
	/// One top-level value of a JSON object, or null when it has no such key.
	/// </summary>
	public static object getValue(string _key, string _json)
	{
		Dictionary<string, object> values = JsonReader.Deserialize<Dictionary<string, object>>(_json);
		object value;
		return values != null && values.TryGetValue(_key, out value) ? value : null;
	}
}
