/*
 * Models one stay as an X01 line with its fields, an optional X05 result line and four child
 * lists, kept in step with an underlying LKFAufenthalt. Edits go to the local lines and lists, and
 * every add or delete clears Synchronized. Synchronize then rebuilds the underlying object from
 * scratch and reassigns each child's sync index. PlausCheck and Scoring synchronize first and then
 * run on the underlying object; scoring also re-reads the X05 line from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace prirotec.LKF
{
	public class Aufenthalt
	{
		/// <summary>
		/// Null for every constructor except the loading one, until PlausCheck(Context) creates it.
		/// Synchronize does nothing without it.
		/// </summary>
		private c.LKFAufenthalt _aufenthalt;
		private bool _synchronized;
		/// <summary>
		/// Set by the KANR, AUFNR, BMID, AufDat and AufZeit setters. It tells Synchronize to pass
		/// X01 key parts to the child lines.
		/// </summary>
		private bool _keyFieldChanged;
		private LKFLine _x01;
		private LKFLine _x05;
		private List<Diagnose> _diagnosen;
		private List<Leistung> _leistungen;
		private List<Abteilung> _abteilungen;
		private List<AkWarn> _akwarn;
		private String _ident;

		public enum AufenthaltPos
		{
			KANR = 1,
			AUFNR = 2,
			BMID = 3,
			AufDat = 4,
			AufZeit = 5,
			Behandlungsart = 6,
			GebDat = 7,
			Altersgruppe = 8,
			Geschlecht = 9,
			STAATB = 10,
			STAATW = 11,
			PLZW = 12,
			GEMCO = 13,
			AUFART1 = 14,
			AUFART2 = 15,
			TRANSPORTART = 16,
			KANR_VON = 17,
			KANR_AN = 18,
			ENTART = 19,
			ENTDAT = 20,
			ENTZEIT = 21,
			LEIST_KOST = 22,
			RELEVANZ = 23,
			FLAG = 24,
			UEB_KOST = 25,
			QUARTAL = 26
		};

		public Aufenthalt(c.LKFAufenthalt aufenthalt)
		{
			_aufenthalt = aufenthalt;
			_ident = aufenthalt.Ident;
			_x01 = new LKFLine(aufenthalt.Line, this);
			var x05 = aufenthalt.LineRESULT;
			if (!string.IsNullOrEmpty(x05)) {
				_x05 = new LKFLine(x05, this);
			}
			_diagnosen = new List<Diagnose>();
			_leistungen = new List<Leistung>();
			_abteilungen = new List<Abteilung>();
			_akwarn = new List<AkWarn>();
			// Each list is filled in source order. For Abteilung and AkWarn the loop index becomes
			// _lastSyncIndex, and their internal constructors don't call the _Add methods, so each
			// record enters its list only through this Add.
			uint end = aufenthalt.AbtCount;
			for (uint i = 0; i < end; i++) _abteilungen.Add(new Abteilung(this, aufenthalt.GetAbteilung(i).Line, i));
			end = aufenthalt.MELCount;
			for (uint i = 0; i < end; i++) _leistungen.Add(new Leistung(this, aufenthalt.GetMEL(i).Line, i));
			end = aufenthalt.DiagCount;
			for (uint i = 0; i < end; i++) _diagnosen.Add(new Diagnose(this, aufenthalt.GetDiagnose(i).Line, i));
			end = aufenthalt.AkWarnCount;
			for (uint i = 0; i < end; i++) _akwarn.Add(new AkWarn(this, aufenthalt.GetAkWarn(i).Line, i));
			// Set last so that a loaded stay starts out matching its source.
			_synchronized = true;
		}

		public Aufenthalt()
		{
			_x01 = new LKFLine("X01", this);
			_diagnosen = new List<Diagnose>();
			_leistungen = new List<Leistung>();
			_abteilungen = new List<Abteilung>();
			_akwarn = new List<AkWarn>();
		}

		/// <summary>
		/// Only the loading constructor sets the ident; it is null for objects built any other way.
		/// </summary>
		public String Id { get { return _ident; } }

		/// <summary>
		/// Input not starting with X01| is ignored, and an X01 line holding only the tag is used
		/// instead.
		/// </summary>
		public Aufenthalt(String line)
		{
			if (line.StartsWith("X01|"))
            {
				_x01 = new LKFLine(line, this);
			}
            else
            {
				_x01 = new LKFLine("X01", this);
			}
			_diagnosen = new List<Diagnose>();
			_leistungen = new List<Leistung>();
			_abteilungen = new List<Abteilung>();
			_akwarn = new List<AkWarn>();
		}
		
		/// <summary>
		/// Fills fixed default values. An empty entdat gives ENTART V and leaves ENTDAT and ENTZEIT
		/// empty; otherwise ENTART is E, with the given date and time 1200.
		/// </summary>
		public Aufenthalt(String aufDat, String gebDat, String geschlecht, String entdat)
		{
			_x01 = new LKFLine("X01", this);
			_diagnosen = new List<Diagnose>();
			_leistungen = new List<Leistung>();
			_abteilungen = new List<Abteilung>();
			_akwarn = new List<AkWarn>();

			KANR = "K901";
			AUFNR = "1234";

			AufDat = aufDat;
			AufZeit = "1200";
			Behandlungsart = "S";
			GebDat = gebDat;
			Geschlecht = geschlecht;
			STAATB = "AT";
			STAATW = "AT";
			PLZW = "1020";
			GEMCO = "90101";
			AUFART1 = "A";
			AUFART2 = "P";
			if (string.IsNullOrEmpty(entdat)) {
				ENTART = "V";
			} else {
				ENTART = "E";
				ENTDAT = entdat;
				ENTZEIT = "1200";
			}
			LEIST_KOST = "11";
			RELEVANZ = "J";
		}

		public Aufenthalt(String aufDat, String gebDat, String geschlecht)
		{
			_x01 = new LKFLine("X01", this);
			_diagnosen = new List<Diagnose>();
			_leistungen = new List<Leistung>();
			_abteilungen = new List<Abteilung>();
			_akwarn = new List<AkWarn>();

			AufDat = aufDat;
			AufZeit = "1200";
			Behandlungsart = "I";
			GebDat = gebDat;
			Geschlecht = geschlecht;
			STAATB = "AT";
			STAATW = "AT";
			PLZW = "1020";
			GEMCO = "90101";
			AUFART1 = "1";
			AUFART2 = "P";
			LEIST_KOST = "11";
			RELEVANZ = "J";
			ENTART = "1";
		}

		/// <summary>
		/// Cleared by every add and delete. The field setters only write the lines and leave it as
		/// it is.
		/// </summary>
		public bool Synchronized { get { return _synchronized; } internal set { _synchronized = value; } }

		public c.LKFAufenthalt C
		{
			get	{ return _aufenthalt; }
		}
		
		public IEnumerable<Leistung> Leistungen
		{
			get { return _leistungen; }
		}

		public IEnumerable<AkWarn> AkWarn
		{
			get { return _akwarn; }
		}
		

		public int LeistungCount
		{
			get { return _leistungen.Count; }
		}

		public int AbteilungCount
		{
			get { return _abteilungen.Count; }
		}
		public int DiagnoseCount
		{
			get { return _diagnosen.Count; }
		}

		public int AkWarnCount
		{
			get { return _akwarn.Count; }
		}

		public IEnumerable<Abteilung> Abteilungen
		{
			get { return _abteilungen; }
		}
		
		public IEnumerable<AufenthaltError> Issues
		{
			get
			{
				// Walks a linked list from FirstError via NextError. Being an iterator, it
				// re-reads on each enumeration, so it shows the errors from the latest check.
				for (var error = _aufenthalt.FirstError; error != null; error = error.NextError) {
					yield return new AufenthaltError(this, error);
				}
			}
		}
		
		public IEnumerable<AufenthaltError> Errors
		{
			get	{ return Issues.Where(e => e.ErrorType == ErrorType.Error); }
		}
		
		public IEnumerable<AufenthaltError> Warnings
		{
			get { return Issues.Where(e => e.ErrorType == ErrorType.Warning); }
		}
		
		public IEnumerable<AufenthaltError> Infos
		{
			get { return Issues.Where(e => e.ErrorType == ErrorType.Info); }
		}

		/// <summary>
		/// Lines synchronizes this stay first, so pending edits reach the copy. The copy joins the
		/// context only when context.C is an LKFContextWithData, and the returned wrapper starts
		/// out synchronized.
		/// </summary>
		public Aufenthalt CopyTo(ContextWithData context)
		{
			var contextData = context.C as c.LKFContextWithData;
			c.LKFAufenthalt newAufenthalt = new c.LKFAufenthalt(context.C);
			foreach (string line in Lines) {
				newAufenthalt.AddLine(line);
			}
			if (contextData != null) {
				newAufenthalt.AttachToContext(contextData);
			}
			return new Aufenthalt(newAufenthalt);
		}

		public IEnumerable<Diagnose> Diagnosen
		{
			get { return _diagnosen; }
		}
		
		/// <summary>
		/// Returns the same list as AkWarn.
		/// </summary>
		public IEnumerable<AkWarn> Akwarn
		{
			get { return _akwarn; }
		}
		public Leistung GetLeistung(uint index)
		{
			// An out-of-range index gives null instead of throwing; uint rules out negative
			// values.
			if (index < _leistungen.Count) {
				return _leistungen[(int)index];
			}
			return null;
		}

		public Abteilung GetAbteilung(uint index)
		{
			if (index < _abteilungen.Count) {
				return _abteilungen[(int)index];
			}
			return null;
		}

		public Diagnose GetDiagnose(uint index)
		{
			if (index < _diagnosen.Count) {
				return _diagnosen[(int)index];
			}
			return null;
		}
		
		/// <summary>
		/// Later items move down one place, but their sync indexes keep the old values until
		/// Synchronize runs. Until then Synchronized is false, so Abteilung.Scoring returns null.
		/// </summary>
		public bool DeleteDiagnose(uint index)
		{
			if (index < _diagnosen.Count) {
				_diagnosen.RemoveAt((int)index);
				Synchronized = false;
				return true;
			}
			return false;
		}
		
		public bool DeleteAbteilung(uint index)
		{
			if (index < _abteilungen.Count) {
				_abteilungen.RemoveAt((int)index);
				Synchronized = false;
				return true;
			}
			return false;
		}

		public bool DeleteLeistung(uint index)
		{
			if (index < _leistungen.Count) {
				_leistungen.RemoveAt((int)index);
				Synchronized = false;
				return true;
			}
			return false;
		}

		public bool DeleteAkWarn(uint index)
		{
			if (index < _akwarn.Count) {
				_akwarn.RemoveAt((int)index);
				Synchronized = false;
				return true;
			}
			return false;
		}
		public Leistung AddLeistung(String line)
		{
			Synchronized = false;
			return new Leistung(this, line);
		}
		public Diagnose AddDiagnose(String line)
		{
			Synchronized = false;
			return new Diagnose(this, line);
		}
		/// <summary>
		/// Abteilung's public constructor appends the record through _AddAbteilung, so the returned
		/// object is already in the list.
		/// </summary>
		public Abteilung AddAbteilung(String line)
		{
			Synchronized = false;
			return new Abteilung(this, line);
		}
		public AkWarn AddAkWarn(String line)
		{
			Synchronized = false;
			return new AkWarn(this, line);
		}
		public Leistung AddLeistung()
		{
			Synchronized = false;
			return new Leistung(this);
		}
		public Diagnose AddDiagnose()
		{
			Synchronized = false;
			return new Diagnose(this);
		}
		public Abteilung AddAbteilung()
		{
			Synchronized = false;
			return new Abteilung(this);
		}
		public AkWarn AddAkWarn()
		{
			Synchronized = false;
			return new AkWarn(this);
		}
		internal void _AddLeistung(Leistung leistung)
		{
			_leistungen.Add(leistung);
			Synchronized = false;
		}
		internal void _AddDiagnose(Diagnose diagnose)
		{
			_diagnosen.Add(diagnose);
			Synchronized = false;
		}
		internal void _AddAkWarn(AkWarn akwarn)
		{
			_akwarn.Add(akwarn);
			Synchronized = false;
		}
		internal void _AddAbteilung(Abteilung abteilung)
		{
			_abteilungen.Add(abteilung);
			Synchronized = false;
		}
		public Leistung AddLeistung(Leistung leistung)
		{
			string melcode = null;
			// K900 is set only when both FCLEIST and KALEIST are empty on the source.
			if (string.IsNullOrEmpty(leistung.FCLEIST) && string.IsNullOrEmpty(leistung.KALEIST)) {
				melcode = "K900";
			}
			// Built from the source line with this stay's key parts; the argument itself is not
			// put into the list here.
			Leistung newLei = new Leistung(this, leistung.Line.GetLine(_x01.GetKeyParts(5), false));
			if (melcode != null) {
				newLei.KALEIST = melcode;
			}
			Synchronized = false;
			return newLei;
		}
		public AkWarn AddAkWarn(AkWarn akwarn)
		{
			AkWarn newAk = new AkWarn(this, akwarn.Line.GetLine(_x01.GetKeyParts(5), false));
			Synchronized = false;
			return newAk;
		}
		public Diagnose AddDiagnose(Diagnose diagnose)
		{
			Diagnose newDi = new Diagnose(this, diagnose.Line.GetLine(_x01.GetKeyParts(5), false));
			Synchronized = false;
			return newDi;
		}
		public Abteilung AddAbteilung(Abteilung abteilung)
		{
			string abtpos = null, datum = null;
			if (string.IsNullOrEmpty(abteilung.ABTPOS)) {
				// Numbered from the count before the new record is appended. For example, with two
				// departments present the copy gets 003.
				abtpos = String.Format("{0:000}", _abteilungen.Count + 1);
			}
			if (string.IsNullOrEmpty(abteilung.DATUM)) {
				// Falls back to this stay's AufDat.
				datum = AufDat;
			}
			// The defaults are decided from the source but written to the copy, after its
			// constructor has already appended it.
			Abteilung newAbt = new Abteilung(this, abteilung.Line.GetLine(_x01.GetKeyParts(5), false));
			if (abtpos != null) {
				newAbt.ABTPOS = abtpos;
			}
			if (datum != null) {
				newAbt.DATUM = datum;
			}
			Synchronized = false;
			return newAbt;
		}
		
		/// <summary>
		/// Returns false only when there is no underlying object. Otherwise it rewrites the object
		/// if needed and returns true.
		/// </summary>
		public bool Synchronize()
		{
			if (_aufenthalt == null) {
				return false;
			}
			if (!_synchronized) {
				string [] keyParts = null;
				// Cleared and rebuilt in the order X01, _abteilungen, _leistungen, _diagnosen,
				// _akwarn; the X05 line is not written back.
				_aufenthalt.ClearData();
				_aufenthalt.AddLine(_x01.GetLine(null, true));
				// GetLine receives null unless a key field changed since the last sync.
				if (_keyFieldChanged) {
					keyParts = _x01.GetKeyParts(5);
				}
				int pos = 0;
				foreach (Abteilung a in _abteilungen) {
					// Each list counts from 0 on its own. Abteilung.Scoring and ABTBD pass these
					// indexes to the underlying object.
					a._lastSyncIndex = pos++;
					_aufenthalt.AddLine(a.Line.GetLine(keyParts, true));
				}
				pos = 0;
				foreach (Leistung l in _leistungen) {
					l._lastSyncIndex = pos++;
					_aufenthalt.AddLine(l.Line.GetLine(keyParts, true));
				}
				pos = 0;
				foreach (Diagnose d in _diagnosen) {
					d._lastSyncIndex = pos++;
					_aufenthalt.AddLine(d.Line.GetLine(keyParts, true));
				}
				pos = 0;
				foreach (AkWarn k in _akwarn) {
					k._lastSyncIndex = pos++;
					_aufenthalt.AddLine(k.Line.GetLine(keyParts, true));
				}
				_synchronized = true;
				// Reset only here, so a key change made while unsynchronized is applied at the
				// next run.
				_keyFieldChanged = false;
			}
			return _synchronized;
		}
		public void PlausCheck(Context context)
		{
			// Only this overload creates a missing underlying object, built from context.C.
			if (!_synchronized) {
				if (_aufenthalt == null) {
					_aufenthalt = new c.LKFAufenthalt(context.C);
				}
				Synchronize();
			}
			C.PlausCheck(context.C);
		}
		/// <summary>
		/// Re-reads X05 after scoring.
		/// </summary>
		public void Scoring(Context context)
		{
			if (!_synchronized) {
				Synchronize();
			}
			C.Scoring(context.C);
			var x05 = C.LineRESULT;
			_x05 = string.IsNullOrEmpty(x05) ? null : new LKFLine(x05, this);
		}
		public void Execute(Context context)
		{
			PlausCheck(context);
			// String comparison: a flag of 3 leads to scoring, while 4 or 5 does not. The X05 line
			// is refreshed either way.
			if (C.PlausFlag.CompareTo("4") < 0) {
				Scoring(context);
			} else {
				var x05 = C.LineRESULT;
				_x05 = string.IsNullOrEmpty(x05) ? null : new LKFLine(x05, this);
			}
		}


		/// <summary>
		/// Unlike PlausCheck(Context), this overload never creates the underlying object.
		/// </summary>
		public void PlausCheck()
		{
			if (!_synchronized) {
				Synchronize();
			}
			C.PlausCheck();
		}
		public void Scoring()
		{
			if (!_synchronized) {
				Synchronize();
			}
			C.Scoring();
			var x05 = C.LineRESULT;
			_x05 = string.IsNullOrEmpty(x05) ? null : new LKFLine(x05, this);
		}
		public void Execute()
		{
			PlausCheck();
			if (C.PlausFlag.CompareTo("4") < 0) {
				Scoring();
			} else {
				var x05 = C.LineRESULT;
				_x05 = string.IsNullOrEmpty(x05) ? null : new LKFLine(x05, this);
			}
		}

		/// <summary>
		/// The five fields at positions 1 to 5 set _keyFieldChanged, matching the count passed to
		/// GetKeyParts(5). The other setters only write _x01.
		/// </summary>
		public string KANR { get { return _x01[(int)AufenthaltPos.KANR]; } set { _x01[(int)AufenthaltPos.KANR] = value; _keyFieldChanged = true; } }
		public string AUFNR { get { return _x01[(int)AufenthaltPos.AUFNR]; } set { _x01[(int)AufenthaltPos.AUFNR] = value; _keyFieldChanged = true; } }
		public string BMID { get { return _x01[(int)AufenthaltPos.BMID]; } set { _x01[(int)AufenthaltPos.BMID] = value; _keyFieldChanged = true; } }
		public string AufDat { get { return _x01[(int)AufenthaltPos.AufDat]; } set { _x01[(int)AufenthaltPos.AufDat] = value; _keyFieldChanged = true; } }
		public string AufZeit { get { return _x01[(int)AufenthaltPos.AufZeit]; } set { _x01[(int)AufenthaltPos.AufZeit] = value; _keyFieldChanged = true; } }
		public string Behandlungsart { get { return _x01[(int)AufenthaltPos.Behandlungsart]; } set { _x01[(int)AufenthaltPos.Behandlungsart] = value; } }
		public string GebDat { get { return _x01[(int)AufenthaltPos.GebDat]; } set { _x01[(int)AufenthaltPos.GebDat] = value; } }
		public string Altersgruppe { get { return _x01[(int)AufenthaltPos.Altersgruppe]; } set { _x01[(int)AufenthaltPos.Altersgruppe] = value; } }
		public string Geschlecht { get { return _x01[(int)AufenthaltPos.Geschlecht]; } set { _x01[(int)AufenthaltPos.Geschlecht] = value; } }
		public string STAATB { get { return _x01[(int)AufenthaltPos.STAATB]; } set { _x01[(int)AufenthaltPos.STAATB] = value; } }
		public string STAATW { get { return _x01[(int)AufenthaltPos.STAATW]; } set { _x01[(int)AufenthaltPos.STAATW] = value; } }
		public string PLZW { get { return _x01[(int)AufenthaltPos.PLZW]; } set { _x01[(int)AufenthaltPos.PLZW] = value; } }
		public string GEMCO { get { return _x01[(int)AufenthaltPos.GEMCO]; } set { _x01[(int)AufenthaltPos.GEMCO] = value; } }
		public string AUFART1 { get { return _x01[(int)AufenthaltPos.AUFART1]; } set { _x01[(int)AufenthaltPos.AUFART1] = value; } }
		public string AUFART2 { get { return _x01[(int)AufenthaltPos.AUFART2]; } set { _x01[(int)AufenthaltPos.AUFART2] = value; } }
		public string TRANSPORTART { get { return _x01[(int)AufenthaltPos.TRANSPORTART]; } set { _x01[(int)AufenthaltPos.TRANSPORTART] = value; } }
		public string KANR_VON { get { return _x01[(int)AufenthaltPos.KANR_VON]; } set { _x01[(int)AufenthaltPos.KANR_VON] = value; } }
		public string KANR_AN { get { return _x01[(int)AufenthaltPos.KANR_AN]; } set { _x01[(int)AufenthaltPos.KANR_AN] = value; } }
		public string ENTART { get { return _x01[(int)AufenthaltPos.ENTART]; } set { _x01[(int)AufenthaltPos.ENTART] = value; } }
		public string ENTDAT { get { return _x01[(int)AufenthaltPos.ENTDAT]; } set { _x01[(int)AufenthaltPos.ENTDAT] = value; } }
		public string ENTZEIT { get { return _x01[(int)AufenthaltPos.ENTZEIT]; } set { _x01[(int)AufenthaltPos.ENTZEIT] = value; } }
		public string LEIST_KOST { get { return _x01[(int)AufenthaltPos.LEIST_KOST]; } set { _x01[(int)AufenthaltPos.LEIST_KOST] = value; } }
		public string RELEVANZ { get { return _x01[(int)AufenthaltPos.RELEVANZ]; } set { _x01[(int)AufenthaltPos.RELEVANZ] = value; } }
		public string FLAG { get { return _x01[(int)AufenthaltPos.FLAG]; } set { _x01[(int)AufenthaltPos.FLAG] = value; } }
		public string UEB_KOST { get { return _x01[(int)AufenthaltPos.UEB_KOST]; } set { _x01[(int)AufenthaltPos.UEB_KOST] = value; } }
		public string QUARTAL { get { return _x01[(int)AufenthaltPos.QUARTAL]; } set { _x01[(int)AufenthaltPos.QUARTAL] = value; } }

		/// <summary>
		/// Being an iterator, the Synchronize check runs when enumeration starts, not when the
		/// property is read. The order differs from Synchronize: diagnoses come before Leistungen,
		/// then X05 if present, then warnings.
		/// </summary>
		public IEnumerable<LKFLine> LKFLines
		{
			get
			{
				if (!_synchronized) {
					Synchronize();
				}
				yield return _x01;
				foreach (Abteilung a in _abteilungen) yield return a.Line;
				foreach (Diagnose d in _diagnosen) yield return d.Line;
				foreach (Leistung l in _leistungen) yield return l.Line;
				if (_x05 != null) {
					yield return _x05;
				}
				foreach (AkWarn w in _akwarn) yield return w.Line;
			}
		}

		/// <summary>
		/// Same order as LKFLines but yields the raw strings. CopyTo feeds this sequence into a new
		/// underlying object.
		/// </summary>
		public IEnumerable<string> Lines
		{
			get
			{
				if (!_synchronized) {
					Synchronize();
				}
				yield return _x01.Line;
				foreach (Abteilung a in _abteilungen) yield return a.Line.Line;
				foreach (Diagnose d in _diagnosen) yield return d.Line.Line;
				foreach (Leistung l in _leistungen) yield return l.Line.Line;
				if (_x05 != null) {
					yield return _x05.Line;
				}
				foreach (AkWarn w in _akwarn) yield return w.Line.Line;
			}
		}

		public LKFLine Line { get { return _x01; } }
		public LKFLine ResultLine { get { return _x05; } }
		/// <summary>
		/// Always null.
		/// </summary>
		public LKFLine CommentLine { get { return null; } }
		/// <summary>
		/// Built on each read over the current X05 line, so it follows a new scoring.
		/// </summary>
		public AufenthaltResult Result
		{
			get
			{
				if (_x05 != null) {
					return new AufenthaltResult(this, _x05);
				}
				return null;
			}
		}
	}
}
