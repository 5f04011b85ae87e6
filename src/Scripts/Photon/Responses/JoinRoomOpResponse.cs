/*
 * Protobuf response to joining a room under the common JoinRoom op code, carrying the joining
 * member's data as field 1. Cloning copies the base fields and clones the member data when
 * present. ToString prints the member data under the battleLobbyData label.
 */
using System;
using ProtoBuf;
using Framework.Photon.Data;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class JoinRoomOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public RoomMemberData memberData;

		public JoinRoomOpResponse()
		{
			opCode = (byte) CommonOpCode.JoinRoom;
		}

		public override ProtoOperationResponse MakeClone()
		{
			JoinRoomOpResponse clone = new JoinRoomOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (JoinRoomOpResponse)target;
			if (memberData != null)
			{
				realTarget.memberData = memberData.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[JoinRoomOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyData={4}]",
				opCode, roomId, requestId, returnCode, memberData);
		}
	}
}
