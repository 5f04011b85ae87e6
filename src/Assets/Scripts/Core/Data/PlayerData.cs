/*
 * Serializable snapshot of a player: owned unit ids, pocket units still to place, and the
 * remaining placement quota. MakeClone copies the base identity fields by hand and deep-copies
 * both lists.
 */
using ProtoBuf;
using Framework.GameCore.Data;
using System.Collections.Generic;

namespace Games.Heroes.Core.Data
{
	[ProtoContract]
	public class PlayerData : PlayerDataBase
	{
		[ProtoMember(1)]
		public List<int> unitIdList;

		[ProtoMember(2)]
		public List<PocketUnit> pocketUnits;

		[ProtoMember(3)]
		public int placeQuote;

		public override PlayerDataBase MakeClone()
		{
			var target = new PlayerData
			{
				id = id,
				userId = userId,
				userName = userName,
				placeQuote = placeQuote,
			};

			// A null list stays null in the clone rather than becoming empty, so callers can still
			// tell the two apart.
			if (unitIdList != null)
			{
				target.unitIdList = new List<int>();
				foreach (var i in unitIdList)
				{
					target.unitIdList.Add(i);
				}
			}

			if (pocketUnits != null)
			{
				target.pocketUnits = new List<PocketUnit>();
				foreach (var pocketUnit in pocketUnits)
				{
					target.pocketUnits.Add(pocketUnit.MakeClone());
				}
			}

			return target;
		}
	}
}
