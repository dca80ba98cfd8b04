/*
 * Immutable pair of two doubles, LP and KP, set once by an internal constructor.
 */
namespace prirotec.LKF
{
	public class AbteilungScoring
	{
		internal AbteilungScoring(double lp, double kp)
		{
			this.LP = lp;
			this.KP = kp;
		}
		public readonly double LP;
		public readonly double KP;
	}
}
