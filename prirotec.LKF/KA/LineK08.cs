/*
 * LineSatzartK08 builds LineK08 objects from raw strings through CreateLine and exposes its lines
 * as a typed sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace prirotec.LKF.KA
{
    public class LineK08 : LKFLine
    {
        internal LineK08(string line) : base(line)
        {

        }
    }

    public class LineSatzartK08 : LineSatzart
    {

        internal LineSatzartK08(LineType type) : base(type, 8)
        {

        }

        protected override LKFLine CreateLine(string line)
        {
            return new LineK08(line);
        }

        public IEnumerable<LineK08> K08Lines
        {
            // The cast runs lazily on each enumeration, and an element that is not a LineK08
            // appears as null.
            get { return Lines.Select(l => l as LineK08); }
        }

    }
}
