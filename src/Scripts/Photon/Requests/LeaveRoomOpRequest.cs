/*
 * Protobuf request to leave a room under the common LeaveRoom op code. The second constructor sets
 * the same code and also the room id to leave. MakeClone always uses the parameterless constructor
 * and relies on the inherited copy for the other fields.
 */
using System;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class LeaveRoomOpRequest : ProtoOperationRequest
	{
		public LeaveRoomOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.LeaveRoom;
		}

		public LeaveRoomOpRequest(string roomId)
		{
			opCode = (byte) CommonOpCode.LeaveRoom;
			this.roomId = roomId;
		}

		public override ProtoOperationRequest MakeClone()
		{
			LeaveRoomOpRequest clone = new LeaveRoomOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		public override string ToString()
		{
			return String.Format(
				"[LeaveRoomOpRequest opCode={0}, roomId={1}, requestId={2}]",
				opCode, roomId, requestId);
		}
	}
}
