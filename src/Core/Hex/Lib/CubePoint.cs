/*
 * Hex cell in cube coordinates, where cx + cy + cz is zero for points built from a CellPoint; it
 * converts to and from offset CellPoint and supports value equality, addition and subtraction.
 */
using Framework.GameCore.Data;

namespace Framework.GameCore.HexLib
{
    public class CubePoint
    {
        public int cx;
        public int cy;
        public int cz;

        public CubePoint(int cx, int cy, int cz)
        {
            this.cx = cx;
            this.cy = cy;
            this.cz = cz;
        }

        public CubePoint(CellPoint cellPoint)
        {
            // Offset to cube: for cell (3,1), z&1 is 1, so cx = 3 - 1 = 2, cz = 1 and cy = -3.
            cx = cellPoint.x - (cellPoint.z + (cellPoint.z&1))/2;
            cz = cellPoint.z;
            cy = -cx - cz;
        }

        public CubePoint()
        {}

		public CubePoint MakeClone()
		{
			return new CubePoint()
			{
				cx = cx,
				cy = cy,
				cz = cz
			};
		}

        /// <summary>
        /// Inverse of the CellPoint constructor: cube (2,-3,1) gives back x = 2 + 1 = 3 and z = 1,
        /// while cy is not used.
        /// </summary>
        public CellPoint ToCellPoint()
        {
            return new CellPoint()
            {
                x = cx + (cz + (cz & 1))/2,
                z = cz
            };
        }

		public override string ToString()
		{
			return "{cx=" + cx + ",cy=" + cy + ",cz=" + cz + "}";
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			
			var comparePoint = obj as CubePoint;
			if ((object) comparePoint == null)
				return false;
			
			return (cx == comparePoint.cx) && (cy == comparePoint.cy) && (cz == comparePoint.cz);
		}

		public override int GetHashCode()
		{
			// XOR of the three coordinates, so points whose coordinates are permuted collide.
			return cx ^ cy ^ cz;
		}

		public static bool operator == (CubePoint left, CubePoint right) 
		{
			if (ReferenceEquals(left, right))
				return true;

			if ((object) left == null || (object) right == null)
				return false;

			return (left.cx == right.cx) && (left.cy == right.cy) && (left.cz == right.cz);
		}

		public static bool operator != (CubePoint left, CubePoint right)
		{
			return !(left == right);
		}

		/// <summary>
		/// A null operand yields null instead of throwing.
		/// </summary>
		public static CubePoint operator + (CubePoint left, CubePoint right)
		{
			if ((object) left == null || (object) right == null)
				return null;

			return new CubePoint(left.cx + right.cx, left.cy + right.cy, left.cz + right.cz);
		}

		public static CubePoint operator - (CubePoint left, CubePoint right)
		{
			if ((object) left == null || (object) right == null)
				return null;

			return new CubePoint(left.cx - right.cx, left.cy - right.cy, left.cz - right.cz);
		}
	}
}
