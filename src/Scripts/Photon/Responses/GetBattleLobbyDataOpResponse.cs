/*
 * Protobuf response carrying a battle's lobby data under the lobby GetBattleLobbyData op code.
 * Field 1 is marked not required, so a message without it is valid and leaves the field null.
 * Cloning copies the base fields and clones the lobby data when it is present.
 */
using System;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class GetBattleLobbyDataOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1, IsRequired=false)]
		public BattleLobbyData battleLobbyData;

		public GetBattleLobbyDataOpResponse () : base()
		{
			opCode = (byte) LobbyOpCode.GetBattleLobbyData;
		}

		public override ProtoOperationResponse MakeClone()
		{
			var clone = new GetBattleLobbyDataOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (GetBattleLobbyDataOpResponse)target;
			if (battleLobbyData != null)
				realTarget.battleLobbyData = battleLobbyData.MakeClone();
		}

		public override string ToString()
		{
			return String.Format(
				"[GetBattleLobbyDataOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyData={4}]",
				opCode, roomId, requestId, returnCode, battleLobbyData);
		}
	}
}
