/*
 * Protobuf request to join a lobby room, with a game type string as field 1 and the player's
 * description as field 2. It uses the common JoinRoom op code, the same code JoinRoomOpRequest
 * sets. Cloning copies the base fields and the string, and clones the description when it is
 * present.
 */
using System;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Requests
{
	[ProtoContract]
	public class JoinAutoLobbyRoomOpRequest : ProtoOperationRequest
	{
		[ProtoMember(1)]
		public string gameType;

		[ProtoMember(2)]
		public PlayerDescriptionBase playerDescription;

		public JoinAutoLobbyRoomOpRequest()
			: base()
		{
			opCode = (byte) CommonOpCode.JoinRoom;
		}

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new JoinAutoLobbyRoomOpRequest();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationRequest target)
		{
			base.CopyParametersTo(target);

			var realTarget = (JoinAutoLobbyRoomOpRequest)target;
			realTarget.gameType = gameType;
			if (playerDescription != null)
				realTarget.playerDescription = playerDescription.MakeClone();
		}

		public override string ToString()
		{
			return String.Format(
				"[JoinAutoLobbyRoomOpRequest opCode={0}, roomId={1}, requestId={2} playerDescription={3}]",
				opCode, roomId, requestId, playerDescription);
		}
	}
}
