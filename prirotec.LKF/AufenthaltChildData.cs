/*
 * Base for records that belong to a stay. Each one holds a single LKFLine and the record's
 * position from the last load or Synchronize.
 */
using System;

namespace prirotec.LKF
{
	public abstract class AufenthaltChildData
	{
		internal LKFLine _line;
		/// <summary>
		/// Stays -1 until a loading constructor or Synchronize sets it.
		/// </summary>
		internal int _lastSyncIndex = -1;

		protected AufenthaltChildData(Aufenthalt aufenthalt, string line, string satzart)
		{
			// A line with a different leading tag is discarded and replaced by a line holding only
			// satzart.
			if (line.StartsWith(satzart + "|")) {
				_line = new LKFLine(line, aufenthalt);
			} else {
				_line = new LKFLine(satzart, aufenthalt);
			}
		}

		protected AufenthaltChildData(Aufenthalt aufenthalt, string satzart)
		{
			this._line = new LKFLine(satzart, aufenthalt);
		}

		public Aufenthalt Aufenthalt { get { return _line.Aufenthalt; } }
		public int LastSyncIndex { get { return _lastSyncIndex; } }
		internal LKFLine Line { get { return _line; } }

		public string this[int index] { get { return _line[index]; } }

		public string GetAdditionalField(int index)
		{
			// For example, with OfficialFieldCount 8 (AkWarn), index 0 reads field 8. Subclasses
			// that don't override it use an offset of 0.
			return _line[index + OfficialFieldCount];
		}

		protected virtual int OfficialFieldCount { get; }
	}
}
