/*
 * Type group for lines starting with 'L', created only inside this assembly.
 */
namespace prirotec.LKF.KA
{
    public class LineTypeStamm : LineType
    {
		internal LineTypeStamm() : base('L')
		{
		}
	}
}
