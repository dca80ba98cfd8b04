/*
 * Collects ward entries that share one AUFKey, in the order they were read. It is created with its
 * first entry, so the list is never empty and First is always valid.
 */
using System.Collections.Generic;

namespace prirotec.LKF.ic
{
	public class IntAufenthalt
	{
		internal readonly string Key;

		private List<IntAbteilung> _abteilungen;

		internal IntAufenthalt(IntAbteilung abteilung)
		{
			_abteilungen = new List<IntAbteilung>();

			_abteilungen.Add(abteilung);

			Key = abteilung.AUFKey;
		}

		internal void Add(IntAbteilung abteilung)
		{
			_abteilungen.Add(abteilung);
		}

		public int Count => _abteilungen.Count;

		public IEnumerable<IntAbteilung> Abteilungen => _abteilungen;

		/// <summary>
		/// Returns the first entry with that exact ABTPOS, or null.
		/// </summary>
		public IntAbteilung GetIntAbteilung(string ABTPOS)
		{
			foreach (IntAbteilung abteilung in _abteilungen)
			{
				if (abteilung.ABTPOS == ABTPOS)
				{
					return abteilung;
				}
			}
			return null;
		}

		public IntAbteilung First
		{
			get
			{
				return _abteilungen[0];
			}
		}
	}
}
