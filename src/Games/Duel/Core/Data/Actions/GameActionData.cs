/*
 * Protobuf-serialisable records of what happened in a turn (a move, an attack, a death), sharing a
 * base that holds the acting player's id. The ProtoInclude tags let a list typed as the base
 * round-trip to the right subclass. Each MakeClone builds a new instance of its own type.
 */
using Framework.GameCore.Data;
using Framework.Common;
using ProtoBuf;

namespace Games.Duel.Core.Data.Actions
{
	[ProtoContract]
    [ProtoInclude(1001, typeof(UnitMove_GameActionData))]
    [ProtoInclude(1002, typeof(UnitAttack_GameActionData))]
    [ProtoInclude(1004, typeof(UnitDie_GameActionData))]
    public abstract class GameActionData
	{
        [ProtoMember(1)]
        public int playerId;

        public abstract GameActionType type { get; }

		public abstract GameActionData MakeClone();
	}

	[ProtoContract]
	public class UnitAttack_GameActionData : GameActionData
	{
        /// <summary>
        /// This field number 1 does not collide with the base's playerId, because protobuf-net
        /// stores subclass fields in their own nested message.
        /// </summary>
        [ProtoMember(1)]
        public CellPoint targetCell;

		[ProtoMember(2)]
		public CellPoint fromCell;

        /// <summary>
        /// True when the attacked cell held the opponent.
        /// </summary>
        [ProtoMember(3)]
        public bool damage;
        
        public override GameActionType type { get { return GameActionType.UnitAttack; } }

		public override GameActionData MakeClone()
		{
			return new UnitAttack_GameActionData
			{
				playerId	= playerId,
                targetCell  = targetCell.MakeClone(),
				fromCell	= fromCell.MakeClone(),
                damage      = damage
            };
		}
    }

    [ProtoContract]
    public class UnitDie_GameActionData : GameActionData
    {
        /// <summary>
        /// Carries nothing beyond the base playerId.
        /// </summary>
        public override GameActionType type { get { return GameActionType.UnitDie; } }

        public override GameActionData MakeClone()
		{
			return new UnitDie_GameActionData
			{
				playerId = playerId,
            };
		}
	}

	[ProtoContract]
	public class UnitMove_GameActionData : GameActionData 
	{
        [ProtoMember(1)]
        public CellPoint position;

        public override GameActionType type { get { return GameActionType.UnitMove; } }

		public override GameActionData  MakeClone()
		{
			return new UnitMove_GameActionData
			{
                playerId = playerId,
				position = position.MakeClone()
            };
		}
    }
}
