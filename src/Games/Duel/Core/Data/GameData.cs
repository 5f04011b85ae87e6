/*
 * Snapshot of a duel sent over protobuf: battle id, players by id, state, round, whose turn it is,
 * turn start time and rules. The simulation's GetGameData returns this object. MakeClone makes a
 * copy whose rules and players come from their own MakeClone calls.
 */
using System.Collections.Generic;
using ProtoBuf;
using Framework.GameCore.Data;
using Framework.GameCore;

namespace Games.Duel.Core.Data
{
	[ProtoContract]
	public class GameData : GameDataBase
	{
        [ProtoMember(1)]
        public string id;

		[ProtoMember(2)]
		public Dictionary<int, PlayerData> playerList;

        [ProtoMember(4)]
		public GameState state;

        [ProtoMember(5)]
        public int roundNum;

        [ProtoMember(6)]
        public int currentPlayerTurn;

        [ProtoMember(7)]
        public long turnStartTime;

        [ProtoMember(8)]
        public BattleRules rules;

		public GameData() {}

		public override GameDataBase MakeClone()
		{
			var clone = new GameData();
			CopyParametersTo( clone );
			return clone;
		}

		protected override void CopyParametersTo( GameDataBase target )
		{
			var t = target as GameData;

            t.id                = this.id;
            t.state             = this.state;
            t.roundNum          = this.roundNum;
            t.currentPlayerTurn = this.currentPlayerTurn;
            t.turnStartTime     = this.turnStartTime;
            // rules must be non-null here, because MakeClone is called on it.
            t.rules             = this.rules.MakeClone() as BattleRules;

            // A null playerList stays null in the copy. Otherwise every entry is cloned under the
            // same key.
            if (this.playerList != null)
            {
                t.playerList = new Dictionary<int, PlayerData>();

                foreach (var pair in this.playerList)
                {
                    t.playerList.Add(pair.Key, pair.Value.MakeClone() as PlayerData);
                }
            }
		}
	}
}
