// STAND-IN of the native scoring engine that the prirotec.c wrapper calls through Module1. The
// engine is outside code that can't be had, and its grouping model is not rebuilt: this file is
// compiled into prirotec.c in its place, keeps the engine's objects as plain C# objects behind
// GCHandles, and computes every answer from the lines and settings that it was given, with the
// plain rules and constants below.
//
// Lines: pipe-separated, field 0 the record type. X01 starts a stay; X02 (department), X03
//   (diagnosis), X04 (service) and X06 (acceptance) join the stay before them; an X05 read in is
//   kept as the stay's given result; any other line is an additional line. A child line with no
//   stay before it is an import error (lkf_add_line returns 1).
// Check: code = severity (E error, W warning, H info) + facility (X stay data, I intensive care)
//   + number; errors are not acceptable ("N"), the others are ("J").
//   EX001 AufDat (X01 field 4) is no date yyyyMMdd     EX002 no X03 with DIAGTYP H
//   EX003 GebDat (X01 field 7) is no date              WX001 no X02
//   WI001 an intensive-care X02 (ABTFC begins with I) without ENTDAT (X02 field 10)
//   HX001 no ENTDAT (X01 field 20)
//   An X06 whose ErrorCode is the issue's code, and whose Wert, when given, is the issue's value,
//   accepts it and counts a hit; flag 0x1000000 accepts all errors, 0x2000000 all warnings.
//   PlausFlag "0" nothing open, "2" open warnings or infos only, "4" an open error.
// Scoring: model years 2019 to 2026; a stay not yet checked is checked first; PlausFlag "4" is
//   not scored.
//   GESBD = ENTDAT - AufDat (0 with no ENTDAT); age at admission from GebDat.
//   With a service: group "MEL" + the first two characters of the first service's MEL, node that
//   MEL, BDU 1, BDO 10. Else: group "HDG" + the first three characters of the main diagnosis
//   (dots left out), node the diagnosis, BDU 2, BDO 7. BDMW = (BDU + BDO) / 2.
//   PLK 1000 a service unit (MELANZ, 1 when empty), PTK 200 a bed day up to BDO, VDZU 100 a bed
//   day past BDO, INTZU 800 a bed day in an intensive-care department; SCULK, SCUTK, MELZU and
//   SPEZ 0; GESAMT their sum.
//   Department bed days: from its DATUM (else AufDat) to the next department's DATUM, the last
//   to ENTDAT. LP = (PLK + PTK + VDZU) by its share of GESBD (all to the first when GESBD is 0),
//   KP = its INTZU. One subgroup a department: the stay's group, its ABTFC, LP + KP.
//   Service results: 0 MELZU 0, 1 PLK a unit, 2 its points, 3 relevant (J for the first), 4
//   group, 5 node, 11 position 001...
//   TK (97) = 2 when discharged on the admission day with a service, else 0. Optimizable: a
//   later service has more units than the first. Notified diagnoses: all, with DIAGTYP.
//   X05 = X05|KANR|AUFNR|BMID|AufDat|GRUPPE|KNOTEN|PLK|PTK|SCULK|SCUTK|VDZU|INTZU|MELZU|SPEZ|GESAMT;
//   Differences: how many of fields 5 to 15 differ from an X05 that came in.
// Stay field ids: 2 KANR, 3 AUFNR, 5 age, 14 GESBD, 20 PlausFlag, 21 group, 22 node, 23 BDU,
//   24 BDO, 25 BDMW, 26 GESAMT, 97 TK.
// Issue field ids: those of ContextErrorField (2, 3, 4, 6, 15, 16, 18, 40, 72, 101 to 111, 119);
//   15 and 18 are the AUFNRFUCO (field 17) and ABTPOS (field 5) of the X02 that raised it. Raw
//   error lines (format 6): satzart|code|kanr|aufnr|aufdat|abtfc|feldname|wert|text|massnahme|
//   akzeptierbar. Filter: errors 0x2 (X) 0x4 (I), warnings the same shifted by 8, infos 0x200000.
// Intensive care: per intensive-care department of a scored stay; AUFID64 is BMID; one SAPS
//   entry, ERHEBDAT its DATUM, SCORE = age + 5 a department bed day.
// Statistics (types 0 KA, 1 Abt, 2 Alter, 3 Bundesland): bands 0-17, 18-44, 45-64, 65-79, 80+;
//   Bundesland by the first digit of PLZW. Fields: 0 bed days, 1 admissions in the billing year
//   (all when none is set), 2 admitted before the billing year, 3 discharges, 4 deaths (ENTART
//   T), 5 not discharged by the end of the billing year (no ENTDAT, or one in a later year; with
//   no billing year, no ENTDAT), 6 both 2 and 5, 7 one-day stays (discharged within a day),
//   8 men (M), 9 women (W), 10 stays, 12 outpatient stays (Behandlungsart A); others "".
//   Outpatient counters: 0 main diagnosis C.., 1 main diagnosis F.., 2 no department, 3 a service.
// Context values: 1 stays, 2 scored stays, 3 additional lines, 10 flags, 11 model year,
//   12 billing year, 13 period type, 14 period value; scoring values: 1 total points, 2 mean.
// Memory report, while a delegate is set: "alloc"/"free", key LKF_CONTEXT, LKF_AUFENTHALT or
//   LKF_METADATA, the handle, count 1, size 4096, 512 or 256.
// Trace: with a level above 0 each check and scoring of a stay (of the traced AUFNR only, when
//   one is set) writes one line, to the trace file when one is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace prirotec.c
{
    /// <summary>
    /// Each handle the wrapper receives is a GCHandle pointer to a Native object, which
    /// Get&lt;T&gt; turns back into its class. Every Native hands strings out through one unmanaged
    /// buffer of its own, and its next Out call or its Free releases that buffer, so a returned
    /// string must be copied before the same object is asked again. A Ctx owns its stays and frees
    /// them with itself. Issue and MeldeDiag objects belong to a stay and are freed when its issues
    /// or its result are cleared, and only Ctx, Stay and MetaData objects are reported to the
    /// memory delegate. Some getters read lists that an earlier call must build: lkf_getError and
    /// lkf_getErrorField use the list made by the last lkf_setErrorFilter, the intensive-care
    /// getters use the entries made by the last lkf_int_scoring, and the statistics getters use the
    /// rows made by the last lkf_stat.
    /// </summary>
    internal struct LKF_CONTEXT { }

    internal struct LKF_AUFENTHALT { }

    internal struct LKF_METADATA { }

    internal struct LKF_SATZART_ERROR { }

    internal struct LKF_ERROR_LIST { }

    internal static unsafe class Module1
    {
        private const int ModelljahrMinimum = 2019, ModelljahrMaximum = 2026;
        private const int PointsPerUnit = 1000, PointsPerDay = 200, PointsPastBdo = 100, PointsIntensive = 800;
        private static readonly uint[] RawLayout = { 101, 102, 2, 3, 40, 72, 108, 109, 105, 104, 119 };
        private static readonly int[] AgeBands = { 0, 18, 45, 65, 80 };
        private static readonly string[] AgeBandNames = { "0-17", "18-44", "45-64", "65-79", "80+" };

        private static readonly Native Global = new Native();
        private static string _dataPath = "";
        private static LKFUnmanagedMemoryDelegateFunction _memory;
        private static int _nextIdent;

        private class Native
        {
            internal readonly IntPtr Handle;
            private IntPtr _text;

            internal Native()
            {
                Handle = GCHandle.ToIntPtr(GCHandle.Alloc(this));
            }

            // Strings go out in a buffer of the object's own, valid until its next string.
            internal sbyte* Out(string text)
            {
                Marshal.FreeHGlobal(_text);
                _text = text == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(text);
                return (sbyte*)_text;
            }

            internal virtual void Free()
            {
                Out(null);
                GCHandle.FromIntPtr(Handle).Free();
            }
        }

        private class Tracked : Native
        {
            private readonly string _key;
            private readonly int _size;

            internal Tracked(string key, int size)
            {
                _key = key;
                _size = size;
                Report("alloc", key, Handle, size);
            }

            internal override void Free()
            {
                Report("free", _key, Handle, _size);
                base.Free();
            }
        }

        private sealed class MetaData : Tracked
        {
            internal readonly int Year;

            internal MetaData(int year) : base("LKF_METADATA", 256)
            {
                Year = year;
            }
        }

        private sealed class Ctx : Tracked
        {
            internal int Flags, Modelljahr, Abrechnungsjahr, PeriodType, PeriodValue;
            internal readonly List<Stay> Stays = new List<Stay>();
            internal readonly List<string> AddLines = new List<string>();
            internal Stay Current;
            internal List<Issue> Filtered = new List<Issue>();
            internal uint Format;
            internal uint[] Fields = new uint[0];
            internal string LastError;
            internal int TraceLevel;
            internal string TraceFile, TraceAufnr;
            internal uint TraceLines;
            internal readonly List<Dictionary<uint, string>> Int = new List<Dictionary<uint, string>>();
            internal readonly List<StatRow>[] Stat = { new List<StatRow>(), new List<StatRow>(), new List<StatRow>(), new List<StatRow>() };

            internal Ctx() : base("LKF_CONTEXT", 4096)
            {
            }

            internal override void Free()
            {
                foreach (Stay stay in Stays)
                {
                    stay.Free();
                }
                base.Free();
            }
        }

        private sealed class Stay : Tracked
        {
            internal readonly string Ident = (++_nextIdent).ToString();
            internal string[] X01 = { "X01" };
            internal string[] Given05, X05;
            internal readonly List<string[]> Abt = new List<string[]>(), Diag = new List<string[]>(), Mel = new List<string[]>(), Ak = new List<string[]>();
            internal readonly List<Issue> Issues = new List<Issue>();
            internal readonly List<MeldeDiag> MeldeDiags = new List<MeldeDiag>();
            internal uint[] Hits = new uint[0];
            internal string PlausFlag = "";
            internal bool Marked, Optimizable;
            internal readonly Dictionary<uint, string> Values = new Dictionary<uint, string>();
            internal int[] AbtBd = new int[0];
            internal double[] Lp = new double[0], Kp = new double[0];
            internal string[][] MelValues = new string[0][];

            internal Stay() : base("LKF_AUFENTHALT", 512)
            {
            }

            internal bool Add(string line)
            {
                string[] f = line.Split('|');
                switch (f[0])
                {
                    case "X01": X01 = f; return true;
                    case "X02": Abt.Add(f); return true;
                    case "X03": Diag.Add(f); return true;
                    case "X04": Mel.Add(f); return true;
                    case "X05": Given05 = f; return true;
                    case "X06": Ak.Add(f); return true;
                }
                return false;
            }

            internal IEnumerable<string[]> Lines()
            {
                return new[] { X01 }.Concat(Abt).Concat(Diag).Concat(Mel).Concat(new[] { X05 ?? Given05 }.Where(x => x != null)).Concat(Ak);
            }

            internal string Value(uint id)
            {
                switch (id)
                {
                    case 2: return F(X01, 1);
                    case 3: return F(X01, 2);
                    case 20: return PlausFlag;
                }
                return Values.TryGetValue(id, out string value) ? value : "";
            }

            internal void ClearIssues()
            {
                Issues.ForEach(i => i.Free());
                Issues.Clear();
            }

            internal void ClearResult()
            {
                MeldeDiags.ForEach(m => m.Free());
                MeldeDiags.Clear();
                Values.Clear();
                X05 = null;
                Optimizable = false;
                AbtBd = new int[0];
                MelValues = new string[0][];
            }

            internal override void Free()
            {
                ClearIssues();
                ClearResult();
                base.Free();
            }
        }

        private sealed class Issue : Native
        {
            internal Stay Stay;
            internal string[] Line;
            internal string Code, Satzart, FeldName, Wert, Abtfc, Text, Massnahme;
            internal int FeldPos;
            internal bool Accepted;

            internal string Field(uint id)
            {
                switch (id)
                {
                    case 2: return F(Stay.X01, 1);
                    case 3: return F(Stay.X01, 2);
                    case 4: return F(Stay.X01, 7);
                    case 6: return F(Stay.X01, 9);
                    case 15: return F(Line, 17);
                    case 16: return F(Stay.X01, 20);
                    case 18: return F(Line, 5);
                    case 40: return F(Stay.X01, 4);
                    case 72: return Abtfc;
                    case 101: return Satzart;
                    case 102: return Code;
                    case 104: return Massnahme;
                    case 105: return Text;
                    case 106: return FeldPos.ToString();
                    case 107: return Satzart + FeldPos.ToString("00");
                    case 108: return FeldName;
                    case 109: return Wert;
                    case 110:
                    case 111: return Text.Length > 150 ? Text.Substring(0, 150) : Text;
                    case 119: return Code[0] == 'E' ? "N" : "J";
                }
                return "";
            }
        }

        private sealed class MeldeDiag : Native
        {
            internal Stay Stay;
            internal int Index;
        }

        private sealed class StatRow
        {
            internal string Name;
            internal int BedDays;
            internal readonly List<Stay> Stays = new List<Stay>();
        }

        private static T Get<T>(void* ptr) where T : Native
        {
            return ptr == null ? null : (T)GCHandle.FromIntPtr((IntPtr)ptr).Target;
        }

        private static string In(sbyte* text)
        {
            return Marshal.PtrToStringAnsi((IntPtr)text);
        }

        private static string F(string[] fields, int index)
        {
            return fields != null && index < fields.Length ? fields[index] : "";
        }

        private static DateTime? Date(string text)
        {
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : (DateTime?)null;
        }

        private static bool Intensive(string[] abt)
        {
            return F(abt, 6).StartsWith("I");
        }

        private static int Units(string[] mel)
        {
            return int.TryParse(F(mel, 8), out int units) ? units : 1;
        }

        private static string[] MainDiagnosis(Stay s)
        {
            return s.Diag.FirstOrDefault(d => F(d, 6) == "H");
        }

        private static int BedDays(Stay s)
        {
            DateTime? auf = Date(F(s.X01, 4)), ent = Date(F(s.X01, 20));
            return auf == null || ent == null ? 0 : Math.Max(0, (ent.Value - auf.Value).Days);
        }

        private static int[] AbtBedDays(Stay s)
        {
            DateTime? auf = Date(F(s.X01, 4)), ent = Date(F(s.X01, 20));
            int[] bedDays = new int[s.Abt.Count];
            for (int i = 0; i < bedDays.Length; i++)
            {
                DateTime? from = Date(F(s.Abt[i], 7)) ?? auf;
                DateTime? to = i + 1 < bedDays.Length ? Date(F(s.Abt[i + 1], 7)) ?? ent : ent;
                bedDays[i] = from == null || to == null ? 0 : Math.Max(0, (to.Value - from.Value).Days);
            }
            return bedDays;
        }

        private static int Age(Stay s)
        {
            DateTime? auf = Date(F(s.X01, 4)), geb = Date(F(s.X01, 7));
            if (auf == null || geb == null)
            {
                return 0;
            }
            int age = auf.Value.Year - geb.Value.Year;
            return Math.Max(0, auf.Value < geb.Value.AddYears(age) ? age - 1 : age);
        }

        private static void Report(string op, string key, IntPtr handle, int size)
        {
            if (_memory == null)
            {
                return;
            }
            IntPtr source = Marshal.StringToHGlobalAnsi(op), name = Marshal.StringToHGlobalAnsi(key);
            _memory(null, (sbyte*)source, (sbyte*)name, (long)handle, 1, size);
            Marshal.FreeHGlobal(source);
            Marshal.FreeHGlobal(name);
        }

        private static void Trace(Ctx c, Stay s, string text)
        {
            if (c.TraceLevel <= 0 || (c.TraceAufnr != null && c.TraceAufnr != F(s.X01, 2)))
            {
                return;
            }
            c.TraceLines++;
            if (c.TraceFile != null)
            {
                File.AppendAllText(c.TraceFile, text + Environment.NewLine);
            }
        }

        private static int Plaus(Ctx c, Stay s)
        {
            s.ClearIssues();
            void Add(string code, string satzart, int pos, string name, string wert, string abtfc, string text, string massnahme, string[] line = null)
            {
                s.Issues.Add(new Issue { Stay = s, Line = line, Code = code, Satzart = satzart, FeldPos = pos, FeldName = name, Wert = wert, Abtfc = abtfc, Text = text, Massnahme = massnahme });
            }
            if (Date(F(s.X01, 4)) == null)
            {
                Add("EX001", "X01", 4, "AUFDAT", F(s.X01, 4), "", "Aufnahmedatum ist kein gültiges Datum", "Aufnahmedatum korrigieren");
            }
            if (MainDiagnosis(s) == null)
            {
                Add("EX002", "X03", 6, "DIAGTYP", "", "", "Keine Hauptdiagnose", "Hauptdiagnose melden");
            }
            if (Date(F(s.X01, 7)) == null)
            {
                Add("EX003", "X01", 7, "GEBDAT", F(s.X01, 7), "", "Geburtsdatum ist kein gültiges Datum", "Geburtsdatum korrigieren");
            }
            if (s.Abt.Count == 0)
            {
                Add("WX001", "X02", 6, "ABTFC", "", "", "Keine Abteilung", "Abteilung melden");
            }
            foreach (string[] abt in s.Abt.Where(a => Intensive(a) && F(a, 10) == ""))
            {
                Add("WI001", "X02", 10, "ENTDAT", "", F(abt, 6), "Intensivabteilung ohne Entlassungsdatum", "Entlassungsdatum der Abteilung melden", abt);
            }
            if (F(s.X01, 20) == "")
            {
                Add("HX001", "X01", 20, "ENTDAT", "", "", "Kein Entlassungsdatum", "Entlassung nachmelden");
            }
            s.Hits = new uint[s.Ak.Count];
            int flag = 0;
            foreach (Issue issue in s.Issues)
            {
                issue.Accepted = (issue.Code[0] == 'E' && (c.Flags & 0x1000000) != 0) || (issue.Code[0] == 'W' && (c.Flags & 0x2000000) != 0);
                for (int k = 0; k < s.Ak.Count; k++)
                {
                    if (F(s.Ak[k], 6) == issue.Code && (F(s.Ak[k], 5) == "" || F(s.Ak[k], 5) == issue.Wert))
                    {
                        issue.Accepted = true;
                        s.Hits[k]++;
                    }
                }
                if (!issue.Accepted)
                {
                    flag = Math.Max(flag, issue.Code[0] == 'E' ? 4 : 2);
                }
            }
            s.PlausFlag = flag.ToString();
            Trace(c, s, String.Format("plaus {0}: {1} issues, PlausFlag {2}", F(s.X01, 2), s.Issues.Count, s.PlausFlag));
            return flag;
        }

        private static int Score(Ctx c, Stay s)
        {
            if (c.Modelljahr < ModelljahrMinimum || c.Modelljahr > ModelljahrMaximum)
            {
                c.LastError = String.Format("Modelljahr {0} wird nicht unterstützt ({1} bis {2})", c.Modelljahr, ModelljahrMinimum, ModelljahrMaximum);
                return -1;
            }
            if (s.PlausFlag == "")
            {
                Plaus(c, s);
            }
            if (s.PlausFlag == "4")
            {
                return 0;
            }
            s.ClearResult();
            bool mel = s.Mel.Count > 0;
            string knoten = mel ? F(s.Mel[0], 5) : F(MainDiagnosis(s), 5);
            string code = knoten.Replace(".", "");
            string gruppe = mel ? "MEL" + code.Substring(0, Math.Min(2, code.Length)) : "HDG" + code.Substring(0, Math.Min(3, code.Length));
            int bdu = mel ? 1 : 2, bdo = mel ? 10 : 7, gesbd = BedDays(s);
            int plk = s.Mel.Sum(Units) * PointsPerUnit, ptk = Math.Min(gesbd, bdo) * PointsPerDay, vdzu = Math.Max(0, gesbd - bdo) * PointsPastBdo;
            s.AbtBd = AbtBedDays(s);
            s.Lp = new double[s.Abt.Count];
            s.Kp = new double[s.Abt.Count];
            for (int i = 0; i < s.Abt.Count; i++)
            {
                s.Lp[i] = (plk + ptk + vdzu) * (gesbd > 0 ? (double)s.AbtBd[i] / gesbd : (i == 0 ? 1 : 0));
                s.Kp[i] = Intensive(s.Abt[i]) ? s.AbtBd[i] * PointsIntensive : 0;
            }
            int intzu = (int)s.Kp.Sum(), gesamt = plk + ptk + vdzu + intzu;
            s.MelValues = s.Mel.Select((m, i) => new[] { "0", PointsPerUnit.ToString(), (Units(m) * PointsPerUnit).ToString(), i == 0 ? "J" : "N", "MEL" + F(m, 5).Substring(0, Math.Min(2, F(m, 5).Length)), F(m, 5), "", "", "", "", "", (i + 1).ToString("000") }).ToArray();
            bool tk = gesbd == 0 && F(s.X01, 20) != "" && mel;
            s.Values[5] = Age(s).ToString();
            s.Values[14] = gesbd.ToString();
            s.Values[21] = gruppe;
            s.Values[22] = knoten;
            s.Values[23] = bdu.ToString();
            s.Values[24] = bdo.ToString();
            s.Values[25] = ((bdu + bdo) / 2.0).ToString(CultureInfo.InvariantCulture);
            s.Values[26] = gesamt.ToString();
            s.Values[97] = tk ? "2" : "0";
            s.Optimizable = s.Mel.Skip(1).Any(m => Units(m) > Units(s.Mel[0]));
            for (int i = 0; i < s.Diag.Count; i++)
            {
                s.MeldeDiags.Add(new MeldeDiag { Stay = s, Index = i });
            }
            s.X05 = new[] { "X05", F(s.X01, 1), F(s.X01, 2), F(s.X01, 3), F(s.X01, 4), gruppe, knoten, plk.ToString(), ptk.ToString(), "0", "0", vdzu.ToString(), intzu.ToString(), "0", "0", gesamt.ToString() };
            Trace(c, s, String.Format("scoring {0}: {1} {2}", F(s.X01, 2), gruppe, gesamt));
            return 1;
        }

        private static bool Matches(Issue issue, uint filter)
        {
            uint bit = issue.Code[1] == 'I' ? 0x4u : 0x2u;
            if (issue.Code[0] == 'W')
            {
                bit <<= 8;
            }
            else if (issue.Code[0] == 'H')
            {
                bit = issue.Code[1] == 'X' ? 0x200000u : 0u;
            }
            return (filter & bit) != 0;
        }

        private static uint Severity(Issue issue)
        {
            switch (issue.Code[0])
            {
                case 'H': return 1;
                case 'W': return 2;
                case 'E': return 4;
            }
            return 8;
        }

        private static uint CountStays(LKF_CONTEXT* context, char severity)
        {
            return (uint)Get<Ctx>(context).Stays.Count(s => s.Issues.Any(i => !i.Accepted && i.Code[0] == severity));
        }

        private static string StatValue(Ctx c, StatRow row, int field)
        {
            bool Before(Stay s) => Date(F(s.X01, 4))?.Year < c.Abrechnungsjahr;
            bool Remaining(Stay s) => F(s.X01, 20) == "" || (c.Abrechnungsjahr != 0 && Date(F(s.X01, 20))?.Year > c.Abrechnungsjahr);
            switch (field)
            {
                case 0: return row.BedDays.ToString();
                case 1: return row.Stays.Count(s => c.Abrechnungsjahr == 0 || F(s.X01, 4).StartsWith(c.Abrechnungsjahr.ToString())).ToString();
                case 2: return row.Stays.Count(Before).ToString();
                case 3: return row.Stays.Count(s => F(s.X01, 20) != "").ToString();
                case 4: return row.Stays.Count(s => F(s.X01, 19) == "T").ToString();
                case 5: return row.Stays.Count(Remaining).ToString();
                case 6: return row.Stays.Count(s => Before(s) && Remaining(s)).ToString();
                case 7: return row.Stays.Count(s => F(s.X01, 20) != "" && BedDays(s) <= 1).ToString();
                case 8: return row.Stays.Count(s => F(s.X01, 9) == "M").ToString();
                case 9: return row.Stays.Count(s => F(s.X01, 9) == "W").ToString();
                case 10: return row.Stays.Count.ToString();
                case 12: return row.Stays.Count(s => F(s.X01, 6) == "A").ToString();
            }
            return "";
        }

        private static StatRow Row(List<StatRow> rows, string name)
        {
            StatRow row = rows.FirstOrDefault(r => r.Name == name);
            if (row == null)
            {
                row = new StatRow { Name = name };
                rows.Add(row);
            }
            return row;
        }

        // Engine information
        public static sbyte* lkf_get_version() { return Global.Out("LKF engine stand-in 1.0"); }

        public static sbyte* lkf_get_datapath() { return Global.Out(_dataPath); }

        public static void lkf_set_datapath(sbyte* path) { _dataPath = In(path); }

        public static uint lkf_get_modelljahr_minimum() { return ModelljahrMinimum; }

        public static uint lkf_get_modelljahr_maximum() { return ModelljahrMaximum; }

        public static void lkf_set_memory_delegate(LKFUnmanagedMemoryDelegateFunction function, int flags)
        {
            _memory = function;
        }

        // Metadata and context
        public static LKF_METADATA* lkf_alloc_metadata(int modelljahr) { return (LKF_METADATA*)new MetaData(modelljahr).Handle; }

        public static void lkf_free_metadata(LKF_METADATA* metaData) { Get<MetaData>(metaData).Free(); }

        public static LKF_CONTEXT* lkf_alloc_context() { return (LKF_CONTEXT*)new Ctx().Handle; }

        public static void lkf_free_context(LKF_CONTEXT* context) { Get<Ctx>(context).Free(); }

        public static void lkf_set_contextflags(LKF_CONTEXT* context, int flags) { Get<Ctx>(context).Flags = flags; }

        public static void lkf_set_modelljahr(LKF_CONTEXT* context, int modelljahr) { Get<Ctx>(context).Modelljahr = modelljahr; }

        public static void lkf_set_modelljahr_stamm(LKF_CONTEXT* context, LKF_METADATA* metaData) { Get<Ctx>(context).Modelljahr = Get<MetaData>(metaData).Year; }

        public static void lkf_set_abrechnungsjahr(LKF_CONTEXT* context, int jahr) { Get<Ctx>(context).Abrechnungsjahr = jahr; }

        public static void lkf_set_contextparameters(LKF_CONTEXT* context, int jahr, int periodValue, int lfdnr, sbyte type, int flags)
        {
            Ctx c = Get<Ctx>(context);
            c.Abrechnungsjahr = jahr;
            c.PeriodValue = periodValue;
            c.PeriodType = type;
        }

        public static sbyte* lkf_get_lasterror(LKF_CONTEXT* context) { Ctx c = Get<Ctx>(context); return c.Out(c.LastError); }

        // The stand-in keeps its objects in managed memory and never runs out of it.
        public static sbyte* lkf_get_outofmemorytext(LKF_CONTEXT* context) { return null; }

        public static uint lkf_get_contextvalue(LKF_CONTEXT* context, int id)
        {
            Ctx c = Get<Ctx>(context);
            switch (id)
            {
                case 1: return (uint)c.Stays.Count;
                case 2: return (uint)c.Stays.Count(s => s.X05 != null);
                case 3: return (uint)c.AddLines.Count;
                case 10: return (uint)c.Flags;
                case 11: return (uint)c.Modelljahr;
                case 12: return (uint)c.Abrechnungsjahr;
                case 13: return (uint)c.PeriodType;
                case 14: return (uint)c.PeriodValue;
            }
            return 0;
        }

        public static double lkf_get_context_scorvalue(LKF_CONTEXT* context, uint index, uint id)
        {
            List<double> points = Get<Ctx>(context).Stays.Where(s => s.X05 != null).Select(s => double.Parse(s.Value(26))).ToList();
            return id == 1 ? points.Sum() : id == 2 && points.Count > 0 ? points.Average() : 0;
        }

        // Trace
        public static void lkf_set_debug_tracefile(LKF_CONTEXT* context, sbyte* file, int arg1, int arg2) { Get<Ctx>(context).TraceFile = In(file); }

        public static void lkf_trace_setLevel(LKF_CONTEXT* context, int facility, int level) { Get<Ctx>(context).TraceLevel = level; }

        public static void lkf_trace_setAufenthalt(LKF_CONTEXT* context, sbyte* aufnr) { Get<Ctx>(context).TraceAufnr = In(aufnr); }

        public static uint lkf_trace_getLineCount(LKF_CONTEXT* context) { return Get<Ctx>(context).TraceLines; }

        // Lines and stays of a context
        public static int lkf_add_line(LKF_CONTEXT* context, sbyte* line)
        {
            Ctx c = Get<Ctx>(context);
            string text = In(line);
            string satzart = text.Split('|')[0];
            if (satzart == "X01")
            {
                c.Current = new Stay();
                c.Stays.Add(c.Current);
            }
            else if (satzart == "X02" || satzart == "X03" || satzart == "X04" || satzart == "X05" || satzart == "X06")
            {
                if (c.Current == null)
                {
                    return 1;
                }
            }
            else
            {
                c.AddLines.Add(text);
                return 0;
            }
            c.Current.Add(text);
            return 0;
        }

        public static uint lkf_getaddlineanz(LKF_CONTEXT* context) { return (uint)Get<Ctx>(context).AddLines.Count; }

        public static sbyte* lkf_getaddline(LKF_CONTEXT* context, uint index)
        {
            Ctx c = Get<Ctx>(context);
            return index < c.AddLines.Count ? c.Out(c.AddLines[(int)index]) : null;
        }

        public static uint lkf_get_aufenthalt_anz(LKF_CONTEXT* context) { return (uint)Get<Ctx>(context).Stays.Count; }

        public static LKF_AUFENTHALT* lkf_get_aufenthalt(LKF_CONTEXT* context, uint index)
        {
            Ctx c = Get<Ctx>(context);
            return index < c.Stays.Count ? (LKF_AUFENTHALT*)c.Stays[(int)index].Handle : null;
        }

        public static LKF_AUFENTHALT* lkf_alloc_aufenthalt_context(LKF_CONTEXT* context) { return (LKF_AUFENTHALT*)new Stay().Handle; }

        public static void lkf_insert_aufenthalt(LKF_CONTEXT* context, LKF_AUFENTHALT* aufenthalt) { Get<Ctx>(context).Stays.Add(Get<Stay>(aufenthalt)); }

        public static void lkf_free_aufenthalt(LKF_AUFENTHALT* aufenthalt) { Get<Stay>(aufenthalt).Free(); }

        // Check and scoring
        public static int lkf_plaus(LKF_CONTEXT* context, LKF_AUFENTHALT* aufenthalt) { return Plaus(Get<Ctx>(context), Get<Stay>(aufenthalt)); }

        public static uint lkf_check(LKF_CONTEXT* context, uint flags)
        {
            Ctx c = Get<Ctx>(context);
            int withError = c.Stays.Count(s => Plaus(c, s) == 4);
            if (withError != 0)
            {
                c.LastError = String.Format("{0} Aufenthalte mit Fehlern", withError);
            }
            return (uint)withError;
        }

        public static int lkf_scoring(LKF_CONTEXT* context, LKF_AUFENTHALT* aufenthalt) { return Score(Get<Ctx>(context), Get<Stay>(aufenthalt)); }

        public static int lkf_context_scoring(LKF_CONTEXT* context, uint flags)
        {
            Ctx c = Get<Ctx>(context);
            int scored = 0;
            foreach (Stay s in c.Stays)
            {
                int result = Score(c, s);
                if (result < 0)
                {
                    return result;
                }
                scored += result;
            }
            return scored;
        }

        // Issues
        public static void lkf_setErrorFormat(LKF_CONTEXT* context, uint format, uint count, uint* fields)
        {
            Ctx c = Get<Ctx>(context);
            c.Format = format;
            c.Fields = new uint[count];
            for (int i = 0; i < count; i++)
            {
                c.Fields[i] = fields[i];
            }
        }

        public static uint lkf_setErrorFilter(LKF_CONTEXT* context, uint filter)
        {
            Ctx c = Get<Ctx>(context);
            c.Filtered = c.Stays.SelectMany(s => s.Issues).Where(i => Matches(i, filter)).ToList();
            return (uint)c.Filtered.Count;
        }

        public static sbyte* lkf_getError(LKF_CONTEXT* context, uint index)
        {
            Ctx c = Get<Ctx>(context);
            if (index >= c.Filtered.Count)
            {
                return null;
            }
            Issue issue = c.Filtered[(int)index];
            return c.Out(String.Join("|", (c.Format == 6 ? RawLayout : c.Fields).Select(issue.Field)));
        }

        public static sbyte* lkf_getErrorField(LKF_CONTEXT* context, uint index, uint field)
        {
            Ctx c = Get<Ctx>(context);
            return index < c.Filtered.Count ? c.Out(c.Filtered[(int)index].Field(field)) : null;
        }

        public static uint lkf_context_getSatzartErrorAnz(LKF_CONTEXT* context, uint mask)
        {
            return (uint)Get<Ctx>(context).Stays.SelectMany(s => s.Issues).Count(i => !i.Accepted && (Severity(i) & mask) != 0);
        }

        public static uint lkf_context_getAcceptedSatzartErrorAnz(LKF_CONTEXT* context, uint mask)
        {
            return (uint)Get<Ctx>(context).Stays.SelectMany(s => s.Issues).Count(i => i.Accepted && (Severity(i) & mask) != 0);
        }

        public static uint lkf_context_GetErrorAnz(LKF_CONTEXT* context, uint index, uint* list) { return CountStays(context, 'E'); }

        public static uint lkf_context_GetWarningAnz(LKF_CONTEXT* context, uint index, uint* list) { return CountStays(context, 'W'); }

        public static uint lkf_context_GetHinweisAnz(LKF_CONTEXT* context, uint index, uint* list) { return CountStays(context, 'H'); }

        // Intensive care
        public static int lkf_int_scoring(LKF_CONTEXT* context)
        {
            Ctx c = Get<Ctx>(context);
            c.Int.Clear();
            foreach (Stay s in c.Stays.Where(x => x.X05 != null))
            {
                for (int i = 0; i < s.Abt.Count; i++)
                {
                    if (Intensive(s.Abt[i]))
                    {
                        c.Int.Add(new Dictionary<uint, string>
                        {
                            { 0, F(s.X01, 2) }, { 1, F(s.Abt[i], 5) }, { 2, F(s.Abt[i], 6) }, { 0x28, F(s.X01, 4) }, { 0xD, F(s.X01, 3) },
                            { 7, String.Join("|", s.Abt[i]) }, { 6, s.Ident + "." + i }, { 3, F(s.Abt[i], 7) }, { 4, (Age(s) + 5 * s.AbtBd[i]).ToString() }
                        });
                    }
                }
            }
            return c.Int.Count;
        }

        public static uint lkf_int_getanz(LKF_CONTEXT* context) { return (uint)Get<Ctx>(context).Int.Count; }

        public static sbyte* lkf_int_getfield(LKF_CONTEXT* context, uint index, uint field)
        {
            Ctx c = Get<Ctx>(context);
            return index < c.Int.Count && c.Int[(int)index].TryGetValue(field, out string value) ? c.Out(value) : c.Out("");
        }

        public static uint lkf_int_getsapsanz(LKF_CONTEXT* context, uint index) { return index < Get<Ctx>(context).Int.Count ? 1u : 0u; }

        public static sbyte* lkf_int_getsapsfield(LKF_CONTEXT* context, uint index, uint sapsIndex, uint field)
        {
            return field == 3 || field == 4 ? lkf_int_getfield(context, index, field) : Get<Ctx>(context).Out("");
        }

        // Statistics
        public static uint lkf_stat(LKF_CONTEXT* context)
        {
            Ctx c = Get<Ctx>(context);
            foreach (List<StatRow> rows in c.Stat)
            {
                rows.Clear();
            }
            foreach (string name in AgeBandNames)
            {
                Row(c.Stat[2], name);
            }
            foreach (Stay s in c.Stays)
            {
                int bedDays = BedDays(s);
                int[] abtBedDays = AbtBedDays(s);
                StatRow[] rows = { Row(c.Stat[0], "KA"), Row(c.Stat[2], AgeBandNames[AgeBands.Count(a => a <= Age(s)) - 1]), Row(c.Stat[3], F(s.X01, 12).Substring(0, Math.Min(1, F(s.X01, 12).Length))) };
                foreach (StatRow row in rows)
                {
                    row.Stays.Add(s);
                    row.BedDays += bedDays;
                }
                for (int i = 0; i < s.Abt.Count; i++)
                {
                    StatRow row = Row(c.Stat[1], F(s.Abt[i], 6));
                    row.Stays.Add(s);
                    row.BedDays += abtBedDays[i];
                }
            }
            return (uint)c.Stays.Count;
        }

        public static uint lkf_stat_getanz(LKF_CONTEXT* context, uint type) { return type < 4 ? (uint)Get<Ctx>(context).Stat[type].Count : 0; }

        public static sbyte* lkf_stat_getfield(LKF_CONTEXT* context, uint type, uint index, int field)
        {
            Ctx c = Get<Ctx>(context);
            return c.Out(type < 4 && index < c.Stat[type].Count ? StatValue(c, c.Stat[type][(int)index], field) : "");
        }

        public static sbyte* lkf_stat_getlinename(LKF_CONTEXT* context, uint type, uint index)
        {
            Ctx c = Get<Ctx>(context);
            return c.Out(type < 4 && index < c.Stat[type].Count ? c.Stat[type][(int)index].Name : "");
        }

        public static int lkf_get_amb_counter(LKF_CONTEXT* context, uint kind)
        {
            return Get<Ctx>(context).Stays.Count(s => F(s.X01, 6) == "A" &&
                (kind == 0 ? F(MainDiagnosis(s), 5).StartsWith("C") : kind == 1 ? F(MainDiagnosis(s), 5).StartsWith("F") : kind == 2 ? s.Abt.Count == 0 : kind == 3 && s.Mel.Count > 0));
        }

        // Files
        public static sbyte* lkf_get_file(LKF_CONTEXT* context, int type)
        {
            Ctx c = Get<Ctx>(context);
            IEnumerable<string> lines = type == 0
                ? c.Stays.SelectMany(s => s.Lines()).Select(f => String.Join("|", f)).Concat(c.AddLines)
                : c.Stays.SelectMany(s => s.Issues).Select(i => String.Join("|", RawLayout.Select(i.Field)));
            StringBuilder text = new StringBuilder();
            foreach (string line in lines)
            {
                text.Append(line).Append(Environment.NewLine);
            }
            return c.Out(text.ToString());
        }

        // One stay
        public static void lkf_reset_aufenthalt(LKF_AUFENTHALT* aufenthalt)
        {
            Stay s = Get<Stay>(aufenthalt);
            s.ClearIssues();
            s.ClearResult();
            s.X01 = new[] { "X01" };
            s.Given05 = null;
            s.Abt.Clear();
            s.Diag.Clear();
            s.Mel.Clear();
            s.Ak.Clear();
            s.Hits = new uint[0];
            s.PlausFlag = "";
        }

        public static int lkf_add_line_auf(LKF_AUFENTHALT* aufenthalt, sbyte* line) { return Get<Stay>(aufenthalt).Add(In(line)) ? 0 : 1; }

        public static sbyte* lkf_auf_get_ident(LKF_AUFENTHALT* aufenthalt) { Stay s = Get<Stay>(aufenthalt); return s.Out(s.Ident); }

        public static sbyte* lkf_auf_getline(LKF_AUFENTHALT* aufenthalt) { Stay s = Get<Stay>(aufenthalt); return s.Out(String.Join("|", s.X01)); }

        public static sbyte* lkf_auf_getresultline(LKF_AUFENTHALT* aufenthalt)
        {
            Stay s = Get<Stay>(aufenthalt);
            string[] x05 = s.X05 ?? s.Given05;
            return s.Out(x05 == null ? null : String.Join("|", x05));
        }

        public static uint lkf_auf_getlineanz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Lines().Count(); }

        public static int lkf_auf_getdiff(LKF_AUFENTHALT* aufenthalt)
        {
            Stay s = Get<Stay>(aufenthalt);
            return s.X05 == null || s.Given05 == null ? 0 : Enumerable.Range(5, 11).Count(i => F(s.Given05, i) != s.X05[i]);
        }

        public static uint lkf_auf_get_abtanz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Abt.Count; }

        public static uint lkf_auf_get_diaganz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Diag.Count; }

        public static uint lkf_auf_get_hdiaganz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Diag.Count(d => F(d, 6) == "H"); }

        public static uint lkf_auf_get_melanz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Mel.Count; }

        public static uint lkf_auf_get_akwarnanz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Ak.Count; }

        public static uint lkf_auf_getintlineanz(LKF_AUFENTHALT* aufenthalt) { return (uint)Get<Stay>(aufenthalt).Abt.Count(Intensive); }

        public static uint lkf_auf_get_subgruppenanz(LKF_AUFENTHALT* aufenthalt) { Stay s = Get<Stay>(aufenthalt); return s.X05 == null ? 0 : (uint)s.Abt.Count; }

        public static sbyte* lkf_auf_get_abtline(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return s.Out(String.Join("|", s.Abt[(int)index])); }

        public static sbyte* lkf_auf_get_diagline(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return s.Out(String.Join("|", s.Diag[(int)index])); }

        public static sbyte* lkf_auf_get_melline(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return s.Out(String.Join("|", s.Mel[(int)index])); }

        public static sbyte* lkf_auf_get_akwarnline(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return s.Out(String.Join("|", s.Ak[(int)index])); }

        public static uint lkf_auf_get_akwarnhits(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return index < s.Hits.Length ? s.Hits[index] : 0; }

        public static sbyte* lkf_auf_get_melvalue(LKF_AUFENTHALT* aufenthalt, uint index, uint field)
        {
            Stay s = Get<Stay>(aufenthalt);
            return s.Out(index < s.MelValues.Length ? F(s.MelValues[index], (int)field) : "");
        }

        public static sbyte* lkf_auf_get_stringvalue(LKF_AUFENTHALT* aufenthalt, uint id) { Stay s = Get<Stay>(aufenthalt); return s.Out(s.Value(id)); }

        public static int lkf_auf_get_scorvalue(LKF_AUFENTHALT* aufenthalt, uint id) { return int.TryParse(Get<Stay>(aufenthalt).Value(id), out int value) ? value : 0; }

        public static double lkf_auf_get_doublevalue(LKF_AUFENTHALT* aufenthalt, uint id)
        {
            return double.TryParse(Get<Stay>(aufenthalt).Value(id), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
        }

        public static void lkf_auf_get_abtscoring(LKF_AUFENTHALT* aufenthalt, uint index, double* lp, double* kp)
        {
            Stay s = Get<Stay>(aufenthalt);
            *lp = index < s.Lp.Length ? s.Lp[index] : 0;
            *kp = index < s.Kp.Length ? s.Kp[index] : 0;
        }

        public static int lkf_auf_get_abtbd(LKF_AUFENTHALT* aufenthalt, uint index) { Stay s = Get<Stay>(aufenthalt); return index < s.AbtBd.Length ? s.AbtBd[index] : 0; }

        public static sbyte* lkf_auf_get_subgruppe_stringvalue(LKF_AUFENTHALT* aufenthalt, uint index, uint field)
        {
            Stay s = Get<Stay>(aufenthalt);
            return s.Out(field == (uint)LKFAufenthaltScorField.Knoten ? F(s.Abt[(int)index], 6) : s.Value(field));
        }

        public static int lkf_auf_get_subgruppe_scorvalue(LKF_AUFENTHALT* aufenthalt, uint index, uint field)
        {
            Stay s = Get<Stay>(aufenthalt);
            return field == (uint)LKFAufenthaltScorField.SCGES ? (int)Math.Round(s.Lp[index] + s.Kp[index]) : lkf_auf_get_scorvalue(aufenthalt, field);
        }

        public static int lkf_auf_is_optimizable(LKF_AUFENTHALT* aufenthalt) { return Get<Stay>(aufenthalt).Optimizable ? 1 : 0; }

        public static int lkf_auf_is_marked(LKF_AUFENTHALT* aufenthalt) { return Get<Stay>(aufenthalt).Marked ? 1 : 0; }

        public static void lkf_auf_mark(LKF_AUFENTHALT* aufenthalt, int mark) { Get<Stay>(aufenthalt).Marked = mark != 0; }

        public static LKF_SATZART_ERROR* lkf_auf_getSatzartError(LKF_AUFENTHALT* aufenthalt)
        {
            Stay s = Get<Stay>(aufenthalt);
            return s.Issues.Count > 0 ? (LKF_SATZART_ERROR*)s.Issues[0].Handle : null;
        }

        public static LKF_SATZART_ERROR* lkf_auf_getNextSatzartError(LKF_SATZART_ERROR* error)
        {
            Issue issue = Get<Issue>(error);
            int next = issue.Stay.Issues.IndexOf(issue) + 1;
            return next < issue.Stay.Issues.Count ? (LKF_SATZART_ERROR*)issue.Stay.Issues[next].Handle : null;
        }

        public static sbyte* lkf_auf_getSatzartErrorField(LKF_SATZART_ERROR* error, int field) { Issue issue = Get<Issue>(error); return issue.Out(issue.Field((uint)field)); }

        public static LKF_ERROR_LIST* lkf_auf_firstmeldediag(LKF_AUFENTHALT* aufenthalt)
        {
            Stay s = Get<Stay>(aufenthalt);
            return s.MeldeDiags.Count > 0 ? (LKF_ERROR_LIST*)s.MeldeDiags[0].Handle : null;
        }

        public static LKF_ERROR_LIST* lkf_auf_nextmeldediag(LKF_ERROR_LIST* meldeDiag)
        {
            MeldeDiag m = Get<MeldeDiag>(meldeDiag);
            return m.Index + 1 < m.Stay.MeldeDiags.Count ? (LKF_ERROR_LIST*)m.Stay.MeldeDiags[m.Index + 1].Handle : null;
        }

        public static sbyte lkf_auf_meldediag_code(LKF_ERROR_LIST* meldeDiag)
        {
            MeldeDiag m = Get<MeldeDiag>(meldeDiag);
            return (sbyte)(F(m.Stay.Diag[m.Index], 6) + " ")[0];
        }

        public static int lkf_auf_meldediag_diagindex(LKF_ERROR_LIST* meldeDiag) { return Get<MeldeDiag>(meldeDiag).Index; }
    }
}
