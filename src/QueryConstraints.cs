using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The "where" of a Parse query, for example {"username":"x"}.
/// </summary>
public class QueryConstraints
{
	private Dictionary<string, object> constraints = new Dictionary<string, object>();

	public void AddEqualConstraint(string _key, string _value)
	{
		constraints[_key] = _value;
	}

	public string GetConstraintJson()
	{
		return JsonWriter.Serialize(constraints);
	}
}
