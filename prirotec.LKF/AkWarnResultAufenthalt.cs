/*
 * Snapshot of one stay's warning records, each wrapped in an AkWarnResultLine that points back to
 * this object.
 */
using System;
using System.Collections.Generic;

namespace prirotec.LKF
{
	public class AkWarnResultAufenthalt
	{
		private List<AkWarnResultLine> _akwarnlines;
		public readonly c.LKFAufenthalt C;
		/// <summary>
		/// Position of the stay in the context it was read from, not in the filtered result list.
		/// </summary>
		public readonly uint Index;

		public AkWarnResultAufenthalt(c.LKFAufenthalt aufenthalt, uint index)
		{
			C = aufenthalt;
			Index = index;
			_akwarnlines = new List<AkWarnResultLine>();
			uint end = aufenthalt.AkWarnCount;
			for (uint i = 0; i < end; i++) { 
				_akwarnlines.Add(new AkWarnResultLine(this, aufenthalt.GetAkWarn(i)));
			}
		}

		public int AkWarnCount { get { return _akwarnlines.Count; } }
		public IEnumerable<AkWarnResultLine> Lines { get { return _akwarnlines; } }
	}
}
