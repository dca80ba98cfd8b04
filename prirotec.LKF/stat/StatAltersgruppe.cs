/*
 * StatAltersgruppe takes a snapshot of one StatType.Alter row of a StatContext into readonly
 * fields at construction. It holds the row name plus the Male, Female, Belagstage and Amb counts,
 * each stored as 0 when the native value is empty or not an integer.
 */
using prirotec.c;

namespace prirotec.LKF.stat
{
    public class StatAltersgruppe
    {
        public readonly string Name;
        public readonly int Male;
        public readonly int Female;
        public readonly int Belagstage;
        public readonly int CountAmbulant;

        internal StatAltersgruppe(StatContext context, uint altersgruppe)
        {
            Name = context.GetLineName(StatType.Alter, altersgruppe);
            Male = context.GetIntValue( StatType.Alter, altersgruppe, StatField.Male);
            Female = context.GetIntValue(StatType.Alter, altersgruppe, StatField.Female);
            Belagstage = context.GetIntValue(StatType.Alter, altersgruppe, StatField.Belagstage);
            CountAmbulant = context.GetIntValue(StatType.Alter, altersgruppe, StatField.Amb);
        }
    }
}
