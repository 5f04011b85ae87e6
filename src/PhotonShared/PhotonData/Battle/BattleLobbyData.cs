/*
 * Serializable snapshot of a battle lobby room: its id, state, battle description and members
 * keyed by user id, with a deep MakeClone and a log-friendly ToString.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Framework.Photon.Data.Battle
{
	[ProtoContract]
	public class BattleLobbyData
	{
		public BattleLobbyData()
		{
		}

		public BattleLobbyData MakeClone()
		{
			BattleLobbyData clone = new BattleLobbyData()
									{
										battleId = battleId,
										roomState = roomState,
										battleDescription = (battleDescription != null) ? battleDescription.MakeClone() : null,
									};

			// Members are cloned one by one. A null source map leaves the clone with the empty map
			// from the field initializer, not null.
			if(members != null) {
				clone.members = new Dictionary<string, RoomMemberData>();
				foreach(string userId in members.Keys)
					clone.members[userId] = members[userId].MakeClone();
			}

			return clone;
		}

		public override string ToString()
		{
			// gameType is read from the description, and members appear only as a count, which is
			// 0 when the map is null.
			return string.Format("[BattleLobbyInfo battleId={0} gameType={1} roomState={2} members={3} battleDescription={4}]",
								 battleId, (battleDescription != null) ? battleDescription.gameType : null, roomState, (members != null) ? members.Count : 0, battleDescription);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string battleId;

		[ProtoMember(2)]
		public RoomState roomState;

		/// <summary>
		/// Tag 4 is declared before tag 3; the wire numbers, not the order, identify each field.
		/// </summary>
		[ProtoMember(4, IsRequired = false)]
		public BattleDescriptionBase battleDescription;

		[ProtoMember(3, IsRequired = false)]
		public Dictionary<string, RoomMemberData> members = new Dictionary<string, RoomMemberData>();
	}
}
