namespace prirotec.c
{
	/// <summary>
	/// Bit flags meant to be OR-ed together; each member is a distinct power of two, and 0x2 and
	/// 0x20000 are left unassigned.
	/// </summary>
	public enum LKFContextFlags
	{
		BM = 1,
		_Convert2017 = 4,
		StandortOff = 8,
		_FillBMG = 0x10,
		UTF8 = 0x20,
		Quickscore = 0x40,
		_Optimizer = 0x80,
		PrivateSpezList = 0x100,
		PrivateKostList = 0x200,
		PrivateMELKAList = 0x400,
		NPPlaus = 0x800,
		NichtFonds = 0x1000,
		NurMBDS = 0x2000,
		IntensivPunkte = 0x4000,
		ExportLSatzarten = 0x8000,
		AufenthaltIntensivEW = 0x10000,
		OSG = 0x40000,
		DisableSomeChecks = 0x80000,
		_AbrechnungsjahrDynamisch = 0x100000,
		_Sim1 = 0x200000,
		_Sim2Disable2017 = 0x400000,
		OSGWarn = 0x800000,
		_AcceptAllErrors = 0x1000000,
		_AcceptAllWarnings = 0x2000000,
		_Sim3 = 0x4000000
	}

	/// <summary>
	/// Backed by sbyte so each value fits one byte for native callers; the values are character
	/// codes, e.g. Jahr = 74 is 'J'.
	/// </summary>
	public enum LKFContextPeriode : sbyte
	{
		Jahr = 74,
		Monat = 77,
		Quartal = 81,
		Halbjahr = 72,
		Tag = 84
	}

	/// <summary>
	/// The callback fills buf, whose capacity is buflen bytes, with file content for the given
	/// model year.
	/// </summary>
	public unsafe delegate int LKFDataProviderFileDelegate(int modelYear, sbyte * fileName, int buflen, sbyte * buf);

	public delegate void LKFMemoryDelegateFunction(string source, string name, long ptr, int elem, int siz);

	public delegate void LKFSemaphoreDelegate(int state);

	public enum LKFStatAmbCount
	{
		Chemo = 0,
		Psych = 1,
		ZAE = 2,
		TKL = 3,
		/// <summary>
		/// AbtFC jumps to 0xA, so the values are not a contiguous range.
		/// </summary>
		AbtFC = 0xA
	}

	/// <summary>
	/// The files that the engine writes: the data as read with the X05 results, and the issue
	/// list as raw error lines.
	/// </summary>
	public enum LKFContextFileType
	{
		Data = 0,
		Errors = 1
	}

	/// <summary>
	/// Ids of stay fields in the engine's field table; the wrapper also asks it for 5 (age), 14
	/// (bed days), 23 to 25 (BDU, BDO, BDMW) and 97 (TK).
	/// </summary>
	public enum LKFAufenthaltScorField : uint
	{
		KANR = 2,
		AUFNR = 3,
		PlausFlag = 20,
		Gruppe = 21,
		Knoten = 22,
		SCGES = 26
	}

	internal unsafe delegate void LKFUnmanagedMemoryDelegateFunction(void * context, sbyte * source, sbyte * name, long ptr, int elem, int siz);
}
