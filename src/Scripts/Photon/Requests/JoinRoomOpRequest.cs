/*
 * Protobuf request to join a room, with no fields of its own, under the common JoinRoom op code. A
 * clone carries only what the inherited CopyParametersTo copies.
 */
using System;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class JoinRoomOpRequest : ProtoOperationRequest
	{
		public JoinRoomOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.JoinRoom;
		}

		public override ProtoOperationRequest MakeClone()
		{
			JoinRoomOpRequest clone = new JoinRoomOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		public override string ToString()
		{
			return String.Format(
				"[JoinRoomOpRequest opCode={0}, roomId={1}, requestId={2}]",
				opCode, roomId, requestId);
		}
	}
}
