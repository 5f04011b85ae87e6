/*
 * Protobuf request for the current battles list with no fields of its own. The constructor sets
 * the lobby GetCurrentBattles op code, and cloning copies the base fields through the inherited
 * CopyParametersTo.
 */
using System;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class GetCurrentBattlesOpRequest : ProtoOperationRequest
	{
		public GetCurrentBattlesOpRequest()
			: base()
		{
			opCode = (byte) LobbyOpCode.GetCurrentBattles;
		}

		public override ProtoOperationRequest MakeClone()
		{
			GetCurrentBattlesOpRequest clone = new GetCurrentBattlesOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		public override string ToString()
		{
			return String.Format(
				"[GetCurrentBattlesOpRequest opCode={0}, roomId={1}, requestId={2}]",
				opCode, roomId, requestId);
		}
	}
}
