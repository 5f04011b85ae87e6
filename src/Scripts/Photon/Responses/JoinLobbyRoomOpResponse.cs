/*
 * Protobuf response to joining a lobby room, carrying the battle's lobby data as field 1. It uses
 * the common JoinRoom op code, the same code JoinRoomOpResponse sets. Cloning copies the base
 * fields and clones the lobby data when present.
 */
using System;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class JoinLobbyRoomOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1)]
		public BattleLobbyData battleLobbyData;

		public JoinLobbyRoomOpResponse()
			: base()
		{
			opCode = (byte) CommonOpCode.JoinRoom;
		}

		public override ProtoOperationResponse MakeClone()
		{
			JoinLobbyRoomOpResponse clone = new JoinLobbyRoomOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (JoinLobbyRoomOpResponse)target;
			if (battleLobbyData != null)
			{
				realTarget.battleLobbyData = battleLobbyData.MakeClone();
			}
		}

		public override string ToString()
		{
			return String.Format(
				"[JoinLobbyRoomOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyData={4}]",
				opCode, roomId, requestId, returnCode, battleLobbyData);
		}
	}
}
