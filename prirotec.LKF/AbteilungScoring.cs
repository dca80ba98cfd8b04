namespace prirotec.LKF
{
	/// <summary>
	/// Holds two values from department scoring; immutable once built.
	/// </summary>
	public class AbteilungScoring
	{
		internal AbteilungScoring(double _LP, double _KP)
		{
			this.LP = _LP;
			this.KP = _KP;
		}
		public readonly double LP;
		public readonly double KP;
	}
}
