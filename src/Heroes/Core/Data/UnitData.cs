/*
 * Serializable snapshot of a unit for sending game state: its owner, type id, hex position,
 * health, damage and whether it has turned. MakeClone copies every field and also clones the
 * position, so the copy shares no position object with the source.
 */
using Framework.GameCore.Data;

namespace Games.Heroes.Core.Data
{
    [System.Serializable]
    [ProtoBuf.ProtoContract]
    public class UnitData
    {
        public UnitData MakeClone()
        {
            return new UnitData
            {
              id = id,
              playerId = playerId,
              typeId = typeId,
              position = position.MakeClone(),
              health = health,
              damagePower = damagePower,
              hasTurned = hasTurned
            };
        }

        [ProtoBuf.ProtoMember(1)]
        public int id;

        [ProtoBuf.ProtoMember(2)]
        public int playerId;

        [ProtoBuf.ProtoMember(3)]
        public string typeId;

        [ProtoBuf.ProtoMember(4)]
        public HexPositionData position;

        [ProtoBuf.ProtoMember(5)]
        public float health;

        [ProtoBuf.ProtoMember(6)]
        public float damagePower;

        [ProtoBuf.ProtoMember(7)]
        public bool hasTurned;
    }
}
