/*
 * Protobuf request to create a PvE battle. It carries a game type string as field 1 and a battle
 * description as field 2 under the lobby CreatePveBattle op code. Cloning copies the base fields
 * and the string, and copies the description with its own MakeClone when there is one.
 */
using System;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class CreatePveBattleOpRequest : ProtoOperationRequest
	{
		[ProtoMember(1)]
		public string gameType;

		[ProtoMember(2)]
		public BattleDescriptionBase battleDescription;

		public CreatePveBattleOpRequest()
			: base()
		{
			opCode = (byte) LobbyOpCode.CreatePveBattle;
		}

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new CreatePveBattleOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationRequest target)
		{
			base.CopyParametersTo(target);

			var realTarget = (CreatePveBattleOpRequest)target;
			// A string is immutable, so sharing the reference is enough.
			realTarget.gameType = gameType;
			if (battleDescription != null)
				realTarget.battleDescription = battleDescription.MakeClone();
		}

		public override string ToString()
		{
			return String.Format(
				"[CreatePveBattleOpRequest opCode={0}, roomId={1}, requestId={2} battleDescription={3}]",
				opCode, roomId, requestId, battleDescription);
		}
	}
}
