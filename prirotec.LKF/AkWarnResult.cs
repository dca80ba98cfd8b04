/*
 * Collects, once at construction, every stay of a context that has at least one warning record,
 * together with its position in the context. AllLines and NoHitLines then walk those stays'
 * warning lines lazily, in stay order.
 */
using System.Collections.Generic;

namespace prirotec.LKF
{
	public class AkWarnResult
	{
		private List<AkWarnResultAufenthalt> _aufenthaltListe;

		public AkWarnResult(c.LKFContextWithData context)
		{
			_aufenthaltListe = new List<AkWarnResultAufenthalt>();
			uint end = context.AufenthaltCount;
			for (uint i = 0; i < end; i++)
			{
				var aufenthalt = context.GetAufenthalt(i);
				// Stays without warnings are skipped, so AufenthaltCount can be smaller than the
				// context's count.
				if (aufenthalt.AkWarnCount > 0)
				{
					_aufenthaltListe.Add(new AkWarnResultAufenthalt(aufenthalt, i));
				}
			}
		}
		public int AufenthaltCount { get { return _aufenthaltListe.Count; } }
		public IEnumerable<AkWarnResultAufenthalt> Aufenthalte { get { return _aufenthaltListe; } }
		public IEnumerable<AkWarnResultLine> AllLines
		{
			get
			{
				foreach (var aufenthalt in _aufenthaltListe)
				{
					foreach (var line in aufenthalt.Lines)
					{
						yield return line;
					}
				}
			}
		}
		public IEnumerable<AkWarnResultLine> NoHitLines
		{
			get
			{
				foreach (var aufenthalt in _aufenthaltListe)
				{
					foreach (var line in aufenthalt.Lines)
					{
						// Yields only the lines whose HitCount was zero when this result was
						// built.
						if (line.HitCount == 0) yield return line;
					}
				}
			}
		}
	}
}
