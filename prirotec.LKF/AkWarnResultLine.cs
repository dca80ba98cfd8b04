/*
 * Holds one warning record. HitCount and Line are read once in the constructor and keep those
 * values even if the source changes later.
 */
namespace prirotec.LKF
{
	public class AkWarnResultLine
	{
		public readonly uint HitCount;
		public readonly string Line;
		public readonly c.LKFAufenthaltAkWarn C;
		public readonly AkWarnResultAufenthalt Aufenthalt;
		public AkWarnResultLine(AkWarnResultAufenthalt resultAufenthalt, c.LKFAufenthaltAkWarn akwarn)
		{
			this.Aufenthalt = resultAufenthalt;
			HitCount = akwarn.HitCount;
			Line = akwarn.Line;
			C = akwarn;
		}
	}
}
