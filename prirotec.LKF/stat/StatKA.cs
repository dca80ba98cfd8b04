/*
 * StatKA gathers whole-KA statistics at construction. The totals come from row 0 of StatType.KA in
 * the StatContext, and the four ambulant counters come from GetAmbCounter on the context's
 * LKFContextWithData. Each value is read once into a readonly field, and empty or non-numeric row
 * values are stored as 0.
 */
using prirotec.c;
using prirotec.LKF;

namespace prirotec.LKF.stat
{
    public class StatKA
    {
        public readonly int ambChemo;
        public readonly int ambPsych;
        public readonly int ambZAE;
        public readonly int ambTKL;

        public readonly int BTGES;
        public readonly int AUFGES;
        public readonly int VVVGES;
        public readonly int ENTGES;
        public readonly int VERSTGES;
        public readonly int AJVGES;
        public readonly int GPPATGES;
        public readonly int ETPGES;

        internal StatKA(ContextWithData context, StatContext statContext)
        {
            // Reads only row index 0 of StatType.KA.
            BTGES = statContext.GetIntValue(StatType.KA, 0, StatField.Belagstage);
            AUFGES = statContext.GetIntValue(StatType.KA, 0, StatField.Aufnahmen);
            VVVGES = statContext.GetIntValue(StatType.KA, 0, StatField.Verblieben);
            ENTGES = statContext.GetIntValue(StatType.KA, 0, StatField.Entlassung);
            VERSTGES = statContext.GetIntValue(StatType.KA, 0, StatField.Verstorben);
            AJVGES = statContext.GetIntValue(StatType.KA, 0, StatField.Verbleibend);
            GPPATGES = statContext.GetIntValue(StatType.KA, 0, StatField.GanzJahr);
            ETPGES = statContext.GetIntValue(StatType.KA, 0, StatField.Eintag);

            // These skip StatContext and query the data context's native object directly, so they
            // are not parsed through GetIntValue.
            ambChemo = context.CD.GetAmbCounter((uint)LKFStatAmbCount.Chemo);
            ambPsych = context.CD.GetAmbCounter((uint)LKFStatAmbCount.Psych);
            ambZAE = context.CD.GetAmbCounter((uint)LKFStatAmbCount.ZAE);
            ambTKL = context.CD.GetAmbCounter((uint)LKFStatAmbCount.TKL);
        }

    }
}
