/*
 * Field numbers sent to the error source to pick columns. The order a caller lists them in fixes
 * each column's position.
 */
namespace prirotec.LKF.errors
{
	public enum ContextErrorField
	{
		kanr	= 0x0002,
		aufnr	= 0x0003,
		aufdat = 40,
		gebdat	= 0x0004,
		geschl = 6,
		entdat = 16,

		satzart = 0x0065,
		code = 0x66,
		ident = 0x67,
		massnahme = 0x68,
		text = 0x69,
		text150char = 0x6E,
		text150byte = 0x6F,

		feld = 0x6A,
		feldid = 0x6B,
		feldname = 0x6C,
		feldLang = 0x6D,
		berichtstyp = 0x78,

		entabt = 38,
		abtfc = 72,
		abtfcindex = 74,
		entabtindex = 75,

		kst = 0x51,
		entkst = 82,
		kst_entkst = 0x53,

		aufid64 = 13,
		alter = 14,
		alter2 = 12,

		focuAufnr = 15,

		childIdent = 18,
	}
}
