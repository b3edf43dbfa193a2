/// <summary>
/// An element a Pool can hand out again.
/// </summary>
public interface IPoolable
{
	bool IsAvailable();
}
