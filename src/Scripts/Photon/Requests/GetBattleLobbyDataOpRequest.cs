/*
 * Protobuf request for battle lobby data with no fields of its own. The constructor sets the lobby
 * GetBattleLobbyData op code, and cloning copies the base fields through the inherited
 * CopyParametersTo.
 */
using System;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class GetBattleLobbyDataOpRequest : ProtoOperationRequest
	{
		public GetBattleLobbyDataOpRequest() : base()
		{
			opCode = (byte) LobbyOpCode.GetBattleLobbyData;
		}

		public override ProtoOperationRequest MakeClone()
		{
			GetBattleLobbyDataOpRequest clone = new GetBattleLobbyDataOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		public override string ToString()
		{
			return String.Format(
				"[GetBattleLobbyDataOpRequest opCode={0}, roomId={1}, requestId={2}]",
				opCode, roomId, requestId);
		}
	}
}
