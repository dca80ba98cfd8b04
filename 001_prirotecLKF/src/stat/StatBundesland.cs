namespace prirotec.LKF.stat
{
    /// <summary>
    /// One row per region.
    /// </summary>
    public class StatBundesland
    {
        public readonly string Name;
        public readonly int CountAufenthalte;
        public readonly int CountAmbulant;

        internal StatBundesland(StatContext context, uint index)
        {
            Name = context.GetLineName(StatType.Bundesland, index);
            CountAufenthalte = context.GetIntValue(StatType.Bundesland, index, StatField.AufCount);
            // Reads the Amb field from the age-group table at this region's index, not from the
            // region table.
            CountAmbulant = context.GetIntValue(StatType.Alter, index, StatField.Amb);
        }
    }
}
