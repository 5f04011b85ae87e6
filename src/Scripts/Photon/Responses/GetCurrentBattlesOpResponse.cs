/*
 * Protobuf response to the current battles request, carrying two optional string-keyed maps: short
 * lobby data per battle and room member data per key. Both are marked not required, so either may
 * arrive null. MakeClone and ToString each handle a null map on its own.
 */
using System;
using System.Collections.Generic;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using ProtoBuf;

namespace Framework.Photon.Responses
{
	[ProtoContract]
	public class GetCurrentBattlesOpResponse : ProtoOperationResponse
	{
		[ProtoMember(1, IsRequired=false)]
		public Dictionary<string, ShortBattleLobbyData> battleLobbyDict;

		[ProtoMember(2, IsRequired=false)]
		public Dictionary<string, RoomMemberData> userLobbyMemberDict;

		public GetCurrentBattlesOpResponse() : base()
		{
			opCode = (byte) LobbyOpCode.GetCurrentBattles;
		}

		public override ProtoOperationResponse MakeClone()
		{
			var clone = new GetCurrentBattlesOpResponse();
			CopyParametersTo(clone);
			return clone;
		}

		protected override void CopyParametersTo(ProtoOperationResponse target)
		{
			base.CopyParametersTo(target);

			var realTarget = (GetCurrentBattlesOpResponse)target;
			if (battleLobbyDict != null)
			{
				// Each map is rebuilt entry by entry with cloned values, so the clone shares
				// neither the dictionary nor its values with the source. A null map stays null.
				realTarget.battleLobbyDict = new Dictionary<string, ShortBattleLobbyData>();
				foreach(var battleId in battleLobbyDict.Keys)
				{
					realTarget.battleLobbyDict[battleId] = battleLobbyDict[battleId].MakeClone();
				}
			}
			if(userLobbyMemberDict != null)
			{
				realTarget.userLobbyMemberDict = new Dictionary<string, RoomMemberData>();
				foreach(var battleId in userLobbyMemberDict.Keys)
				{
					realTarget.userLobbyMemberDict[battleId] = userLobbyMemberDict[battleId].MakeClone();
				}
			}
		}

		public override string ToString()
		{
			// Battles are concatenated with no separator. Members are written as key=>value
			// followed by a space, so two members give "{ a=>… b=>… }".
			var battlesText = "{ ";
			if(battleLobbyDict != null)
			{
				foreach(var battle in battleLobbyDict.Values)
				{
					battlesText += battle.ToString();
				}
			}
			battlesText += " }";

			var membersText = "{ ";
			if (userLobbyMemberDict != null)
			{
				foreach(var battleId in userLobbyMemberDict.Keys)
				{
					membersText += battleId + "=>" + userLobbyMemberDict[battleId].ToString() + " ";
				}
			}
			membersText += "}";

			return String.Format(
				"[GetCurrentBattlesOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyDict={4} userLobbyMemberDict={5}]",
				opCode, roomId, requestId, returnCode, battlesText, membersText);
		}
	}
}
