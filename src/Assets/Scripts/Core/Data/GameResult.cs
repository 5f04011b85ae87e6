/*
 * Outcome of a battle: the winning player id plus per-player damage and healing statistics, keyed
 * by player id. MakeClone deep-copies every statistics entry.
 */
using System.Collections.Generic;
using Framework.GameCore.Data;
using ProtoBuf;

namespace Games.Heroes.Core.Data
{
	[ProtoContract]
	public class GameResult : BattleResultBase
	{
		[ProtoMember(1)]
		public int winnerPlayerId;

		[ProtoMember(2)]
		public Dictionary<int, PlayerBattleStatisticData> playerStats;

		public override BattleResultBase MakeClone()
		{
			var target = new GameResult
			{
				winnerPlayerId = winnerPlayerId,
			};

			// The copy always gets a dictionary, empty when the source has none, so readers of a
			// clone need no null check.
			target.playerStats = new Dictionary<int, PlayerBattleStatisticData>();
			if (playerStats != null)
			{
				foreach (var pair in playerStats)
				{
					target.playerStats[pair.Key] = pair.Value.MakeClone();
				}
			}

			return target;
		}

		public override string ToString()
		{
			return "[GameResult winner=" + winnerPlayerId + "]";
		}
	}

	[ProtoContract]
	public class PlayerBattleStatisticData
	{
		[ProtoMember(1)] 
		public int id;

		[ProtoMember(2)]
		public float damageCaused;

		[ProtoMember(3)]
		public float damageReceived;

		[ProtoMember(4)]
		public float healthRestored;

		/// <summary>
		/// Every field is a value type, so a field-by-field copy is a full copy.
		/// </summary>
		public PlayerBattleStatisticData MakeClone()
		{
			return new PlayerBattleStatisticData
			{
				id = id,
				damageCaused = damageCaused,
				damageReceived = damageReceived,
				healthRestored = healthRestored,
			};
		}
	}
}
