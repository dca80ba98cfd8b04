/*
 * Reads every additional line from the context once and files each one under a type group. The
 * first character picks the group, and the next two characters give the number within it. The
 * result is two views. The prefix is the K01 lines. The suffix is K02 to K16, then every 'G', 'B'
 * and 'L' group in ascending number order, then all other lines. K numbers outside 1 to 16 fall
 * into neither view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace prirotec.LKF.KA
{
	public class Lines
	{
		private LineTypeKasKore _kasKore;
		private LineTypeBericht _bericht;
		private LineTypeGG _gg;
		private LineTypeStamm _stamm;
		private LineTypeOther _other;

		public Lines(ContextWithData context)
		{
			// The total number of lines is fetched once. Lines are then read by index from 0 up to
			// that count, and null entries are skipped.
			var count = context.CD.AdditionalLines;

			_kasKore = new LineTypeKasKore();
			_gg = new LineTypeGG();
			_bericht = new LineTypeBericht();
			_stamm = new LineTypeStamm();
			_other = new LineTypeOther();

			for (uint index = 0; index < count; index++)
			{
				var line = context.CD.GetAdditionalLine(index);
				if (line != null)
				{
					char type;
					int typeNum;

					// "K03…" gives type 'K' and number 3. When characters 1–2 do not parse, as in
					// "K3x", the number becomes -1.
					if (line.Length >= 3)
					{
						type = line[0];
						try
						{
							typeNum = Int32.Parse(line.Substring(1, 2));
						}
						catch
						{
							typeNum = -1;
						}
					}
					else if (line.Length >= 1)
					{
						// A one- or two-character line keeps its first character as the type, but
						// always gets number -1.
						type = line[0];
						typeNum = -1;
					}
					else
					{
						// An empty string gets type ' ', which lands in the Other group.
						type = ' ';
						typeNum = -1;
					}

					switch (type)
					{
						case 'K':
							_kasKore.GetSatzartInternal(typeNum).Add(line);
							break;
						case 'G':
							_gg.GetSatzartInternal(typeNum).Add(line);
							break;
						case 'B':
							_bericht.GetSatzartInternal(typeNum).Add(line);
							break;
						case 'L':
							_stamm.GetSatzartInternal(typeNum).Add(line);
							break;
						default:
							// Every unrecognised line shares the single group -1, whatever its
							// parsed number.
							_other.GetSatzartInternal(-1).Add(line);
							break;
					}
				}
			}

		}

		public LineTypeKasKore KASKORE  => _kasKore;
		public LineTypeBericht Bericht => _bericht;
		public LineTypeGG GG => _gg;
		public LineTypeStamm Stamm => _stamm;
		public LineTypeOther Other => _other;

		/// <summary>
		/// Reading this creates an empty K01 group if no K01 line arrived.
		/// </summary>
		public IEnumerable<LKFLine> PrefixLKFLines => _kasKore.K01.Lines;
		public IEnumerable<string> PrefixLines => PrefixLKFLines.Select(x => x.Line);

		/// <summary>
		/// Lazy: the groups are read on each enumeration, and within a group lines keep their
		/// arrival order.
		/// </summary>
		public IEnumerable<LKFLine> SuffixLKFLines
		{
			get
			{
				foreach (var line in _kasKore.SuffixLines)
				{
					yield return line;
				}

				foreach (var line in _gg.All)
				{
					yield return line;
				}

				foreach (var line in _bericht.All)
				{
					yield return line;
				}

				foreach (var line in _stamm.All)
				{
					yield return line;
				}

				foreach (var line in _other.All)
				{
					yield return line;
				}
			}
		}

		public IEnumerable<string> SuffixLines => SuffixLKFLines.Select(l => l.Line);
	}
}
