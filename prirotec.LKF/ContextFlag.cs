using System;

namespace prirotec.LKF
{
	/// <summary>
	/// Data flags passed to the native context; values are bit positions and can be combined.
	/// </summary>
	[Flags]
	public enum ContextFlag : int
	{
		BMG	= 0x00000001	// BMG
		, Flag1		= 0x00000002	// DATAF_FLAG1
		, Flag2		= 0x00000004	// DATAF_FLAG2
		, Standort	= 0x00000008	// Standort setzen
		, FillBMG	= 0x00000010	// BMG ergänzen
		, UTF8		= 0x00000020	// Daten sind UTF-8
		, QuickScore	= 0x00000040	// QuickScore
		, Flag7		= 0x00000080	// DATAF_FLAG7
		, PrivateSpezlist	= 0x00000100	// PrivateSpezList
		, PrivateKostlist	= 0x00000200	// PrivateKostList
		, PrivateMELKAList	= 0x00000400	// PrivateMELKAList
		, NeoPaed			= 0x00000800	// Haben einen Pädiatrieaufenthalt: Belegung wird mit "+1.50" statt "+2.50" ausgegeben! (nur Altenpflege)
		, NichtFonds		= 0x00001000	// Schlüsselbundesland: NEIN
		, NurMBDS			= 0x00002000	// Intensiv: die weiteren Flags werden ignoriert, nur MBDS-Meldung wird erstellt
		, Intensiv			= 0x00004000	// Intensiv: die weiteren Flags werden beachtet, MBDS-Meldung + bettenführende Intensivstation (Anlage 1MBDS) wird erstellt
		, Flags15	= 0x00008000	// DATAF_FLAG15
		, Flags16	= 0x00010000	// DATAF_FLAG16
		, ExtendedErrorInfo	= 0x00020000	// ausführliche MBDS-Fehlerinfo, wenn MBDS_ERROR gesetzt
		, OSG		= 0x00040000	// OSG Modus S: OSG Modus oder Modus S, wenn Passwort angegeben
		, Flags19	= 0x00080000	// DATAF_FLAG19 - kann nicht beeinflußt werden
		, Flags20	= 0x00100000	// DATAF_FLAG20 - kann nicht beeinflußt werden
		, Sim1		= 0x00200000	// Simulationsmodus-Flag, wenn diese Datenfelder gesetzt sind
		, Sim2		= 0x00400000	// Simulationsmodus-Flag, wenn diese Datenfelder gesetzt sind
		, OSGWarn	= 0x00800000	// OSG-Modus Warnung, wenn OSGZUS_ERROR gesetzt
		, Flags24	= 0x01000000	// DATAF_FLAG24, kann nicht beeinflußt werden
		, Flags25	= 0x02000000	// DATAF_FLAG25
		, Sim3	= 0x04000000	// Simulationsmodus (Flag 3), wenn diese Datenfelder gesetzt sind
		, Sim4	= 0x08000000	// Simulationsmodus (Flag 4), wenn diese Datenfelder gesetzt sind
	}

	/// <summary>
	/// The values are the character codes that mark the error source.
	/// </summary>
	public enum ErrorFacility
	{
		MBDS = 88,
		Int = 73
	}

	/// <summary>
	/// The values are the character codes that mark the error kind.
	/// </summary>
	public enum ErrorType
	{
		Error = 69,
		Warning = 87,
		Info = 72,
		Fatal = 70,
		Other = 32
	}
}
