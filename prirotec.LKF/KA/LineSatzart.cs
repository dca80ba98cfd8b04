/*
 * Holds the additional lines that share one type character and number, in the order they were
 * added, each wrapped as an LKFLine when Add is called.
 */
using System.Collections.Generic;

namespace prirotec.LKF.KA
{
	public class LineSatzart
	{
		private LineType _lineType;
		private int _typeNumber;

		private List<LKFLine> _lines;

		public LineSatzart(LineType lineType, int typeNumber)
		{
			_lineType = lineType;
			_typeNumber = typeNumber;
		
			_lines = new List<LKFLine>();
		}

		/// <summary>
		/// Add calls this once per raw line, so a subclass that overrides it can wrap lines in its
		/// own LKFLine type.
		/// </summary>
		protected virtual LKFLine CreateLine(string line)
		{
			return new LKFLine(line);
		}

		internal void Add(string line)
		{
			_lines.Add(CreateLine(line));
		}

		public int LineCount => _lines.Count;
		public IEnumerable<LKFLine> Lines => _lines;
	}
}
