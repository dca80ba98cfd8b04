/*
 * Wraps one warning record of a stay, with three fields at indices 5 to 7 of its LKFLine. The
 * public constructors register the record with the owning Aufenthalt and mark it unsynchronized,
 * while the internal one only stores the load position.
 */
namespace prirotec.LKF
{
	public class AkWarn : AufenthaltChildData
	{
		public enum AkWarnPos
		{
			Wert = 5,
			ErrorCode = 6,
			Kommentar = 7
		}
		/// <summary>
		/// Extra fields start after index 7, so GetAdditionalField(0) reads index 8.
		/// </summary>
		protected override int OfficialFieldCount { get { return 8; } }

		public AkWarn(Aufenthalt aufenthalt) : base(aufenthalt, "X06")
		{
			aufenthalt._AddAkWarn(this);
		}

		/// <summary>
		/// The line goes to LKFLine as given, with no check of its leading tag.
		/// </summary>
		public AkWarn(Aufenthalt aufenthalt, string line) : base(aufenthalt, line)
		{
			aufenthalt._AddAkWarn(this);
		}

		internal AkWarn(Aufenthalt aufenthalt, string line, uint pos) : base(aufenthalt, line)
		{
			_lastSyncIndex = (int)pos;
		}

		public string Wert
		{
			get { return _line[(int)AkWarnPos.Wert]; }
			set { _line[(int)AkWarnPos.Wert] = value; }
		}

		public string Kommentar
		{
			get { return _line[(int)AkWarnPos.Kommentar]; }
			set { _line[(int)AkWarnPos.Kommentar] = value; }
		}

		public string ErrorCode
		{
			get { return _line[(int)AkWarnPos.ErrorCode]; }
			set { _line[(int)AkWarnPos.ErrorCode] = value; }
		}
	}
}
