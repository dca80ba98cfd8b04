/*
 * Groups additional lines of one type character into LineSatzart groups, keyed by their number.
 * Lookups through the indexer, GetSatzart and HasSatzart never create a group, and the first two
 * return null for unknown numbers. GetSatzartInternal creates a missing group on demand. LineCount
 * and All walk the groups in ascending number order.
 */
using System.Collections.Generic;

namespace prirotec.LKF.KA
{
	public class LineType
	{
		private char _typeCharacter;
		/// <summary>
		/// A sorted map, so group 2 is always visited before group 10, whatever order the lines
		/// arrived in.
		/// </summary>
		private SortedDictionary<int, LineSatzart> _lines;

		internal LineType(char typeCharacter)
		{
			_typeCharacter = typeCharacter;
			_lines = new SortedDictionary<int, LineSatzart>();
		}

		public char TypeCharacter => _typeCharacter;

		public LineSatzart this[int typeNumber]
		{
			get
			{
				LineSatzart satzart;
				if (_lines.TryGetValue(typeNumber, out satzart))
				{
					return satzart;
				}
				return null;
			}
		}

		public int LineCount
		{
			get
			{
				int i = 0;
				foreach (var l in _lines.Values)
				{
					i += l.LineCount;
				}
				return i;
			}
		}

		public IEnumerable<LKFLine> All
		{
			get
			{
				foreach (var satzart in _lines.Values)
				{
					foreach (var line in satzart.Lines)
					{
						yield return line;
					}
				}
			}
		}

		public bool HasSatzart(int typeNumber)
		{
			return _lines.ContainsKey(typeNumber);
		}

		public LineSatzart GetSatzart(int typeNumber)
		{
			LineSatzart satzart;
			if (_lines.TryGetValue(typeNumber, out satzart))
			{
				return satzart;
			}
			return null;
		}

		/// <summary>
		/// Only GetSatzartInternal calls this, so an override decides which group class each number
		/// gets.
		/// </summary>
		protected virtual LineSatzart CreateSatzart(int typeNumber)
		{
			return new LineSatzart(this, typeNumber);
		}

		/// <summary>
		/// Never returns null: a missing number gets a new group that is stored at once, so
		/// repeated calls for the same number share one instance.
		/// </summary>
		internal LineSatzart GetSatzartInternal(int typeNumber)
		{
			LineSatzart satzart;
			if (_lines.TryGetValue(typeNumber, out satzart))
			{
				return satzart;
			}
			satzart = CreateSatzart(typeNumber);
			_lines.Add(typeNumber, satzart);
			return satzart;
		}
	}
}
