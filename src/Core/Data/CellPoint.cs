/*
 * Integer cell coordinate on the hex map, serialised with protobuf as members 1 and 2 and compared
 * by value.
 */
using System;
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [Serializable, ProtoContract]
    public class CellPoint
    {
	    [ProtoMember(1)]
        public int x;

	    [ProtoMember(2)]
        public int z;

        public CellPoint(int x, int z)
        {
            this.x = x;
            this.z = z;
        }

    	public CellPoint()
    	{}

	    public CellPoint MakeClone()
		{
			return new CellPoint()
			{
				x = x,
				z = z
			};
		}

        public override string ToString()
        {
            return "{" + x + "," + z + "}";
        }

        public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var cellPoint = obj as CellPoint;
			if ((object) cellPoint == null)
				return false;

			return (x == cellPoint.x) && (z == cellPoint.z);
		}

		/// <summary>
		/// XOR hash: (1,2) and (2,1) both give 3 yet are unequal, and changing x or z while the
		/// point is a hash key makes it unfindable.
		/// </summary>
		public override int GetHashCode()
		{
			return x ^ z;
		}

		/// <summary>
		/// The reference check first makes null == null true, so a single null gives false.
		/// </summary>
		public static bool operator == (CellPoint left, CellPoint right) 
		{
			if (ReferenceEquals(left, right))
				return true;

			if ((object) left == null || (object) right == null)
				return false;

			return (left.x == right.x) && (left.z == right.z);
		}

		public static bool operator != (CellPoint left, CellPoint right)
		{
			return !(left == right);
		}
    }

}
