/*
 * Type group for lines starting with 'B', created only inside this assembly.
 */
namespace prirotec.LKF.KA
{
    public class LineTypeBericht : LineType
    {
		internal LineTypeBericht() : base('B')
		{
		}
	}
}
