/*
 * Full serializable battle snapshot: id, state, round, current turn, turn start ticks, rules,
 * players and units. MakeClone deep-copies it through CopyParametersTo.
 */
using ProtoBuf;
using Framework.GameCore;
using Framework.GameCore.Data;
using System.Collections.Generic;

namespace Games.Heroes.Core.Data
{
	[ProtoContract]
	public class GameData : GameDataBase
	{
		[ProtoMember(1)]
		public string id;

		[ProtoMember(2)]
		public Dictionary<int, PlayerData> playerList;

		[ProtoMember(3)]
		public Dictionary<int, UnitData> units;

		[ProtoMember(4)]
		public GameState state;

		[ProtoMember(5)]
		public int roundNum;

		/// <summary>
		/// Id of the player holding the turn, or 0 when none does.
		/// </summary>
		[ProtoMember(6)]
		public int currentPlayerTurn;

		/// <summary>
		/// Turn start time in DateTime ticks.
		/// </summary>
		[ProtoMember(7)]
		public long turnStartTime;

		[ProtoMember(8)]
		public BattleRules rules;

		public override GameDataBase MakeClone()
		{
			var target = new GameData();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(GameDataBase target)
		{
			var targetData = (GameData) target;
			targetData.id = id;
			targetData.state = state;
			targetData.roundNum = roundNum;
			targetData.currentPlayerTurn = currentPlayerTurn;
			targetData.turnStartTime = turnStartTime;
			// The rules are cloned, so the snapshot must carry rules before it is cloned.
			targetData.rules = (BattleRules) rules.MakeClone();

			// Player and unit dictionaries are rebuilt with cloned values. A null dictionary stays
			// null in the copy.
			if (playerList != null)
			{
				targetData.playerList = new Dictionary<int, PlayerData>();
				foreach (var p in playerList)
				{
					targetData.playerList.Add(p.Key, (PlayerData) p.Value.MakeClone());
				}
			}

			if (units != null)
			{
				targetData.units = new Dictionary<int, UnitData>();
				foreach (var p in units)
				{
					targetData.units.Add(p.Key, p.Value.MakeClone());
				}
			}
		}
	}
}
