/*
 * Wraps an LKFIntContext and groups its ward entries into stays at construction. Each entry
 * becomes an IntAbteilung, which reads its fields back through this class's helper methods.
 * Entries with equal AUFKey are merged into one IntAufenthalt. GetIntAufenthalt then finds a stay
 * by building the same key from an Aufenthalt.
 */
using prirotec.c;
using System;
using System.Collections.Generic;

namespace prirotec.LKF.ic
{
	public class IntContext
	{
		private LKFIntContext _intContext;

		private Dictionary<string, IntAufenthalt> _aufenthalte;

		internal IntContext(Context context, LKFIntContext intContext)
		{
			// Must be assigned before the loop, because each IntAbteilung constructor calls back
			// into GetICData and the SAPS helpers.
			_intContext = intContext;

			var count = _intContext.GetIntAufenthaltCount();

			_aufenthalte = new Dictionary<string, IntAufenthalt>();

			for (var index = 0u; index < count; index++)
			{
				var abteilung = new IntAbteilung(this, index);
				IntAufenthalt aufenthalt;
				// The first entry for a key starts a new stay, and later ones are appended to it.
				if (_aufenthalte.TryGetValue(abteilung.AUFKey, out aufenthalt))
				{
					aufenthalt.Add(abteilung);
				}
				else
				{
					_aufenthalte.Add(abteilung.AUFKey, new IntAufenthalt(abteilung));
				}
			}
		}

		internal string GetICData(uint index, IntContextField field)
		{
			return _intContext.GetIntAufenthaltField(index, (uint)field);
		}

		/// <summary>
		/// Returns "" when there are no entries.
		/// </summary>
		internal string GetSAPSData(uint index, uint sapsIndex, IntContextField field)
		{
			if (_intContext.GetIntAufenthaltSAPSCount(index) > 0)
			{
				return _intContext.GetIntAufenthaltSAPSField(index, sapsIndex, (uint)field);
			}

			return "";
		}

		/// <summary>
		/// Null, empty or unparsable text all give 0, so callers cannot tell a missing score from a
		/// zero.
		/// </summary>
		internal int GetIntSAPSData(uint index, uint sapsIndex, IntContextField field)
		{
			var str = GetSAPSData(index, sapsIndex, field);

			int i;

			if (!String.IsNullOrEmpty(str))
			{
				try
				{
					i = Int32.Parse(str);
				}
				catch
				{
					i = 0;
				}
			}
			else
			{
				return 0;
			}

			return i;
		}

		internal uint GetSAPSCount(uint index)
		{
			return _intContext.GetIntAufenthaltSAPSCount(index);
		}

		/// <summary>
		/// Same parsing rule as GetIntSAPSData, applied to a plain entry field.
		/// </summary>
		internal int GetIntIcData(uint index, IntContextField field)
		{
			var str = GetICData(index, field);

			int i;

			if (!String.IsNullOrEmpty(str))
			{
				try
				{
					i = Int32.Parse(str);
				}
				catch
				{
					i = 0;
				}
			}
			else
			{
				return 0;
			}

			return i;
		}

		public IntAufenthalt GetIntAufenthalt(Aufenthalt aufenthalt)
		{
			if (aufenthalt != null)
			{
				// Tries the AUFNR key first, then the BMID key, both paired with the stay's date;
				// returns null if neither matches.
				if (_aufenthalte.TryGetValue($"{aufenthalt.AUFNR}.{aufenthalt.AufDat}", out var aufe)
					||
					_aufenthalte.TryGetValue($"{aufenthalt.BMID}.{aufenthalt.AufDat}", out aufe))
				{
					return aufe;
				}
			}
			return null;
		}
	}
}
