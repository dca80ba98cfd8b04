/*
 * LineSatzartK03 turns raw strings into LineK03 objects through CreateLine and exposes the first
 * stored line.
 */
namespace prirotec.LKF.KA
{
    public class LineK03 : LKFLine
    {
        internal LineK03(string line) : base(line)
        {

        }
    }
                
    public class LineSatzartK03 : LineSatzart
    {
        internal LineSatzartK03(LineType type) : base(type, 3)
        {

        }

        protected override LKFLine CreateLine(string line)
        {
            return new LineK03(line);
        }

        public LineK03 First
        {
            // Returns on the first element. The result is null when Lines is empty or when that
            // element is not a LineK03.
            get
            {
                foreach (var l in Lines)
                    return l as LineK03;

                return null;
            }
        }
    }
}
