/*
 * Groups the lines starting with 'K' by number, creating LineSatzartK03 for 3 and LineSatzartK08
 * for 8. Each K01–K16 property goes through GetSatzartInternal, so reading it creates an empty
 * group if none exists. Afterwards HasSatzart reports that number as present. SuffixLines reads
 * K02 to K16 and chains their lines in that fixed order.
 */
using System.Collections.Generic;

namespace prirotec.LKF.KA
{
    public class LineTypeKasKore : LineType
    {
		internal LineTypeKasKore() : base('K')
		{
		}

		/// <summary>
		/// Numbers 3 and 8 get dedicated classes so the K03 and K08 properties can cast to them;
		/// every other number, including -1, gets a plain LineSatzart.
		/// </summary>
		protected override LineSatzart CreateSatzart(int typeNumber)
		{
			switch (typeNumber)
			{
				case 3:
					return new LineSatzartK03(this);
				case 8:
					return new LineSatzartK08(this);
				default:
					return new LineSatzart(this, typeNumber);
			}
		}

		/// <summary>
		/// Yields lines in the order of the groups passed in, not sorted by number. An empty
		/// sequence yields nothing.
		/// </summary>
		public IEnumerable<LKFLine> LinesFor(IEnumerable<LineSatzart> satzarten)
		{
			foreach (var satzart in satzarten)
			{
				foreach (var line in satzart.Lines)
				{
					yield return line;
				}
			}
			yield break;
		}

		/// <summary>
		/// Building this list touches K02 to K16, which creates any of those groups still missing.
		/// </summary>
		public IEnumerable<LKFLine> SuffixLines => LinesFor(new List<LineSatzart>() { K02, K03, K04, K05, K06, K07, K08, K09, K10, K11, K12, K13, K14, K15, K16 });

		/// <summary>
		/// K01 is left out of SuffixLines because Lines exposes it separately as its prefix.
		/// </summary>
		public  LineSatzart K01 => GetSatzartInternal(1);
		public LineSatzart K02 => GetSatzartInternal(2);
		public LineSatzartK03 K03 => GetSatzartInternal(3) as LineSatzartK03;
		public LineSatzart K04 => GetSatzartInternal(4);
		public LineSatzart K05 => GetSatzartInternal(5);
		public LineSatzart K06 => GetSatzartInternal(6);
		public LineSatzart K07 => GetSatzartInternal(7);
		public LineSatzartK08 K08 => GetSatzartInternal(8) as LineSatzartK08;
		public LineSatzart K09 => GetSatzartInternal(9);
		public LineSatzart K10 => GetSatzartInternal(10);
		public LineSatzart K11 => GetSatzartInternal(11);
		public LineSatzart K12 => GetSatzartInternal(12);
		public LineSatzart K13 => GetSatzartInternal(13);
		public LineSatzart K14 => GetSatzartInternal(14);
		public LineSatzart K15 => GetSatzartInternal(15);
		public LineSatzart K16 => GetSatzartInternal(16);
	}
}
