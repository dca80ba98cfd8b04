/*
 * Field numbers for ward entries, converted to uint for LKFIntContext.
 */
namespace prirotec.LKF.ic
{
	public enum IntContextField : uint
	{
		AUFNR = 0x0000,
		ABTPOS = 0x0001,
		ABTFC = 0x0002,
		ERHEBDAT = 0x0003,
		SCORE = 0x0004,
		AUFID64 = 0x000D,

		LINEID = 0x0006,
		LINE = 0x0007,
		AUFDAT = 0x0028,
	}	
}
