/*
 * ContextWithData swaps the plain context of its base for an LKFContextWithData, so the inherited
 * members and the data-loading, scoring, error and output members all act on one native object.
 * Data enters through LoadFile or AddBuffer, and Scoring runs the calculation and can also build
 * IntContext and StatContext. Output comes either from the native WriteFile calls or from
 * WriteDataFile, which joins the KA prefix lines, every Aufenthalt's lines and the KA suffix
 * lines. ContextForStat passes an LKFContextForStat through the protected constructor instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using prirotec.c;
using System.IO;
using prirotec.LKF.errors;
using prirotec.LKF.ic;
using prirotec.LKF.stat;

namespace prirotec.LKF
{
    public class ContextWithData : Context, IDisposable
    {
        /// <summary>
        /// After construction this is the same object as the inherited _context. It is kept with
        /// its own type so the data-specific calls need no cast.
        /// </summary>
        private LKFContextWithData _contextWithData;

        public ContextWithData()
        {
            _contextWithData = new LKFContextWithData();

            // The base constructor already created a plain context. It is freed and replaced, so
            // both fields point at the same data object.
            _context.Dispose();
            _context = _contextWithData;
        }

        /// <summary>
        /// The parameterless base constructor runs first and creates its own LKFContext, which is
        /// disposed here before the field is pointed at ctx.
        /// </summary>
        protected ContextWithData(LKFContextWithData ctx)
        {
            _contextWithData = ctx;

            _context.Dispose();
            _context = ctx;

        }

        /// <summary>
        /// Set only by Scoring(bool, bool). It stays null until then, and also when intScoring is
        /// false.
        /// </summary>
        public prirotec.LKF.ic.IntContext IntContext { get; private set; }

        /// <summary>
        /// Built by Scoring(bool, bool) when stat is true; otherwise null.
        /// </summary>
        public StatContext StatContext { get; private set; }

        public void WriteFile(LKFContextFileType fileType, string outputPath)
        {

            _contextWithData.WriteFile(fileType, outputPath);

        }

        public void WriteFile(LKFContextFileType fileType, StreamWriter writer)
        {
            _contextWithData.WriteFile(fileType, writer);
        }

        public void WriteCSVFile(int[] fields, string outputPath)
        {
            _contextWithData.WriteCSVFile(fields, outputPath);
        }

        public void WriteCSVFile(int[] fields, StreamWriter writer)
        {
            _contextWithData.WriteCSVFile(fields, writer);
        }

        /// <summary>
        /// Flattens the lines of every Aufenthalt in index order. Each enumeration re-reads the
        /// count and builds fresh Aufenthalt wrappers.
        /// </summary>
        public IEnumerable<LKFLine> AufenthaltLKFLines
        {
            get
            {
                foreach (var a in Aufenthalte)
                    foreach (var l in a.LKFLines)
                        yield return l;
            }
        }

        public IEnumerable<string> AufenthaltLines
        {
            get { return AufenthaltLKFLines.Select(x => x.Line); }
        }

        /// <summary>
        /// The order is fixed: KA prefix lines, then all Aufenthalt lines, then KA suffix lines. A
        /// new KA.Lines is built on each enumeration.
        /// </summary>
        public IEnumerable<LKFLine> LKFLines {
            get
            {
                var kalines = GetKALines();

                foreach (var l in kalines.PrefixLKFLines)
                    yield return l;

                foreach (var l in AufenthaltLKFLines)
                    yield return l;

                foreach (var l in kalines.SuffixLKFLines)
                    yield return l;
            }
        }

        public IEnumerable<string> Lines { get { return LKFLines.Select(l => l.Line); } }

        /// <summary>
        /// Overwrites any existing file.
        /// </summary>
        public void WriteDataFile(string outputPath)
        {
            // Passing false to StreamWriter truncates the target. The lines come from Lines, so
            // each written line includes edits that have not been applied.
            using var file = new StreamWriter(outputPath, false);

            foreach (var line in Lines)
                file.WriteLine(line);

            file.Close();
        }

        //
        // Importing Data - file and buffer
        //
        public void LoadFile(string fileName)
        {
            _contextWithData.LoadFile(fileName);
        }

        public void AddBuffer(byte[] byteBuffer)
        {
            _contextWithData.AddBuffer(byteBuffer);
        }

        //
        // LKFAufenthalt functions
        //
        public uint AufenthaltCount { get { return _contextWithData.AufenthaltCount; } }
        
        /// <summary>
        /// Creates a new wrapper on every call, so two calls for the same index give distinct
        /// Aufenthalt objects.
        /// </summary>
        public Aufenthalt GetAufenthalt(uint i)
        {
            return new Aufenthalt(_contextWithData.GetAufenthalt(i));
        }

        public Aufenthalt AddCopy(Aufenthalt aufenthalt)
        {
            // The Aufenthalt makes the copy itself through CopyTo, which receives this context as
            // its target.
            return aufenthalt.CopyTo(this);
        }

        public IEnumerable<Aufenthalt> Aufenthalte
        {
            get
            {
                // The count is read once, so Aufenthalte added during enumeration are not visited.
                uint count = _contextWithData.AufenthaltCount;

                for (uint i = 0; i < count; i++)
                    yield return GetAufenthalt(i);
            }
        }

        //
        // Scoring and Plauscheck
        //
        public void PlausCheck()
        {
            _contextWithData.PlausCheck();
        }

        public void Scoring()
        {
            Scoring(true, true);
        }

        public int PlausCheck(out string error)
        {
            return _contextWithData.PlausCheck(out error);
        }

        /// <summary>
        /// Runs only the native scoring; IntContext and StatContext keep whatever they held before.
        /// </summary>
        public int Scoring(out string error)
        {
            return _contextWithData.Scoring(out error);
        }

        /// <summary>
        /// Scoring runs first, then the optional steps. A skipped step sets its property to null,
        /// which drops the results of an earlier run.
        /// </summary>
        public void Scoring(bool intScoring, bool stat)
        {
            _contextWithData.Scoring();

            if (intScoring)
            {
                var intContext = _contextWithData.IntScoring();
                IntContext = new ic.IntContext(this, intContext);
            }
            else
                IntContext = null;

            if (stat)
            {
                var statContext = _contextWithData.Stat();
                StatContext = new StatContext(this, statContext);
            }
            else
                StatContext = null;

        }

        public LKFContextWithData CD { get { return _contextWithData; } }

        /// <summary>
        /// Builds a new KA.Lines over this context on every call.
        /// </summary>
        public KA.Lines GetKALines()
        {
            return new KA.Lines(this);
        }

        public ContextErrorObjectList GetErrors(ContextErrorFlags flags, ContextErrorField[] fields)
        {
            return new ContextErrorObjectList(this, flags, fields);
        }

        public ContextErrorObjectList GetErrors(ContextErrorFlags flags, int[] fields)
        {
            return new ContextErrorObjectList(this, flags, fields);
        }

        public ContextErrorObjectList GetErrors(ContextErrorFlags flags)
        {
            // The cast selects the int[] overload, so a null field list is passed on to
            // ContextErrorObjectList.
            return new ContextErrorObjectList(this, flags, (int[])null);
        }

        public ContextErrorStringList GetErrorStrings(ContextErrorFlags flags, ContextErrorField[] fields)
        {
            return new ContextErrorStringList(this, flags, fields);
        }

        public ContextErrorStringList GetErrorStrings(ContextErrorFlags flags, int[] fields)
        {
            return new ContextErrorStringList(this, flags, fields);
        }

        public ContextErrorStringList GetErrorStrings(ContextErrorFlags flags)
        {
            return new ContextErrorStringList(this, flags, (int[])null);
        }

        /// <summary>
        /// Disposes the native object, which the inherited _context also points at, then clears
        /// both fields. Later calls through this wrapper find null references.
        /// </summary>
        public void Dispose()
        {
            _contextWithData.Dispose();
            _contextWithData = null;
            _context = null;
        }

        public uint ErrorCount
        {
            get { return _contextWithData.ErrorCount; }
        }

        public uint WarningCount
        {
            get { return _contextWithData.WarningCount; }
        }

        public uint InfoCount
        {
            get { return _contextWithData.InfoCount; }
        }

        public uint AcceptedErrorCount
        {
            get { return _contextWithData.AcceptedErrorCount; }
        }

        public uint AcceptedWarningCount
        {
            get { return _contextWithData.AcceptedWarningCount; }
        }

        public uint AcceptedInfoCount
        {
            get { return _contextWithData.AcceptedInfoCount; }
        }
    }

    public class ContextForStat : ContextWithData
    {
        /// <summary>
        /// Hands an LKFContextForStat to the protected constructor, which replaces the base's
        /// default context with it.
        /// </summary>
        public ContextForStat() : base(new LKFContextForStat())
        {

        }
    }
}
