/// <summary>
/// Inclusive range test: true when _min &lt;= _value &lt;= _max.
/// </summary>
public static class Validators
{
	public static bool validRange(float _min, float _max, float _value)
	{
		return _value >= _min && _value <= _max;
	}
}
