/*
 * Reads one intensive ward entry from the context by index. AUFNR is trimmed and falls back to the
 * trimmed AUFID64 when empty. AUFDAT is trimmed, or "" when missing. Score is the first SAPS
 * entry's score, or 0. AUFKey joins number and date with a dot to group entries into stays.
 */
using System;

namespace prirotec.LKF.ic
{
	public class IntAbteilung
	{
		public readonly string AUFNR;
		public readonly string AUFDAT;

		public readonly string ABTPOS;
		public readonly string ABTFC;
		public readonly int Score;

		internal IntAbteilung(IntContext context, uint index)
		{
			this.AUFNR = context.GetICData(index, IntContextField.AUFNR);
			if (this.AUFNR != null)
			{
				this.AUFNR = this.AUFNR.TrimEnd();
			}

			// Null or all-space numbers switch to the AUFID64 field.
			if (String.IsNullOrEmpty(this.AUFNR))
			{
				this.AUFNR = context.GetICData(index, IntContextField.AUFID64);
				if (this.AUFNR != null)
				{
					this.AUFNR = this.AUFNR.TrimEnd();
				}
			}

			this.AUFDAT = context.GetICData(index, IntContextField.AUFDAT);

			if (this.AUFDAT != null)
			{
				this.AUFDAT = this.AUFDAT.TrimEnd();
			}
			else
			{
				this.AUFDAT = "";
			}

			this.ABTPOS = context.GetICData(index, IntContextField.ABTPOS);
			this.ABTFC = context.GetICData(index, IntContextField.ABTFC);

			// Checking the count avoids reading a SAPS entry that does not exist; unparsable
			// scores also yield 0.
			if (context.GetSAPSCount(index) > 0)
			{
				this.Score = context.GetIntSAPSData(index, 0, IntContextField.SCORE);
			}
			else
			{
				this.Score = 0;
			}
		}

		/// <summary>
		/// With AUFNR "A1" and an empty AUFDAT, the key is "A1.".
		/// </summary>
		internal string AUFKey => $"{AUFNR}.{AUFDAT}";
	}
}
