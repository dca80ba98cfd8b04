/*
 * Bit filter for error categories. Errors use bits 0–6, and each matching warning is the same bit
 * shifted up eight places (errorMBDS 0x2, warningMBDS 0x200).
 */
using System;

namespace prirotec.LKF.errors
{
	[Flags]
	public enum ContextErrorFlags: int
	{
		errorGeneral = 0x00000001,
		errorMBDS = 0x00000002,
		errorIntScor = 0x00000004,
		errorKasKore = 0x00000008,
		errorGG	= 0x00000010,
		errorBericht = 0x00000020,
		errorAntiInfectiva = 0x00000040,

		warningGeneral = 0x00000100,
		warningMBDS = 0x00000200,
		warningIntScor = 0x00000400,
		warningKasKore = 0x00000800,
		warningGG	= 0x00001000,
		warningBericht = 0x00002000,
		warningAntiInfectiva = 0x00004000,

		infoMBDS = 0x00200000,
	}
}
