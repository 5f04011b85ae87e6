/*
 * Compact lobby summary that keeps member counts instead of the member list, along with the room
 * state and an optional battle description.
 */
using ProtoBuf;

namespace Framework.Photon.Data.Battle
{
	[ProtoContract]
	public class ShortBattleLobbyData
	{
		public ShortBattleLobbyData()
		{
		}

		public ShortBattleLobbyData MakeClone()
		{
			// The ids, state and counts are plain copies; only the description is cloned, and only
			// when it is present.
			return new ShortBattleLobbyData()
											{
												battleId = battleId,

												roomState = roomState,

												memberCount = memberCount,
												onlineMemberCount = onlineMemberCount,

												battleDescription = (battleDescription != null) ? battleDescription.MakeClone() : null,
											};
		}
		
		public override string ToString()
		{
			// Unlike BattleLobbyData, the text leaves out the battle description.
			return string.Format("[ShortBattleLobbyInfo battleId={0} roomState={1} memberCount={2} onlineMemberCount={3}]",
								 battleId, roomState.ToString(), memberCount, onlineMemberCount);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string battleId;

		[ProtoMember(2)]
		public RoomState roomState;

		[ProtoMember(3)]
		public int memberCount;

		[ProtoMember(4)]
		public int onlineMemberCount;

		[ProtoMember(5, IsRequired = false)]
		public BattleDescriptionBase battleDescription;
	}
}
