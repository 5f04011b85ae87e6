/*
 * A cell coordinate plus a facing direction, serialised with protobuf, compared by value on all
 * three fields, and convertible to and from CellPoint.
 */
using System;
using Framework.GameCore.HexLib;
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [Serializable, ProtoContract]
    public class HexPositionData
    {
		[ProtoMember(1)] public int x;
		[ProtoMember(2)] public int z;
		[ProtoMember(3)] public HexDirection direction;

        public HexPositionData(int x, int z, HexDirection direction)
        {
            this.x = x;
            this.z = z;
            this.direction = direction;
        }

		/// <summary>
		/// Copies the coordinates, so later changes to cellPoint do not affect this position.
		/// </summary>
		public HexPositionData(CellPoint cellPoint, HexDirection direction)
		{
			x = cellPoint.x;
			z = cellPoint.z;
			this.direction = direction;
		}

    	public HexPositionData()
    	{}

    	public HexPositionData MakeClone()
		{
			return new HexPositionData()
			{
			    x = x,
			    z = z,
			    direction = direction
			};
		}

		public override string ToString()
		{
			return "{x=" + x + ", z=" + z + ", dir=" + direction + "}";
		}

		/// <summary>
		/// Drops the direction and returns a new point on each call.
		/// </summary>
		public CellPoint ToCellPoint()
        {
            return new CellPoint(x, z);
        }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var hexPositionData = obj as HexPositionData;
			if ((object) hexPositionData == null)
				return false;

			// Direction counts here, so the same cell facing another way is a different position.
			return x == hexPositionData.x && z == hexPositionData.z && direction == hexPositionData.direction;
		}

		public override int GetHashCode()
		{
			// The direction is narrowed to a byte and XORed in, so positions with swapped x and z
			// and the same direction collide.
			return x ^ z ^ (byte) (direction);
		}

		public static bool operator == (HexPositionData left, HexPositionData right) 
		{
			if (ReferenceEquals(left, right))
				return true;

			if ((object) left == null || (object) right == null)
				return false;

			return (left.x == right.x) && (left.z == right.z) && left.direction == right.direction;
		}

		public static bool operator != (HexPositionData left, HexPositionData right)
		{
			return !(left == right);
		}
    }

}
