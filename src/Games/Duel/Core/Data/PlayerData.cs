/*
 * Per-player duel state: a cell position and health, added to the base identity fields. MakeClone
 * assigns position as is, without calling CellPoint.MakeClone.
 */
using Framework.Common;
using Framework.GameCore.Data;
using ProtoBuf;

namespace Games.Duel.Core.Data
{
    [ProtoContract]
	public class PlayerData : PlayerDataBase
	{
		[ProtoMember(1)]
        public CellPoint position;

        [ProtoMember(2)]
        public int health;

        public PlayerData() : base() { }

		public override PlayerDataBase MakeClone()
		{
            return new PlayerData()
            {
                id          = this.id,
                userId      = this.userId,
                userName    = this.userName,
                position    = this.position,
                health      = this.health,
            };
		}
    }
}
