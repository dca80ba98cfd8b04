/*
 * Catch-all group for lines whose first character is not 'K', 'G', 'B' or 'L'.
 */
namespace prirotec.LKF.KA
{
    public class LineTypeOther : LineType
    {
		internal LineTypeOther() : base(' ')
		{
		}
	}
}
