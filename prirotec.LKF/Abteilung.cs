/*
 * Wraps one department record of a stay. The enum maps each named field to its index in the
 * record's LKFLine, and every property reads or writes that slot directly. The public constructors
 * that take a stay append the record to it through _AddAbteilung, which marks the stay
 * unsynchronized. The internal constructor is used while loading and only stores the load
 * position. Scoring and ABTBD fetch values from the stay's LKFAufenthalt using the last sync
 * index, so they return data only while the stay is synchronized.
 */
namespace prirotec.LKF
{
	public class Abteilung : AufenthaltChildData
	{
		public enum AbteilungPos
		{
			ABTPOS = 5,
			ABTFC = 6,
			DATUM = 7,
			ZEIT = 8,
			PHYSANW = 9,
			ENTDAT = 10,
			ENTZEIT = 11,
			ENTART = 12,
			FACHFC = 13,
			PFLEGFC = 14,
			NEONAT = 15,
			ALTERGRP = 16,
			AUFNRFUCO = 17
		};

		public Abteilung(Aufenthalt aufenthalt) : base(aufenthalt, "X02")
		{
			aufenthalt._AddAbteilung(this);
		}

		/// <summary>
		/// Called by the loading Aufenthalt constructor, which adds the record to its list itself.
		/// The line goes to LKFLine as given, with no check of its leading tag.
		/// </summary>
		internal Abteilung(Aufenthalt aufenthalt, string line, uint pos) : base(aufenthalt, line)
		{
			_lastSyncIndex = (int)pos;
		}

		public Abteilung(Aufenthalt aufenthalt, string line) : base(aufenthalt, line, "X02")
		{
			aufenthalt._AddAbteilung(this);
		}

		/// <summary>
		/// Builds a record with no owning stay that holds only these two fields.
		/// AddAbteilung(Abteilung) can copy it into a stay and fills ABTPOS there when it is empty.
		/// </summary>
		public Abteilung(string abtfc, string datum) : base(null, "X02")
		{
			ABTFC = abtfc;
			DATUM = datum;
		}

		public string ABTPOS
		{
			get	{ return _line[(int)AbteilungPos.ABTPOS]; }
			set	{ _line[(int)AbteilungPos.ABTPOS] = value; }
		}
		/// <summary>
		/// Same slot as ABTPOS, so writing either one changes both.
		/// </summary>
		public string POSNR
		{
			get { return _line[(int)AbteilungPos.ABTPOS]; }
			set { _line[(int)AbteilungPos.ABTPOS] = value; }
		}
		public string ABTFC
		{
			get { return _line[(int)AbteilungPos.ABTFC]; }
			set { _line[(int)AbteilungPos.ABTFC] = value; }
		}

		public string DATUM
		{
			get { return _line[(int)AbteilungPos.DATUM]; }
			set { _line[(int)AbteilungPos.DATUM] = value; }
		}

		public string ZEIT
		{
			get { return _line[(int)AbteilungPos.ZEIT]; }
			set { _line[(int)AbteilungPos.ZEIT] = value; }
		}

		public string PHYSANW
		{
			get { return _line[(int)AbteilungPos.PHYSANW]; }
			set { _line[(int)AbteilungPos.PHYSANW] = value; }
		}

		public string ENTDAT
		{
			get { return _line[(int)AbteilungPos.ENTDAT]; }
			set { _line[(int)AbteilungPos.ENTDAT] = value; }
		}

		public string ENTZEIT
		{
			get { return _line[(int)AbteilungPos.ENTZEIT]; }
			set { _line[(int)AbteilungPos.ENTZEIT] = value; }
		}

		public string ENTART
		{
			get { return _line[(int)AbteilungPos.ENTART]; }
			set { _line[(int)AbteilungPos.ENTART] = value; }
		}

		public string FACHFC
		{
			get { return _line[(int)AbteilungPos.FACHFC]; }
			set { _line[(int)AbteilungPos.FACHFC] = value; }
		}

		public string PFLEGFC
		{
			get { return _line[(int)AbteilungPos.PFLEGFC]; }
			set { _line[(int)AbteilungPos.PFLEGFC] = value; }
		}

		public string NEONAT
		{
			get { return _line[(int)AbteilungPos.NEONAT]; }
			set { _line[(int)AbteilungPos.NEONAT] = value; }
		}

		public string ALTERGRP
		{
			get { return _line[(int)AbteilungPos.ALTERGRP]; }
			set { _line[(int)AbteilungPos.ALTERGRP] = value; }
		}

		public string AUFNRFUCO
		{
			get { return _line[(int)AbteilungPos.AUFNRFUCO]; }
			set { _line[(int)AbteilungPos.AUFNRFUCO] = value; }
		}

		/// <summary>
		/// The index is this record's position in the stay's department list as set by the last
		/// Synchronize. Result is null, and ABTBD is -1, while the stay is unsynchronized, for
		/// example after any add or delete.
		/// </summary>
		public c.LKFAbtScoring Scoring
		{
			get
			{
				if (Aufenthalt.Synchronized) {
					return Aufenthalt.C.GetAbtScoring((uint)_lastSyncIndex);
				}
				return null;
			}
		}

		public long ABTBD
		{
			get
			{
				if (Aufenthalt.Synchronized) {
					return Aufenthalt.C.GetAbtBD((uint)_lastSyncIndex);
				}
				return -1;
			}
		}
	}
}
