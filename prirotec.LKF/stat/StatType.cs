/*
 * StatField numbers fourteen statistic values from 0 to 13, and StatType numbers four groupings
 * from 0 to 3.
 */
namespace prirotec.LKF.stat
{
	public enum StatField: int
	{
		Belagstage = 0,
		Aufnahmen = 1,
		Verblieben = 2,
		Entlassung = 3,
		Verstorben = 4,
		Verbleibend = 5,
		GanzJahr = 6,
		Eintag = 7,
		Male = 8,
		Female = 9,
		AufCount = 10,
		PflegeTage = 11,
		Amb = 12,
		Divers = 13
	}

	public enum StatType: uint
	{
		KA = 0,
		Abt = 1,
		Alter = 2,
		Bundesland = 3
	}
}
