/*
 * Type group for lines starting with 'G', created only inside this assembly.
 */
namespace prirotec.LKF.KA
{
    public class LineTypeGG : LineType
    {
		internal LineTypeGG() : base('G')
		{
		}
	}
}
