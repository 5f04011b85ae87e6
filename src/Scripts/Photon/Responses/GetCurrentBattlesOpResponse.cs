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
				realTarget.battleLobbyDict = new Dictionary<string, ShortBattleLobbyData>();
				foreach(var q in battleLobbyDict.Keys)
				{
					realTarget.battleLobbyDict[q] = battleLobbyDict[q].MakeClone();
				}
			}
			if(userLobbyMemberDict != null)
			{
				realTarget.userLobbyMemberDict = new Dictionary<string, RoomMemberData>();
				foreach(var q in userLobbyMemberDict.Keys)
				{
					realTarget.userLobbyMemberDict[q] = userLobbyMemberDict[q].MakeClone();
				}
			}
		}

		public override string ToString()
		{
			var sb = "{ ";
			if(battleLobbyDict != null)
			{
				foreach(var q in battleLobbyDict.Values)
				{
					sb += q.ToString();
				}
			}
			sb += " }";

			var b = "{ ";
			if (userLobbyMemberDict != null)
			{
				foreach(var q in userLobbyMemberDict.Keys)
				{
					b += q + "=>" + userLobbyMemberDict[q].ToString() + " ";
				}
			}
			b += "}";

			return String.Format(
				"[GetCurrentBattlesOpResponse opCode={0}, roomId={1}, requestId={2}, returnCode={3}, battleLobbyDict={4} userLobbyMemberDict={5}]",
				opCode, roomId, requestId, returnCode, sb, b);
		}
	}
}
