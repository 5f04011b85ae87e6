/*
 * Serializable record of one room member: user id, name, role, the room the member belongs to, and
 * whether the member is in that room right now.
 */
using System;

using ProtoBuf;

namespace Framework.Photon.Data
{
	[ProtoContract]
	public class RoomMemberData
	{
		public RoomMemberData()
		{
		}

		/// <summary>
		/// Every field is copied into a new instance, and BattleLobbyData uses this to clone its
		/// member map entry by entry.
		/// </summary>
		public RoomMemberData MakeClone()
		{
			return new RoomMemberData()
			{
				userId = userId,
				userName = userName,

				memberRole = memberRole,

				roomId = roomId,
				currentlyInRoom = currentlyInRoom
			};
		}

		public override string ToString()
		{
			return String.Format("[RoomMemberData userId={0}, userName={1}, memberRole={2}, roomId={3}, currentlyInRoom={4}]",
			                     userId, userName, memberRole, roomId, currentlyInRoom);
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string userId;

		[ProtoMember(2)]
		public string userName;

		[ProtoMember(3)]
		public RoomMemberRole memberRole;

		[ProtoMember(4)]
		public string roomId;
		
		[ProtoMember(5)]
		public bool currentlyInRoom;
	}
}
