/*
 * Protobuf response to leaving a room under the common LeaveRoom op code, carrying the leaving
 * member's data as field 1. MakeClone copies the base fields and clones the member data when it is
 * present. A null member stays null in the clone.
 */
using System;
using ProtoBuf;
using Framework.Photon.Data;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class LeaveRoomOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public RoomMemberData memberData;

		public LeaveRoomOpResponse()
			: base()
		{
			opCode = (byte) CommonOpCode.LeaveRoom;
		}

		public override ProtoOperationResponse MakeClone()
		{
			LeaveRoomOpResponse clone = new LeaveRoomOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (LeaveRoomOpResponse)target;
			if (memberData != null)
			{
				realTarget.memberData = memberData.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[LeaveRoomOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, memberData={4}]",
				opCode, roomId, requestId, returnCode, memberData);
		}
	}
}
