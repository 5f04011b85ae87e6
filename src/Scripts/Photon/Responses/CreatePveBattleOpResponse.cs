/*
 * Protobuf response to PvE battle creation under the lobby CreatePveBattle op code, carrying the
 * new battle's lobby data as field 1. Cloning copies the base fields and, when lobby data is
 * present, a copy of it made with its MakeClone. ToString also shows the return code.
 */
using System;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class CreatePveBattleOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public BattleLobbyData battleLobbyData;

		public CreatePveBattleOpResponse() : base()
		{
			opCode = (byte) LobbyOpCode.CreatePveBattle;
		}

		public override ProtoOperationResponse MakeClone()
		{
			var clone = new CreatePveBattleOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (CreatePveBattleOpResponse)target;
			if (battleLobbyData != null)
				realTarget.battleLobbyData = battleLobbyData.MakeClone();
		}

		public override string ToString()
		{
			return String.Format(
				"[CreatePveBattleOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyData={4}]",
				opCode, roomId, requestId, returnCode, battleLobbyData);
		}
	}
}
