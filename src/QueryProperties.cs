using System.Collections.Generic;

/// <summary>
/// The URL parameters of a Parse query; unset ones are left out.
/// </summary>
public class QueryProperties
{
	public string order;
	public int limit;
	public int skip;
	public string keys;

	public Dictionary<string, string> GetQueryProperties()
	{
		Dictionary<string, string> properties = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(order))
			properties.Add("order", order);
		if (limit > 0)
			properties.Add("limit", limit.ToString());
		if (skip > 0)
			properties.Add("skip", skip.ToString());
		if (!string.IsNullOrEmpty(keys))
			properties.Add("keys", keys);
		return properties;
	}
}
