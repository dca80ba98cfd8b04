/*
 * StatAbteilung copies one row of StatType.Abt from a StatContext into readonly fields when it is
 * constructed. The row name goes into ABTFC and each count comes from GetIntValue, so an empty or
 * non-numeric native value reads as 0. Later changes to the native statistics do not reach an
 * existing object.
 */
using prirotec.c;

namespace prirotec.LKF.stat
{
    public class StatAbteilung
    {
        public readonly string ABTFC;
        public readonly int BT;
        public readonly int ZUGNG;
        public readonly int VVV;
        public readonly int ABGNG;
        public readonly int VERST;
        public readonly int GPPAT;
        public readonly int ETP;

        internal StatAbteilung(StatContext statContext, uint abtIndex)
        {
            ABTFC = statContext.GetLineName(StatType.Abt, abtIndex);
            BT = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Belagstage);
            ZUGNG = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Aufnahmen);
            VVV = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Verblieben);
            ABGNG = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Entlassung);
            VERST = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Verstorben);
            GPPAT = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.GanzJahr);
            ETP = statContext.GetIntValue(StatType.Abt, abtIndex, StatField.Eintag);

        }
    }
}
