/*
 * Outcome of a duel, holding the winner's player id. It provides a clone and a readable ToString
 * for logs.
 */
using Framework.Common;
using Framework.GameCore.Data;
using ProtoBuf;

namespace Games.Duel.Core.Data
{
    [ProtoContract]
	public class GameResult : BattleResultBase
	{
		[ProtoMember(1)]
		public int			winnerPlayerId;

		public GameResult()
		{
		}
		
		public override BattleResultBase MakeClone()
		{
			return new GameResult()
			{
                winnerPlayerId = this.winnerPlayerId
            };
		}

		public override string ToString()
		{
			return "[GameResult winner=" + this.winnerPlayerId + "]";
		}
	}
}
