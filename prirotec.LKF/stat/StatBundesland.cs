/*
 * StatBundesland reads one StatType.Bundesland row once at construction: its name and its AufCount
 * and Amb values, with unparsable counts stored as 0.
 */
namespace prirotec.LKF.stat
{
    public class StatBundesland
    {
        public readonly string Name;
        public readonly int CountAufenthalte;
        public readonly int CountAmbulant;

        internal StatBundesland(StatContext context, uint index)
        {
            Name = context.GetLineName(StatType.Bundesland, index);
            CountAufenthalte = context.GetIntValue(StatType.Bundesland, index, StatField.AufCount);
            CountAmbulant = context.GetIntValue(StatType.Bundesland, index, StatField.Amb);
        }
    }
}
