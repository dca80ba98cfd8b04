/*
 * Leistung wraps one line record whose fields sit at fixed positions 5 to 13, read and written
 * through the inherited _line indexer. It adds read-only values taken from the matching native
 * LKFAufenthaltMEL. That native object is reached only while the owning Aufenthalt is synchronized
 * and a sync index has been recorded; otherwise the derived properties fall back to empty text or
 * 0. Public constructors that take an Aufenthalt register the object through _AddLeistung.
 */
using System;
using System.Globalization;
using prirotec.c;

namespace prirotec.LKF
{
    public class Leistung : AufenthaltChildData
    {
        public enum LeistungPos { MEL = 5, SEITE = 6, RELEVANZ = 7, MELANZ = 8, DATUM = 9, ZEIT = 10, FCLEIST = 11, KALEIST = 12, AUFNRFUCO = 13 }

        public Leistung(Aufenthalt aufenthalt) : base(aufenthalt, "X04")
        {
            aufenthalt._AddLeistung(this);
        }
        

        /// <summary>
        /// Records the sync index and, unlike the public constructors, does not register with the
        /// Aufenthalt.
        /// </summary>
        internal Leistung(Aufenthalt aufenthalt, string line, uint pos) : base(aufenthalt, line) { _lastSyncIndex = (int)pos; }

        public Leistung(Aufenthalt aufenthalt, string line) : base(aufenthalt, line, "X04")
        {
            aufenthalt._AddLeistung(this);
        }

        /// <summary>
        /// Builds a detached record with no Aufenthalt; MELANZ, ZEIT and RELEVANZ get the fixed
        /// values 1, 1200 and J.
        /// </summary>
        public Leistung(string mel, string datum, string seite) : base(null, "X04")
        {
            MEL = mel;
            MELANZ = "1";
            DATUM = datum;
            ZEIT = "1200";
            SEITE = seite;
            RELEVANZ = "J";
        }

        public string MEL { get { return _line[(int)LeistungPos.MEL]; } set { _line[(int)LeistungPos.MEL] = value; } }
        public string SEITE { get { return _line[(int)LeistungPos.SEITE]; } set { _line[(int)LeistungPos.SEITE] = value; } }
        public string MELANZ { get { return _line[(int)LeistungPos.MELANZ]; } set { _line[(int)LeistungPos.MELANZ] = value; } }
        public string RELEVANZ { get { return _line[(int)LeistungPos.RELEVANZ]; } set { _line[(int)LeistungPos.RELEVANZ] = value; } }
        public string DATUM { get { return _line[(int)LeistungPos.DATUM]; } set { _line[(int)LeistungPos.DATUM] = value; } }
        public string ZEIT { get { return _line[(int)LeistungPos.ZEIT]; } set { _line[(int)LeistungPos.ZEIT] = value; } }
        public string FCLEIST { get { return _line[(int)LeistungPos.FCLEIST]; } set { _line[(int)LeistungPos.FCLEIST] = value; } }
        public string KALEIST { get { return _line[(int)LeistungPos.KALEIST]; } set { _line[(int)LeistungPos.KALEIST] = value; } }
        public string AUFNRFUCO { get { return _line[(int)LeistungPos.AUFNRFUCO]; } set { _line[(int)LeistungPos.AUFNRFUCO] = value; } }

        /// <summary>
        /// Returns null for a detached record, for an Aufenthalt that is not synchronized, or for a
        /// negative _lastSyncIndex. Otherwise the index selects the MEL entry of the native object.
        /// </summary>
        internal LKFAufenthaltMEL cMEL
        {
            get
            {
                var a = Aufenthalt;
                if (a != null && a.Synchronized && _lastSyncIndex >= 0)
                    return a.C.GetMEL((uint)_lastSyncIndex);
                else
                    return null;
            }
        }

        public string MELLDFGruppe
        {
            get
            {
                var m = cMEL;
                if (m != null)
                    return m.MELLDFGruppe;

                return "";
            }
        }

        public string MELLDFKnoten
        {
            get
            {
                var m = cMEL;
                if (m != null)
                    return m.MELLDFKnoten;

                return "";
            }
        }

        public string MELLDFRelevant
        {
            get
            {
                var m = cMEL;
                if (m != null)
                    return m.MELLDFRelevant;

                return "";
            }
        }

        /// <summary>
        /// The raw text of the same value that MELLDFPunkte parses.
        /// </summary>
        public string MELLDFPunkteString
        {
            get
            {
                var m = cMEL;
                if (m != null)
                    return m.MELLDFPunkte;

                return "";
            }
        }

        public double MELLDFPunkte
        {
            get
            {
                var m = cMEL;
                if (m != null)
                {
                    // Parsed with the invariant culture, so 1.5 reads as 1.5 in any locale. Empty
                    // or unparsable text yields 0.
                    try
                    {
                        if (!string.IsNullOrEmpty(m.MELLDFPunkte))
                            return Convert.ToDouble(m.MELLDFPunkte, CultureInfo.InvariantCulture.NumberFormat);
                        else
                            return 0;
                    }
                    catch
                    {
                        return 0;
                    }
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Covers indices 0 to 13, the last being AUFNRFUCO. MELPOS falls back to index 14, just
        /// past this count.
        /// </summary>
        protected override int OfficialFieldCount
        {
            get { return 14; }
        }

        public string MELPOS
        {
            get
            {
                var m = cMEL;
                if (m != null)
                    return m.MELPOS;

                // ElementCount reflects only the split line, so the value at index 14 is returned
                // only when the line has at least 15 fields.
                if (_line.ElementCount >= 15)
                    return _line[14];
                else
                    return "";
            }
        }
    }
}
