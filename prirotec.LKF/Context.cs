/*
 * Wraps an LKFContext created in the constructor and exposes its flags, Modelljahr,
 * Abrechnungsjahr, metadata and period settings as pass-through members. Every getter and setter
 * reads or writes the wrapped object directly, so no value is cached here.
 */
using System;
using prirotec.c;
using prirotec.LKF.errors;
using prirotec.LKF.KA;

namespace prirotec.LKF
{
    public class Context
    {
        public Context()
        {
            _context = new LKFContext();
        }

        public int Flags
        {
            get { return _context.Flags; }

            set { _context.Flags = value; }
        }

        /// <summary>
        /// Reads and writes the same stored int as Flags, cast to and from ContextFlag, so writing
        /// either property changes what the other reads.
        /// </summary>
        public ContextFlag ContextFlags
        {
            get { return (ContextFlag)_context.Flags; }

            set { _context.Flags = (int)value; }
        }

        public int Modelljahr
        {
            get { return _context.Modelljahr; }
            set { _context.Modelljahr = value; }
        }

        public void SetMetaData(LKFMetaData metaData)
        {
            _context.SetMetaData(metaData);
        }

        public int Abrechnungsjahr
        {
            get { return _context.Abrechnungsjahr; }
            set { _context.Abrechnungsjahr = value; }
        }

        public void SetAbrechnungsPeriode(int jahr, int period_val, int lfdnr, LKFContextPeriode periode, int flags)
        {
            _context.SetAbrechnungsPeriode(jahr, period_val, lfdnr, periode, flags);
        }

        /// <summary>
        /// Internal so that ContextWithData can dispose this default object and point the field at
        /// its own data context.
        /// </summary>
        internal LKFContext _context;

        public LKFContext C { get { return _context; } }

        public void Execute(Aufenthalt aufenthalt)
        {
            aufenthalt.Execute(this);
        }
    }
}
