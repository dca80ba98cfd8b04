/*
 * StatContext wraps an LKFStatContext and, in its constructor, reads every statistics row into
 * managed objects: age groups, the KA totals, Bundesland rows and Abteilung rows. The row objects
 * pull their values back through GetLineName and GetIntValue, so _statContext must be set before
 * any of them is built. The helper methods pass a StatType and an index on to the native object.
 */
using System.Collections.Generic;
using prirotec.c;


namespace prirotec.LKF.stat
{
    public class StatContext
    {
        private readonly LKFStatContext _statContext;

        public readonly StatAltersgruppe[] Altersgruppen;
        public readonly StatKA KA;
        public readonly StatBundesland[] Bundeslaender;
        public readonly SortedDictionary<string, StatAbteilung> Abteilungen;
        
        internal StatContext(ContextWithData context, LKFStatContext statContext)
        {
            // Assigned first because each row constructor below calls back into this object.
            _statContext = statContext;
            
            var count = GetLineCount(StatType.Alter);

            Altersgruppen = new StatAltersgruppe[count];
            
            for (uint i = 0; i < count; i++)
            {
                Altersgruppen[i] = new StatAltersgruppe(this, i);
            }

            KA = new StatKA(context, this);

            count = GetLineCount(StatType.Bundesland);
            Bundeslaender = new StatBundesland[count];
            
            for (uint i = 0; i < count; i++)
            {
                Bundeslaender[i] = new StatBundesland(this, i);
            }


            count = GetLineCount(StatType.Abt);
            Abteilungen = new SortedDictionary<string, StatAbteilung>();

            for (uint i = 0; i < count; i++)
            {
                var abt = new StatAbteilung(this, i);
                // Keyed by row name, so when two rows share an ABTFC only the later one is kept.
                // The keys are ordered by the default string comparer.
                Abteilungen[abt.ABTFC] = abt;
            }
        }

        public uint GetLineCount(StatType type)
        {
            return _statContext.GetStatCount((uint)type);
        }

        public string GetFieldValue(StatType type, uint index, StatField field)
        {
            return _statContext.GetStatField((uint)type, index, (int)field);
        }

        public string GetLineName(StatType type, uint index)
        {
            return _statContext.GetStatLineName((uint)type, index);
        }

        /// <summary>
        /// Empty, missing or unparsable text gives 0; for example, 12 gives 12 and 1.5 gives 0.
        /// </summary>
        public int GetIntValue(StatType type, uint index, StatField field)
        {
            string s = _statContext.GetStatField((uint)type, index, (int)field);
            if (string.IsNullOrEmpty(s))
                return 0;
            try
            {
                return int.Parse(s);
            }
            catch
            {
                return 0;
            }
        }
    }
}
