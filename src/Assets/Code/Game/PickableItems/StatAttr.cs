namespace Assets.Code.Game.PickableItems
{
	/// <summary>
	/// A vehicle attribute's value at the lowest and at the highest level.
	/// </summary>
	public class StatAttr
	{
		public float Min;
		public float Max;

		public StatAttr(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}
