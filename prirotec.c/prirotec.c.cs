/*
 * Wraps a native LKF engine, reached through Module1, in managed classes. A context owns one
 * native context pointer. Stays and their Abteilung, Diagnose, MEL, Subgruppe, AkWarn, IntLine,
 * issue and MeldeDiag entries are views that read from the engine on demand. A typical flow sets
 * period and metadata on a LKFContextWithData, feeds it text through AddLine, AddBuffer or
 * LoadFile, runs PlausCheck or Scoring, then reads stays by index or writes the engine's files.
 * Strings go in as ANSI copies freed right after each call and come out as new managed strings.
 * Native objects are released only through Dispose, or Debug_Free for a context, after which the
 * pointer is null.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace prirotec.c
{
    public unsafe partial class LKFContext : IDisposable
    {
        /// <summary>
        /// The native context created by the constructor. Every call in this class, its subclasses
        /// and the LKFIntContext and LKFStatContext views passes it on. It becomes null once
        /// FreeContext or Debug_Free has released it, and their null check makes a second release
        /// do nothing.
        /// </summary>
        internal unsafe void* _contextPtr;

        /// <summary>
        /// Cached copy of the flags last given to the Flags setter, already without the UTF8 bit.
        /// The getter reads only this field and never asks the engine.
        /// </summary>
        internal Int32 _flags;

        /// <summary>
        /// Cached model year, set by the Modelljahr setter and by SetMetaData. The getter returns
        /// it without asking the engine, so it reads 0 until one of those runs.
        /// </summary>
        internal Int32 _modelljahr;

        /// <summary>
        /// Cached Abrechnungsjahr, set by its setter and by SetAbrechnungsPeriode. It reads 0 until
        /// one of those runs.
        /// </summary>
        internal Int32 _abrechnungsjahr;

        /// <summary>
        /// Allocates the native context at once. The cached year and flag fields keep their default
        /// 0 until their setters run.
        /// </summary>
        public unsafe LKFContext()
        {
            this._contextPtr = Module1.lkf_alloc_context();
        }

        /// <summary>
        /// Disposing path. It releases the same native context as FreeContext, so both branches of
        /// Dispose(Boolean) end in a single release.
        /// </summary>
        private void DestroyContext()
        {
            FreeContext();
        }

        /// <summary>
        /// Releases the native context at most once. The pointer is cleared right after the free,
        /// so a later Dispose or Debug_Free finds null and does nothing.
        /// </summary>
        private unsafe void FreeContext()
        {
            void* contextPtr = this._contextPtr;
            if (contextPtr != null)
            {
                Module1.lkf_free_context((LKF_CONTEXT*)contextPtr);
                this._contextPtr = null;
            }
        }

        public Int32 Flags
        {
            get
            {
                return this._flags;
            }

            set
            {
                // Clears the UTF8 bit (0x20) and keeps all other bits. For example, a value of 0x25
                // is stored and passed on as 0x05, so the Flags getter never reports that bit.
                Int32 flags = value & ~(Int32)LKFContextFlags.UTF8;
                this._flags = flags;
                void* contextPtr = this._contextPtr;
                // The engine receives the same masked value as the cached field, so both hold
                // identical flags.
                Module1.lkf_set_contextflags((LKF_CONTEXT*)contextPtr, flags);
                // GC.KeepAlive keeps the wrapper reachable until the native call has returned. The
                // same call follows the engine calls throughout these wrappers.
                GC.KeepAlive(this);
            }
        }

        public Int32 Modelljahr
        {
            get
            {
                return this._modelljahr;
            }

            set
            {
                // The cached field is written before the engine call, so the getter reports the
                // new year whatever the engine does with it.
                this._modelljahr = value;
                void* contextPtr = this._contextPtr;
                Module1.lkf_set_modelljahr((LKF_CONTEXT*)contextPtr, value);
                GC.KeepAlive(this);
            }
        }

        public Int32 Abrechnungsjahr
        {
            get
            {
                return this._abrechnungsjahr;
            }

            set
            {
                this._abrechnungsjahr = value;
                void* contextPtr = this._contextPtr;
                Module1.lkf_set_abrechnungsjahr((LKF_CONTEXT*)contextPtr, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Releases the native context immediately, like FreeContext but public. Afterwards Dispose
        /// frees nothing more, and any further call on this object passes a null context to the
        /// engine.
        /// </summary>
        public unsafe void Debug_Free()
        {
            void* contextPtr = this._contextPtr;
            if (contextPtr != null)
            {
                Module1.lkf_free_context((LKF_CONTEXT*)contextPtr);
                this._contextPtr = null;
            }
        }

        /// <summary>
        /// Sets year, period value, running number and period type in one engine call. Only the
        /// year is cached, so Abrechnungsjahr reports jahr afterwards. The cached Flags value stays
        /// what it was, even though flags reach the engine here.
        /// </summary>
        public virtual unsafe void SetAbrechnungsPeriode(Int32 jahr, Int32 period_val, Int32 lfdnr, LKFContextPeriode type, Int32 flags)
        {
            this._abrechnungsjahr = jahr;
            // The UTF8 bit is cleared here as in the Flags setter; callers can never switch it on
            // through this method.
            Int32 nativeFlags = flags & ~(Int32)LKFContextFlags.UTF8;
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            // The period type enum goes to the engine as a signed byte.
            Module1.lkf_set_contextparameters(ptr, jahr, period_val, lfdnr, (SByte)type, nativeFlags);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The trace file call receives a null name and two zeros, so no file name is given. The
        /// level is then set for the given facility.
        /// </summary>
        public unsafe void EnableTrace(Int32 facility, Int32 level)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Module1.lkf_set_debug_tracefile(ptr, null, 0, 0);
            Module1.lkf_trace_setLevel(ptr, facility, level);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Shorthand for EnableTrace with facility 0 and level 2.
        /// </summary>
        public void EnableDebugTrace()
        {
            this.EnableTrace(0, 2);
        }

        /// <summary>
        /// A null patid reaches the engine as a null pointer. Any other text is copied into
        /// unmanaged ANSI memory that is freed right after the call, so the engine's pointer is
        /// valid only during that call.
        /// </summary>
        public unsafe void SetTraceAufenthalt(String patid)
        {
            if (patid == null)
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                Module1.lkf_trace_setAufenthalt(ptr, null);
            }
            else
            {
                IntPtr hglobal = Marshal.StringToHGlobalAnsi(patid);
                sbyte* patidPtr = (sbyte*)hglobal.ToPointer();
                void* contextPtr = this._contextPtr;
                Module1.lkf_trace_setAufenthalt((LKF_CONTEXT*)contextPtr, patidPtr);
                Marshal.FreeHGlobal(hglobal);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Binds the metadata's native object to the context. It copies the metadata's year into
        /// the cached Modelljahr without calling lkf_set_modelljahr. A metadata object that was
        /// already disposed passes a null pointer to the engine.
        /// </summary>
        public unsafe void SetMetaData(LKFMetaData metaData)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            void* metaDataPtr = metaData._ptr;
            Module1.lkf_set_modelljahr_stamm(ptr, (LKF_METADATA*)metaDataPtr);
            this._modelljahr = metaData.Modelljahr;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies the engine's last error text into a new managed string. The PlausCheck and
        /// Scoring overloads with an out parameter call it after a failing result.
        /// </summary>
        public unsafe String GetLastError()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_get_lasterror(ptr));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Unlike GetLastError, it returns null instead of a string when the engine has no text.
        /// </summary>
        public unsafe String GetOutOfMemoryText()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            sbyte* text = Module1.lkf_get_outofmemorytext(ptr);
            GC.KeepAlive(this);
            // Null while the engine has not run out of memory.
            if (text != null)
            {
                return new String(text);
            }
            return null;
        }

        /// <summary>
        /// Always throws. The message joins the engine text, ": " and the key: text "T" with key
        /// "K" gives "T: K", and a null text gives ": K".
        /// </summary>
        public void ThrowOutOfMemoryException(String key)
        {
            throw new LKFMemoryException(this.GetOutOfMemoryText(), key);
        }

        /// <summary>
        /// Asked of the engine on every read; nothing is cached.
        /// </summary>
        public unsafe UInt32 TraceLineCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_trace_getLineCount(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Both branches end in FreeContext, so the native context is released whether true or
        /// false is passed.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.DestroyContext();
            }
            else
            {
                this.FreeContext();
            }
        }

        /// <summary>
        /// Releases the context and tells the GC that this object needs no finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace prirotec.c
{
    public unsafe partial class LKFContextWithData : LKFContext
    {
        /// <summary>
        /// Counters of the last AddBuffer call. LoadFile and AddLine leave all three unchanged.
        /// </summary>
        private Int32 _lastImportLineCount;

        /// <summary>
        /// Byte length of the whole last AddBuffer input, line ends included.
        /// </summary>
        private Int32 _lastImportCharCount;

        /// <summary>
        /// Lines of the last AddBuffer whose lkf_add_line call returned nonzero.
        /// </summary>
        private Int32 _lastImportErrorCount;

        protected Int32 _abrechnungsjahr;

        /// <summary>
        /// The base constructor has already allocated the native context, so only the import
        /// counters are reset here.
        /// </summary>
        public LKFContextWithData()
        {
            this._lastImportCharCount = 0;
            this._lastImportErrorCount = 0;
            this._lastImportLineCount = 0;
        }

        /// <summary>
        /// Number of stays the engine holds, read live. GetAufenthalt takes an index below this
        /// count.
        /// </summary>
        public UInt32 AufenthaltCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_get_aufenthalt_anz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Any nonzero result counts as failure and fills error from GetLastError; on 0, error
        /// stays null. The engine's return is cast to Int32 before it is tested and returned.
        /// </summary>
        public unsafe Int32 PlausCheck(out String error)
        {
            error = null;
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Int32 result = (Int32)Module1.lkf_check(ptr, 0U);
            if (result != 0)
            {
                error = this.GetLastError();
            }
            return result;
        }

        /// <summary>
        /// Runs the same check but drops its result. Failures then show only through GetLastError
        /// and the error counters.
        /// </summary>
        public unsafe void PlausCheck()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Module1.lkf_check(ptr, 0U);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Unlike PlausCheck, only a negative result counts as failure here. Zero and positive
        /// results come back with error set to null.
        /// </summary>
        public unsafe Int32 Scoring(out String error)
        {
            error = null;
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Int32 result = Module1.lkf_context_scoring(ptr, 0U);
            if (result < 0)
            {
                error = this.GetLastError();
            }
            return result;
        }

        /// <summary>
        /// Drops the engine result. Read GetLastError or the counters afterwards.
        /// </summary>
        public unsafe void Scoring()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Module1.lkf_context_scoring(ptr, 0U);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A return value of -99999999 from the engine is treated as running out of memory and
        /// becomes a LKFMemoryException carrying the engine's text. Otherwise the returned view
        /// holds this context and reads the intensive-care results live from it.
        /// </summary>
        public unsafe LKFIntContext IntScoring()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            if (Module1.lkf_int_scoring(ptr) == -99999999)
            {
                throw new LKFMemoryException(this.GetOutOfMemoryText());
            }
            return new LKFIntContext(this);
        }

        /// <summary>
        /// A return of 99999999 from lkf_stat is the out-of-memory case. ThrowOutOfMemoryException
        /// then throws with this method's name as the key. Otherwise a LKFStatContext over this
        /// context is returned.
        /// </summary>
        public unsafe LKFStatContext Stat()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            if (Module1.lkf_stat(ptr) == 99999999U)
            {
                this.ThrowOutOfMemoryException("LKFContextWithData::Stat");
            }
            return new LKFStatContext(this);
        }

        /// <summary>
        /// Runs the same lkf_stat call as Stat but does not test its result. It returns a view that
        /// holds only the context.
        /// </summary>
        public unsafe LKFNeoPaedContext NeoPaed()
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Module1.lkf_stat(ptr);
            GC.KeepAlive(this);
            return new LKFNeoPaedContext(this);
        }

        /// <summary>
        /// A null pointer from the engine gives null. Otherwise the wrapper is built with the
        /// internal constructor, so it belongs to the context and its Dispose never frees the
        /// native stay.
        /// </summary>
        public unsafe LKFAufenthalt GetAufenthalt(UInt32 index)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            LKF_AUFENTHALT* aufenthaltPtr = Module1.lkf_get_aufenthalt(ptr, index);
            if (aufenthaltPtr != null)
            {
                GC.KeepAlive(this);
                return new LKFAufenthalt(this, aufenthaltPtr);
            }
            return null;
        }

        /// <summary>
        /// The line goes over as a temporary ANSI copy freed right after the call. The engine's
        /// return value is dropped here, whereas AddBuffer counts nonzero returns as errors.
        /// </summary>
        public unsafe void AddLine(String line)
        {
            IntPtr hglobal = Marshal.StringToHGlobalAnsi(line);
            sbyte* linePtr = (sbyte*)hglobal.ToPointer();
            void* contextPtr = this._contextPtr;
            Module1.lkf_add_line((LKF_CONTEXT*)contextPtr, linePtr);
            Marshal.FreeHGlobal(hglobal);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reads the file with StreamReader's default UTF-8 reading and byte order mark detection.
        /// Each line goes to AddLine without its line end, and the import counters are left as they
        /// were.
        /// </summary>
        public void LoadFile(String fileName)
        {
            using StreamReader streamReader = new StreamReader(fileName);
            while (!streamReader.EndOfStream)
            {
                this.AddLine(streamReader.ReadLine());
            }
            streamReader.Close();
            GC.KeepAlive(this);
        }

        public unsafe void AddBuffer(Byte[] buffer)
        {
            // The buffer is cut at each line feed, a carriage return before it is dropped, and
            // every line goes to the engine as one null-terminated copy.
            this._lastImportLineCount = 0;
            this._lastImportErrorCount = 0;
            // Counts every byte of the buffer, including CR and LF bytes.
            this._lastImportCharCount = buffer.Length;
            // For the bytes 'A' 'B' CR LF 'C', the first pass finds LF at 3, drops the CR and
            // sends "AB". The second pass finds no LF, takes the rest and sends "C". The counters
            // then read 2 lines and 5 chars.
            Int32 start = 0;
            while (start < buffer.Length)
            {
                // Searches from start for byte 10, the LF. A result of -1 means the last line has
                // no line end.
                Int32 end = Array.IndexOf<Byte>(buffer, 10, start);
                if (end < 0)
                {
                    end = buffer.Length;
                }
                Int32 length = end - start;
                // Only a CR directly before the LF, or before the buffer end, is removed. A line
                // holding just CR becomes an empty line.
                if (length > 0 && buffer[end - 1] == 13)
                {
                    length--;
                }
                // length + 1 bytes leave room for the terminating zero, so an empty line still
                // gets a one-byte buffer holding only 0.
                sbyte* linePtr = (sbyte*)NativeMemory.Alloc((nuint)(length + 1));
                Marshal.Copy(buffer, start, (IntPtr)linePtr, length);
                linePtr[length] = 0;
                void* contextPtr = this._contextPtr;
                if (Module1.lkf_add_line((LKF_CONTEXT*)contextPtr, linePtr) != 0)
                {
                    this._lastImportErrorCount++;
                }
                NativeMemory.Free(linePtr);
                this._lastImportLineCount++;
                // Stepping past the LF means a buffer that ends in LF produces no extra empty
                // line. Two LFs in a row send one empty line.
                start = end + 1;
            }
            GC.KeepAlive(this);
        }

        public void WriteFile(LKFContextFileType fileType, String outputFileName)
        {
            // Writes through the StreamWriter overload.
            using StreamWriter streamWriter = new StreamWriter(outputFileName);
            this.WriteFile(fileType, streamWriter);
            streamWriter.Close();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fetches the whole text of the given file type from the engine as one string and writes
        /// it with no line end added. This overload neither flushes nor closes the writer.
        /// </summary>
        public unsafe void WriteFile(LKFContextFileType fileType, StreamWriter writer)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String text = new String(Module1.lkf_get_file(ptr, (Int32)fileType));
            GC.KeepAlive(this);
            writer.Write(text);
        }

        /// <summary>
        /// Same file handling as the path overload of WriteFile, with one CSV line per stay.
        /// </summary>
        public void WriteCSVFile(Int32[] fields, String outputFileName)
        {
            using StreamWriter streamWriter = new StreamWriter(outputFileName);
            this.WriteCSVFile(fields, streamWriter);
            streamWriter.Close();
            GC.KeepAlive(this);
        }

        public void WriteCSVFile(Int32[] fields, StreamWriter writer)
        {
            // One line a stay: the given stay fields, separated by ';'.
            UInt32 count = this.AufenthaltCount;
            for (UInt32 index = 0U; index < count; index++)
            {
                // Each stay is fetched fresh by index. A field the engine returns as an empty
                // string gives an empty column, so an empty first field followed by "x" writes
                // ";x".
                LKFAufenthalt aufenthalt = this.GetAufenthalt(index);
                String[] values = new String[fields.Length];
                for (Int32 i = 0; i < fields.Length; i++)
                {
                    // The integers are cast to LKFAufenthaltScorField, so any number, named in the
                    // enum or not, goes through to the engine.
                    values[i] = aufenthalt.GetFieldValue((LKFAufenthaltScorField)fields[i]);
                }
                writer.WriteLine(String.Join(";", values));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Paired with AdditionalLines, which reads the count live from the engine.
        /// </summary>
        public unsafe String GetAdditionalLine(UInt32 index)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_getaddline(ptr, index));
            GC.KeepAlive(this);
            return result;
        }

        public unsafe UInt32 AdditionalLines
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_getaddlineanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Same as SetErrorFormat with no field list, which sends a count of 0 and a null pointer.
        /// </summary>
        public void SetErrorFormat(UInt32 format)
        {
            this.SetErrorFormat(format, null);
        }

        /// <summary>
        /// When fields are given, their Int32 values are copied bit for bit into a native UInt32
        /// array of the same length, so -1 arrives as 4294967295. The array is freed right after
        /// the engine call.
        /// </summary>
        public unsafe void SetErrorFormat(UInt32 facility, Int32[] fields)
        {
            if (fields == null)
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                Module1.lkf_setErrorFormat(ptr, facility, 0U, null);
            }
            else
            {
                UInt32* fieldsPtr = (UInt32*)NativeMemory.Alloc((nuint)fields.Length, sizeof(UInt32));
                Marshal.Copy(fields, 0, (IntPtr)fieldsPtr, fields.Length);
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                Module1.lkf_setErrorFormat(ptr, facility, (UInt32)fields.Length, fieldsPtr);
                NativeMemory.Free(fieldsPtr);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the engine's answer for the new filter unchanged.
        /// </summary>
        public unsafe UInt32 SetErrorFilter(UInt32 filter)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            UInt32 result = Module1.lkf_setErrorFilter(ptr, filter);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Reads one entry of the engine's error list by index as a new managed string.
        /// </summary>
        public unsafe String GetError(UInt32 index)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_getError(ptr, index));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same list as GetError; field selects one column of the entry.
        /// </summary>
        public unsafe String GetErrorField(UInt32 index, UInt32 field)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_getErrorField(ptr, index, field));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Counts by category code through lkf_context_getSatzartErrorAnz. WarningCount asks the
        /// same function with a different code.
        /// </summary>
        public unsafe UInt32 ErrorCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_getSatzartErrorAnz(ptr, 12U);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe UInt32 WarningCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_getSatzartErrorAnz(ptr, 2U);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Passes 0 and a null pointer as the two extra arguments. AufenthaltWarningCount and
        /// InfoCount below do the same.
        /// </summary>
        public unsafe UInt32 AufenthaltErrorCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_GetErrorAnz(ptr, 0U, null);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe UInt32 AufenthaltWarningCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_GetWarningAnz(ptr, 0U, null);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Lines sent by the last AddBuffer, empty lines included; 0 before any AddBuffer call.
        /// </summary>
        public Int32 LastImportLineCount
        {
            get
            {
                return this._lastImportLineCount;
            }
        }

        public Int32 LastImportCharCount
        {
            get
            {
                return this._lastImportCharCount;
            }
        }

        /// <summary>
        /// Lines of the last AddBuffer that the engine answered with nonzero. It never exceeds
        /// LastImportLineCount, because both grow in the same loop pass.
        /// </summary>
        public Int32 LastImportErrorCount
        {
            get
            {
                return this._lastImportErrorCount;
            }
        }

        public unsafe UInt32 InfoCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_GetHinweisAnz(ptr, 0U, null);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe UInt32 AcceptedErrorCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                // The same category codes as ErrorCount, WarningCount and the info count.
                UInt32 result = Module1.lkf_context_getAcceptedSatzartErrorAnz(ptr, 12U);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe UInt32 AcceptedWarningCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_getAcceptedSatzartErrorAnz(ptr, 2U);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe UInt32 AcceptedInfoCount
        {
            get
            {
                void* contextPtr = this._contextPtr;
                LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
                UInt32 result = Module1.lkf_context_getAcceptedSatzartErrorAnz(ptr, 1U);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Returns the engine counter for ambIndex as it is, with no range check in this method.
        /// </summary>
        public unsafe Int32 GetAmbCounter(UInt32 ambIndex)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Int32 result = Module1.lkf_get_amb_counter(ptr, ambIndex);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The engine's unsigned value is cast to Int32, so values above 2147483647 come back
        /// negative; 4294967295 becomes -1.
        /// </summary>
        public unsafe Int32 GetContextValue(Int32 contextvalue)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            UInt32 value = Module1.lkf_get_contextvalue(ptr, contextvalue);
            GC.KeepAlive(this);
            return (Int32)value;
        }

        /// <summary>
        /// Always passes 0 as the middle argument, so only contextvalue selects the result.
        /// </summary>
        public unsafe Double GetContextScoringValue(UInt32 contextvalue)
        {
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Double result = Module1.lkf_get_context_scorvalue(ptr, 0U, contextvalue);
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// A LKFContextWithData whose period setup goes through the Abrechnungsjahr property and whose
    /// Modelljahr setter does nothing.
    /// </summary>
    public unsafe class LKFContextForStat : LKFContextWithData
    {
        public LKFContextForStat()
        {
        }

        /// <summary>
        /// Hides the base Modelljahr with an empty setter. An assignment through a
        /// LKFContextForStat reference is dropped, while one through a LKFContext reference still
        /// reaches the engine. Reading it through this type fails to compile, because no getter is
        /// declared.
        /// </summary>
        public Int32 Modelljahr
        {
            set
            {
            }
        }

        /// <summary>
        /// Unlike the base method, the year goes through the Abrechnungsjahr setter first. The
        /// engine therefore gets lkf_set_abrechnungsjahr and then lkf_set_contextparameters with
        /// the same year.
        /// </summary>
        public override unsafe void SetAbrechnungsPeriode(Int32 jahr, Int32 period_val, Int32 lfdnr, LKFContextPeriode type, Int32 flags)
        {
            this.Abrechnungsjahr = jahr;
            void* contextPtr = this._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            Int32 nativeFlags = flags & ~(Int32)LKFContextFlags.UTF8;
            Module1.lkf_set_contextparameters(ptr, jahr, period_val, lfdnr, (SByte)type, nativeFlags);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Immutable pair of values that GetAbtScoring returns for one Abteilung index. A returned
    /// object does not change when the stay is scored again.
    /// </summary>
    public class LKFAbtScoring
    {
        private Double _lp;

        private Double _kp;

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates instances. LP and KP
        /// come from the engine's two out values in that order.
        /// </summary>
        internal LKFAbtScoring(Double lp, Double kp)
        {
            this._kp = kp;
            this._lp = lp;
        }

        public Double LP
        {
            get
            {
                return this._lp;
            }
        }

        public Double KP
        {
            get
            {
                return this._kp;
            }
        }
    }

    public unsafe partial class LKFAufenthalt : IDisposable
    {
        /// <summary>
        /// Non-null when the native stay belongs to a context. It is set for stays from
        /// GetAufenthalt and by AttachToContext, and while it is set FreeAufenthalt leaves the
        /// native stay alone.
        /// </summary>
        internal LKFContextWithData _contextWithData;

        /// <summary>
        /// Context used by the parameterless PlausCheck and Scoring. Both constructors set it, and
        /// AttachToContext does not change it.
        /// </summary>
        internal LKFContext _plausContext;

        /// <summary>
        /// Native stay. It becomes null after FreeAufenthalt has released a stay this wrapper owns.
        /// </summary>
        internal unsafe void* _aufenthaltPtr;

        /// <summary>
        /// Allocates a new native stay against the given context. The wrapper owns it, and Dispose
        /// frees it only while AttachToContext has not been called.
        /// </summary>
        public unsafe LKFAufenthalt(LKFContext context)
        {
            void* contextPtr = context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            this._aufenthaltPtr = Module1.lkf_alloc_aufenthalt_context(ptr);
            this._contextWithData = null;
            this._plausContext = context;
        }

        /// <summary>
        /// Wraps a stay that already lives in the context; this wrapper never frees it.
        /// </summary>
        internal unsafe LKFAufenthalt(LKFContextWithData context, void* aufenthaltPtr)
        {
            this._aufenthaltPtr = aufenthaltPtr;
            this._contextWithData = context;
            this._plausContext = context;
        }

        /// <summary>
        /// Inserts the native stay into the given context and records that context, so later
        /// Dispose calls skip the free. The parameterless PlausCheck and Scoring still use the
        /// context given at construction.
        /// </summary>
        public unsafe void AttachToContext(LKFContextWithData context)
        {
            this._contextWithData = context;
            void* contextPtr = context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            void* aufenthaltPtr = this._aufenthaltPtr;
            Module1.lkf_insert_aufenthalt(ptr, (LKF_AUFENTHALT*)aufenthaltPtr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Frees only a stay the wrapper still owns and then clears the pointer, so a second call
        /// does nothing.
        /// </summary>
        private unsafe void FreeAufenthalt()
        {
            if (this._contextWithData == null)
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                if (aufenthaltPtr != null)
                {
                    LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                    Module1.lkf_free_aufenthalt(ptr);
                    this._aufenthaltPtr = null;
                }
            }
        }

        /// <summary>
        /// The engine's unsigned count cast to Int32.
        /// </summary>
        public Int32 OutputLineCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_getlineanz(ptr);
                GC.KeepAlive(this);
                return (Int32)result;
            }
        }

        /// <summary>
        /// Read live from the engine on every access, like every count of this class.
        /// </summary>
        public Int32 Differences
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                Int32 result = Module1.lkf_auf_getdiff(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        public UInt32 AbtCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_abtanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        public UInt32 HDiagCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_hdiaganz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// All diagnoses minus the main ones: 5 diagnoses with 2 main ones give 3. Both counts are
        /// read from the engine on each access.
        /// </summary>
        public UInt32 ZDiagCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 diagCount = Module1.lkf_auf_get_diaganz(ptr);
                GC.KeepAlive(this);
                UInt32 hdiagCount = Module1.lkf_auf_get_hdiaganz(ptr);
                GC.KeepAlive(this);
                return diagCount - hdiagCount;
            }
        }

        public UInt32 DiagCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_diaganz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        public UInt32 MELCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_melanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        public UInt32 IntensivCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_getintlineanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        public UInt32 AkWarnCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_akwarnanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Mark flag of the stay. Any nonzero engine value reads as true, and the setter sends 1 or
        /// 0.
        /// </summary>
        public unsafe Boolean Select
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                Boolean result = Module1.lkf_auf_is_marked(ptr) != 0;
                GC.KeepAlive(this);
                return result;
            }

            set
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                Module1.lkf_auf_mark(ptr, value ? 1 : 0);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Start of the stay's issue chain; follow NextError until it returns null. This property
        /// returns null when the engine gives no first entry.
        /// </summary>
        public unsafe LKFAufenthaltError FirstError
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                LKF_SATZART_ERROR* errorPtr = Module1.lkf_auf_getSatzartError(ptr);
                if (errorPtr == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                return new LKFAufenthaltError(this, errorPtr);
            }
        }

        /// <summary>
        /// Start of the MeldeDiag chain, walked with NextMeldeDiag. It returns null when the engine
        /// gives no first node.
        /// </summary>
        public unsafe LKFAufenthaltMeldeDiag FirstMeldeDiag
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                LKF_ERROR_LIST* meldeDiagPtr = Module1.lkf_auf_firstmeldediag(ptr);
                if (meldeDiagPtr == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                return new LKFAufenthaltMeldeDiag(this, meldeDiagPtr);
            }
        }

        public UInt32 SubgruppeCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_subgruppenanz(ptr);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Any nonzero engine value means true.
        /// </summary>
        public unsafe Boolean IsOptimizable
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                Boolean result = Module1.lkf_auf_is_optimizable(ptr) != 0;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Checks the index against the live count and returns null from the count upward: with 3
        /// entries, indexes 0 to 2 give views and 3 gives null. The view stores only the index,
        /// which later reads do not check again.
        /// </summary>
        public unsafe LKFAufenthaltAbteilung GetAbteilung(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_get_abtanz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltAbteilung(this, index);
            }
            return null;
        }

        /// <summary>
        /// Same bound check as GetAbteilung, against the total diagnosis count.
        /// </summary>
        public unsafe LKFAufenthaltDiagnose GetDiagnose(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_get_diaganz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltDiagnose(this, index);
            }
            return null;
        }

        /// <summary>
        /// Same bound check as GetAbteilung, against the MEL count.
        /// </summary>
        public unsafe LKFAufenthaltMEL GetMEL(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_get_melanz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltMEL(this, index);
            }
            return null;
        }

        /// <summary>
        /// Same bound check, against the subgroup count; the view reads its strings at
        /// construction.
        /// </summary>
        public unsafe LKFAufenthaltSubgruppe GetSubgruppe(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_get_subgruppenanz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltSubgruppe(this, index);
            }
            return null;
        }

        /// <summary>
        /// Same bound check, against the AkWarn count.
        /// </summary>
        public unsafe LKFAufenthaltAkWarn GetAkWarn(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_get_akwarnanz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltAkWarn(this, index);
            }
            return null;
        }

        /// <summary>
        /// Same bound check, against the intensive line count.
        /// </summary>
        public unsafe LKFAufenthaltIntLine GetIntLine(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            UInt32 count = Module1.lkf_auf_getintlineanz(ptr);
            GC.KeepAlive(this);
            if (index < count)
            {
                return new LKFAufenthaltIntLine(this, index);
            }
            return null;
        }

        /// <summary>
        /// Resets the native stay's data in place while the wrapper keeps the same pointer.
        /// Existing child views then read the reset data.
        /// </summary>
        public unsafe void ClearData()
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Module1.lkf_reset_aufenthalt(ptr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Feeds one line to this stay only, through a temporary ANSI copy freed after the call.
        /// The engine's return value is dropped.
        /// </summary>
        public unsafe void AddLine(String line)
        {
            IntPtr hglobal = Marshal.StringToHGlobalAnsi(line);
            sbyte* linePtr = (sbyte*)hglobal.ToPointer();
            void* aufenthaltPtr = this._aufenthaltPtr;
            Module1.lkf_add_line_auf((LKF_AUFENTHALT*)aufenthaltPtr, linePtr);
            Marshal.FreeHGlobal(hglobal);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// These string properties are shortcuts for GetFieldValue with the named field, and each
        /// read asks the engine again.
        /// </summary>
        public String AUFNR
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.AUFNR);
            }
        }

        public String PlausFlag
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.PlausFlag);
            }
        }

        public String KANR
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.KANR);
            }
        }

        public String GRUPPE
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.Gruppe);
            }
        }

        public String KNOTEN
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.Knoten);
            }
        }

        public String GesamtPunkte
        {
            get
            {
                return this.GetFieldValue(LKFAufenthaltScorField.SCGES);
            }
        }

        /// <summary>
        /// True only when score value 97 equals 2; any other value, including 0 or 1, gives false.
        /// </summary>
        public unsafe Boolean TK
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                Boolean result = Module1.lkf_auf_get_scorvalue(ptr, 97U) == 2;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// These numeric properties read fixed field numbers through GetLongFieldValue or
        /// GetDoubleFieldValue on every access.
        /// </summary>
        public Int32 GESBD
        {
            get
            {
                return this.GetLongFieldValue(14U);
            }
        }

        public Int32 Alter
        {
            get
            {
                return this.GetLongFieldValue(5U);
            }
        }

        public Int32 BDU
        {
            get
            {
                return this.GetLongFieldValue(23U);
            }
        }

        public Int32 BDO
        {
            get
            {
                return this.GetLongFieldValue(24U);
            }
        }

        public Double BDMW
        {
            get
            {
                return this.GetDoubleFieldValue(25U);
            }
        }

        /// <summary>
        /// Copies the engine's identifier text on each read.
        /// </summary>
        public unsafe String Ident
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_get_ident(ptr));
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe String Line
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_getline(ptr));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// The X05 line of the last scoring, else the one that was read in; empty when there is
        /// none.
        /// </summary>
        public unsafe String LineRESULT
        {
            get
            {
                void* aufenthaltPtr = this._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_getresultline(ptr));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// The field goes to the engine as its enum value, and the result is a new copy of the
        /// engine's text.
        /// </summary>
        public unsafe String GetFieldValue(LKFAufenthaltScorField field)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            String result = new String(Module1.lkf_auf_get_stringvalue(ptr, (UInt32)field));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Takes a raw field number rather than a LKFAufenthaltScorField and returns the engine's
        /// integer for it.
        /// </summary>
        public unsafe Int32 GetLongFieldValue(UInt32 field)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Int32 result = Module1.lkf_auf_get_scorvalue(ptr, field);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe Double GetDoubleFieldValue(UInt32 field)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Double result = Module1.lkf_auf_get_doublevalue(ptr, field);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The engine fills lp and kp through pointers to locals. The two values are then packed
        /// into a new LKFAbtScoring.
        /// </summary>
        public unsafe LKFAbtScoring GetAbtScoring(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Double lp;
            Double kp;
            Module1.lkf_auf_get_abtscoring(ptr, index, &lp, &kp);
            GC.KeepAlive(this);
            return new LKFAbtScoring(lp, kp);
        }

        public unsafe Int32 GetAbtBD(UInt32 index)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Int32 result = Module1.lkf_auf_get_abtbd(ptr, index);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Checks this stay against the given context, which may differ from the one it was built
        /// with, and returns the engine's result unchanged.
        /// </summary>
        public unsafe Int32 PlausCheck(LKFContext context)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            void* contextPtr = context._contextPtr;
            Int32 result = Module1.lkf_plaus((LKF_CONTEXT*)contextPtr, ptr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Uses the context given at construction, even after AttachToContext.
        /// </summary>
        public unsafe Int32 PlausCheck()
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            void* contextPtr = this._plausContext._contextPtr;
            Int32 result = Module1.lkf_plaus((LKF_CONTEXT*)contextPtr, ptr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Scores this stay against the given context and returns the engine's result unchanged.
        /// </summary>
        public unsafe Int32 Scoring(LKFContext context)
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            void* contextPtr = context._contextPtr;
            Int32 result = Module1.lkf_scoring((LKF_CONTEXT*)contextPtr, ptr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Uses the context given at construction, like the parameterless PlausCheck.
        /// </summary>
        public unsafe Int32 Scoring()
        {
            void* aufenthaltPtr = this._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            void* contextPtr = this._plausContext._contextPtr;
            Int32 result = Module1.lkf_scoring((LKF_CONTEXT*)contextPtr, ptr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both branches free in the same way, because FreeAufenthalt itself decides whether the
        /// native stay is owned.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.FreeAufenthalt();
            }
            else
            {
                this.FreeAufenthalt();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Base of the per-index views. It keeps the stay and an index and reads through the stay's
    /// current pointer on each access, so most views reflect later changes to the stay.
    /// </summary>
    public class LKFAufenthaltChild
    {
        protected LKFAufenthalt _aufenthalt;

        protected UInt32 _index;

        internal LKFAufenthaltChild(LKFAufenthalt aufenthalt, UInt32 index)
        {
            this._aufenthalt = aufenthalt;
            this._index = index;
        }

        public LKFAufenthalt Aufenthalt
        {
            get
            {
                return this._aufenthalt;
            }
        }

        public UInt32 Index
        {
            get
            {
                return this._index;
            }
        }
    }

    /// <summary>
    /// View of one Abteilung line. Its scoring and BD are read through the stay's methods by index.
    /// </summary>
    public unsafe class LKFAufenthaltAbteilung : LKFAufenthaltChild
    {
        internal LKFAufenthaltAbteilung(LKFAufenthalt aufenthalt, UInt32 index)
            : base(aufenthalt, index)
        {
        }

        public unsafe String Line
        {
            get
            {
                void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_get_abtline(ptr, this._index));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Returns a new LKFAbtScoring snapshot on every call.
        /// </summary>
        public LKFAbtScoring GetScoring()
        {
            LKFAbtScoring abtScoring = this._aufenthalt.GetAbtScoring(this._index);
            GC.KeepAlive(this);
            return abtScoring;
        }

        public Int32 GetBD()
        {
            Int32 abtBD = this._aufenthalt.GetAbtBD(this._index);
            GC.KeepAlive(this);
            return abtBD;
        }
    }

    /// <summary>
    /// View of one diagnosis line of the stay, read on each access.
    /// </summary>
    public unsafe class LKFAufenthaltDiagnose : LKFAufenthaltChild
    {
        internal LKFAufenthaltDiagnose(LKFAufenthalt aufenthalt, UInt32 index)
            : base(aufenthalt, index)
        {
        }

        public unsafe String Line
        {
            get
            {
                void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_get_diagline(ptr, this._index));
                GC.KeepAlive(this);
                return result;
            }
        }
    }

    public unsafe partial class LKFAufenthaltMEL : LKFAufenthaltChild
    {
        /// <summary>
        /// melIndex is stored as the base index, and Line and GetField use it.
        /// </summary>
        internal LKFAufenthaltMEL(LKFAufenthalt aufenthalt, UInt32 melIndex)
            : base(aufenthalt, melIndex)
        {
        }

        public unsafe String Line
        {
            get
            {
                void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_get_melline(ptr, this._index));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Reads one column of this MEL entry. The named properties below pass fixed column
        /// numbers.
        /// </summary>
        public unsafe String GetField(UInt32 field)
        {
            void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            String result = new String(Module1.lkf_auf_get_melvalue(ptr, this._index, field));
            GC.KeepAlive(this);
            return result;
        }

        public String MELLDFGruppe
        {
            get
            {
                return this.GetField(4U);
            }
        }

        public String MELLDFKnoten
        {
            get
            {
                return this.GetField(5U);
            }
        }

        public String MELLDFRelevant
        {
            get
            {
                return this.GetField(3U);
            }
        }

        public String MELLDFPunkte
        {
            get
            {
                return this.GetField(2U);
            }
        }

        public String MELZU
        {
            get
            {
                return this.GetField(0U);
            }
        }

        public String MELLDFPLK
        {
            get
            {
                return this.GetField(1U);
            }
        }

        public String MELPOS
        {
            get
            {
                return this.GetField(11U);
            }
        }
    }

    public unsafe partial class LKFAufenthaltSubgruppe : LKFAufenthaltChild
    {
        /// <summary>
        /// Read once when the view is built. A later scoring of the stay does not change it, while
        /// Punkte is read live.
        /// </summary>
        private String _gruppe;

        private String _knoten;

        /// <summary>
        /// Reads Gruppe and Knoten for this subgroup right away through the subgroup string
        /// accessor.
        /// </summary>
        internal unsafe LKFAufenthaltSubgruppe(LKFAufenthalt aufenthalt, UInt32 index)
            : base(aufenthalt, index)
        {
            void* aufenthaltPtr = aufenthalt._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            this._gruppe = new String(Module1.lkf_auf_get_subgruppe_stringvalue(ptr, index, (UInt32)LKFAufenthaltScorField.Gruppe));
            this._knoten = new String(Module1.lkf_auf_get_subgruppe_stringvalue(ptr, index, (UInt32)LKFAufenthaltScorField.Knoten));
            GC.KeepAlive(this);
        }

        public String GRUPPE
        {
            get
            {
                return this._gruppe;
            }
        }

        public String KNOTEN
        {
            get
            {
                return this._knoten;
            }
        }

        /// <summary>
        /// SCGES of this subgroup, asked of the engine on each read.
        /// </summary>
        public Int32 Punkte
        {
            get
            {
                return this.GetValue(LKFAufenthaltScorField.SCGES);
            }
        }

        /// <summary>
        /// Any LKFAufenthaltScorField goes to the engine's subgroup accessor as its number.
        /// </summary>
        public unsafe Int32 GetValue(LKFAufenthaltScorField field)
        {
            void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
            LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
            Int32 result = Module1.lkf_auf_get_subgruppe_scorvalue(ptr, this._index, (UInt32)field);
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// View of one X06 line of the stay.
    /// </summary>
    public unsafe class LKFAufenthaltAkWarn : LKFAufenthaltChild
    {
        public LKFAufenthaltAkWarn(LKFAufenthalt aufenthalt, UInt32 index)
            : base(aufenthalt, index)
        {
        }

        public unsafe String Line
        {
            get
            {
                void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                String result = new String(Module1.lkf_auf_get_akwarnline(ptr, this._index));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// How many issues this X06 line accepted in the last check.
        /// </summary>
        public unsafe UInt32 HitCount
        {
            get
            {
                void* aufenthaltPtr = this._aufenthalt._aufenthaltPtr;
                LKF_AUFENTHALT* ptr = (LKF_AUFENTHALT*)aufenthaltPtr;
                UInt32 result = Module1.lkf_auf_get_akwarnhits(ptr, this._index);
                GC.KeepAlive(this);
                return result;
            }
        }
    }

    /// <summary>
    /// Holds only the stay and index and reads nothing itself.
    /// </summary>
    public unsafe class LKFAufenthaltIntLine : LKFAufenthaltChild
    {
        public LKFAufenthaltIntLine(LKFAufenthalt aufenthalt, UInt32 index)
            : base(aufenthalt, index)
        {
        }
    }

    public unsafe partial class LKFAufenthaltError
    {
        /// <summary>
        /// Kept so that NextError can build the next entry for the same stay.
        /// </summary>
        protected LKFAufenthalt _aufenthalt;

        /// <summary>
        /// Points into the engine's issue chain; this view never frees it.
        /// </summary>
        protected unsafe void* _errorPointer;

        internal unsafe LKFAufenthaltError(LKFAufenthalt aufenthalt, void* errorPointer)
        {
            this._aufenthalt = aufenthalt;
            this._errorPointer = errorPointer;
        }

        /// <summary>
        /// Takes the ids of ContextErrorField; an id that the issue does not hold gives "".
        /// </summary>
        public unsafe String GetField(Int32 field)
        {
            void* errorPointer = this._errorPointer;
            LKF_SATZART_ERROR* ptr = (LKF_SATZART_ERROR*)errorPointer;
            String result = new String(Module1.lkf_auf_getSatzartErrorField(ptr, field));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Moves one step along the chain, and null ends it. Each call builds a new wrapper, so two
        /// calls give two distinct objects for the same entry.
        /// </summary>
        public unsafe LKFAufenthaltError NextError
        {
            get
            {
                void* errorPointer = this._errorPointer;
                LKF_SATZART_ERROR* ptr = (LKF_SATZART_ERROR*)errorPointer;
                LKF_SATZART_ERROR* nextPtr = Module1.lkf_auf_getNextSatzartError(ptr);
                if (nextPtr != null)
                {
                    GC.KeepAlive(this);
                    return new LKFAufenthaltError(this._aufenthalt, nextPtr);
                }
                return null;
            }
        }

        /// <summary>
        /// Each named property reads one fixed field id through GetField on every access.
        /// </summary>
        public String Code
        {
            get
            {
                return this.GetField(102);
            }
        }

        public String Text
        {
            get
            {
                return this.GetField(105);
            }
        }

        public String Value
        {
            get
            {
                return this.GetField(109);
            }
        }

        public String Massnahme
        {
            get
            {
                return this.GetField(104);
            }
        }

        public String Acceptable
        {
            get
            {
                return this.GetField(119);
            }
        }

        public String SATZART
        {
            get
            {
                return this.GetField(101);
            }
        }

        public String FieldId
        {
            get
            {
                return this.GetField(107);
            }
        }

        public String FieldName
        {
            get
            {
                return this.GetField(108);
            }
        }

        public String FeldLang
        {
            get
            {
                return this.GetField(109);
            }
        }

        public String FucoAufNr
        {
            get
            {
                return this.GetField(15);
            }
        }

        public String ABTFC
        {
            get
            {
                return this.GetField(72);
            }
        }

        public String ABTFCIndex
        {
            get
            {
                return this.GetField(74);
            }
        }

        public String CHILDIdent
        {
            get
            {
                return this.GetField(18);
            }
        }
    }

    public unsafe partial class LKFAufenthaltMeldeDiag
    {
        protected LKFAufenthalt _aufenthalt;

        /// <summary>
        /// Node in the engine's MeldeDiag chain, used only to find the next node.
        /// </summary>
        protected unsafe void* _meldeDiagPointer;

        /// <summary>
        /// Code and diag index are read once in the constructor, and TypeId and DiagIndex return
        /// these copies.
        /// </summary>
        protected SByte _code;

        protected Int32 _diagIndex;

        internal unsafe LKFAufenthaltMeldeDiag(LKFAufenthalt aufenthalt, LKF_ERROR_LIST* meldeDiagPointer)
        {
            this._aufenthalt = aufenthalt;
            this._meldeDiagPointer = meldeDiagPointer;
            this._code = Module1.lkf_auf_meldediag_code(meldeDiagPointer);
            this._diagIndex = Module1.lkf_auf_meldediag_diagindex(meldeDiagPointer);
        }

        /// <summary>
        /// Returns null at the end of the chain; otherwise a new wrapper for the next node of the
        /// same stay.
        /// </summary>
        public unsafe LKFAufenthaltMeldeDiag NextMeldeDiag
        {
            get
            {
                void* meldeDiagPointer = this._meldeDiagPointer;
                LKF_ERROR_LIST* ptr = (LKF_ERROR_LIST*)meldeDiagPointer;
                LKF_ERROR_LIST* nextPtr = Module1.lkf_auf_nextmeldediag(ptr);
                if (nextPtr != null)
                {
                    GC.KeepAlive(this);
                    return new LKFAufenthaltMeldeDiag(this._aufenthalt, nextPtr);
                }
                return null;
            }
        }

        public SByte TypeId
        {
            get
            {
                return this._code;
            }
        }

        public Int32 DiagIndex
        {
            get
            {
                return this._diagIndex;
            }
        }
    }

    /// <summary>
    /// Base of the wrapper's exceptions; errorText becomes the Message.
    /// </summary>
    public class LKFException : Exception
    {
        public LKFException(Int32 errorCode, String errorText)
            : base(errorText)
        {
        }
    }

    /// <summary>
    /// Raised for the engine's out-of-memory case. Every constructor passes -99999999 as the code.
    /// </summary>
    public unsafe class LKFMemoryException : LKFException
    {
        /// <summary>
        /// Takes its message from the context and falls back to "Out Of Memory" when the engine has
        /// no text.
        /// </summary>
        public LKFMemoryException(LKFContext errorText)
            : base(-99999999, LKFMemoryException.GetOutOfMemoryText(errorText))
        {
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The message is errorText, ": " and the key, the same form ThrowOutOfMemoryException
        /// builds.
        /// </summary>
        public LKFMemoryException(String errorText, String key)
            : base(-99999999, errorText + ": " + key)
        {
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Uses errorText unchanged; IntScoring uses this overload.
        /// </summary>
        public LKFMemoryException(String errorText)
            : base(-99999999, errorText)
        {
        }

        /// <summary>
        /// Returns the engine text, or the fixed fallback when the context reports null.
        /// </summary>
        private static String GetOutOfMemoryText(LKFContext context)
        {
            String outOfMemoryText = context.GetOutOfMemoryText();
            if (outOfMemoryText != null)
            {
                return outOfMemoryText;
            }
            return "Out Of Memory";
        }
    }
}

namespace prirotec.c
{
    /// <summary>
    /// Reads and sets engine-wide values without any context pointer.
    /// </summary>
    public static unsafe class LKFController
    {
        public static String Version
        {
            get
            {
                // A new managed copy of the engine's version text on every read.
                return new String(Module1.lkf_get_version());
            }
        }

        /// <summary>
        /// One setting for the whole process, held by the engine.
        /// </summary>
        public static String DataPath
        {
            get
            {
                return new String(Module1.lkf_get_datapath());
            }

            // The path is passed as a temporary ANSI copy freed right after the call.
            set
            {
                IntPtr hglobal = Marshal.StringToHGlobalAnsi(value);
                sbyte* ptr = (sbyte*)hglobal.ToPointer();
                Module1.lkf_set_datapath(ptr);
                Marshal.FreeHGlobal(hglobal);
            }
        }

        /// <summary>
        /// Lower end of the model years the engine reports; both ends are read live.
        /// </summary>
        public static UInt32 ModelljahrMinimum
        {
            get
            {
                return Module1.lkf_get_modelljahr_minimum();
            }
        }

        public static UInt32 ModelljahrMaximum
        {
            get
            {
                return Module1.lkf_get_modelljahr_maximum();
            }
        }
    }

    /// <summary>
    /// The master data of one model year. A context keeps the year that SetMetaData gave it, so
    /// the metadata may be disposed afterwards.
    /// </summary>
    public unsafe class LKFMetaData : IDisposable
    {
        /// <summary>
        /// Native metadata for the year; null after Dispose.
        /// </summary>
        internal unsafe void* _ptr;

        private Int32 _modelljahr;

        /// <summary>
        /// The year is cached before allocation, so Modelljahr returns it even after Dispose.
        /// </summary>
        public unsafe LKFMetaData(Int32 modelljahr)
        {
            this._modelljahr = modelljahr;
            this._ptr = Module1.lkf_alloc_metadata(modelljahr);
        }

        public Int32 Modelljahr
        {
            get
            {
                return this._modelljahr;
            }
        }

        /// <summary>
        /// Frees at most once, because later calls find a null pointer.
        /// </summary>
        public unsafe void Dispose()
        {
            void* ptr = this._ptr;
            if (ptr != null)
            {
                Module1.lkf_free_metadata((LKF_METADATA*)ptr);
                this._ptr = null;
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Reads the intensive-care entries of the context's last IntScoring.
    /// </summary>
    public unsafe class LKFIntContext
    {
        /// <summary>
        /// Reads go through the context's current pointer, so after that context is disposed they
        /// pass null to the engine.
        /// </summary>
        private LKFContextWithData _context;

        internal LKFIntContext(LKFContextWithData context)
        {
            this._context = context;
        }

        public unsafe UInt32 GetIntAufenthaltCount()
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            UInt32 result = Module1.lkf_int_getanz(ptr);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe String GetIntAufenthaltField(UInt32 index, UInt32 field)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_int_getfield(ptr, index, field));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Count of SAPS rows for one entry; GetIntAufenthaltSAPSField reads them by sapsIndex.
        /// </summary>
        public unsafe UInt32 GetIntAufenthaltSAPSCount(UInt32 index)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            UInt32 result = Module1.lkf_int_getsapsanz(ptr, index);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe String GetIntAufenthaltSAPSField(UInt32 index, UInt32 sapsIndex, UInt32 field)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_int_getsapsfield(ptr, index, sapsIndex, field));
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// Reads the statistics rows of the context's last Stat.
    /// </summary>
    public unsafe class LKFStatContext
    {
        private LKFContextWithData _context;

        internal LKFStatContext(LKFContextWithData context)
        {
            this._context = context;
        }

        /// <summary>
        /// type selects the statistic table; the same type goes to GetStatField and
        /// GetStatLineName.
        /// </summary>
        public unsafe UInt32 GetStatCount(UInt32 type)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            UInt32 result = Module1.lkf_stat_getanz(ptr, type);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe String GetStatField(UInt32 type, UInt32 index, Int32 field)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_stat_getfield(ptr, type, index, field));
            GC.KeepAlive(this);
            return result;
        }

        public unsafe String GetStatLineName(UInt32 type, UInt32 index)
        {
            void* contextPtr = this._context._contextPtr;
            LKF_CONTEXT* ptr = (LKF_CONTEXT*)contextPtr;
            String result = new String(Module1.lkf_stat_getlinename(ptr, type, index));
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// Holds only the context and offers no reads of its own.
    /// </summary>
    public class LKFNeoPaedContext
    {
        internal LKFContextWithData _context;

        internal LKFNeoPaedContext(LKFContextWithData context)
        {
            this._context = context;
        }
    }

    /// <summary>
    /// Hands the engine a callback that reports each allocation and free as a call of the
    /// managed delegate. The engine reports while the delegate is assigned.
    /// </summary>
    public unsafe class LKFMemoryDelegate
    {
        /// <summary>
        /// Managed handler that receives each report with converted strings.
        /// </summary>
        private LKFMemoryDelegateFunction _function;

        private LKFUnmanagedMemoryDelegateFunction _unmanagedFunction;

        /// <summary>
        /// Flags handed to the engine together with the callback in Assign.
        /// </summary>
        private Int32 _flags;

        public LKFMemoryDelegate(LKFMemoryDelegateFunction function, Int32 flags)
        {
            this._function = function;
            this._flags = flags;
            // Kept in a field, so the delegate that the engine holds is not collected.
            this._unmanagedFunction = new LKFUnmanagedMemoryDelegateFunction(this.Callback);
        }

        /// <summary>
        /// Turns the native source and name texts into managed strings and forwards them with the
        /// pointer value and sizes. The engine's context argument is not used.
        /// </summary>
        private unsafe void Callback(void* context, sbyte* source, sbyte* name, long ptr, int elem, int siz)
        {
            this._function(new String(source), new String(name), ptr, elem, siz);
        }

        /// <summary>
        /// Registers the kept callback with the stored flags through a call that takes no context.
        /// </summary>
        public unsafe void Assign()
        {
            Module1.lkf_set_memory_delegate(this._unmanagedFunction, this._flags);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Passes null and flags 0 to the engine, whichever delegate object was assigned last.
        /// </summary>
        public unsafe void Deassign()
        {
            Module1.lkf_set_memory_delegate(null, 0);
            GC.KeepAlive(this);
        }
    }
}
