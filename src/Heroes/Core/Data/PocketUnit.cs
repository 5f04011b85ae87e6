/*
 * A unit still held in a player's hand, identified by its id and naming its unit type. Placing it
 * on the board removes it from the hand.
 */
namespace Games.Heroes.Core.Data
{
    [System.Serializable]
    [ProtoBuf.ProtoContract]
    public class PocketUnit
    {
        /// <summary>
        /// Gives protobuf-net a way to create instances before it fills the tagged members.
        /// </summary>
        public PocketUnit()
        {
        }

        public PocketUnit(int id, string unitTypeId)
        {
            this.id = id;
            this.unitTypeId = unitTypeId;
        }

        public PocketUnit MakeClone()
        {
            var clone = new PocketUnit(id, unitTypeId);
            clone.playerId = playerId;
            return clone;
        }

        [ProtoBuf.ProtoMember(1)]
        public int id;

        [ProtoBuf.ProtoMember(2)]
        public string unitTypeId;

        [ProtoBuf.ProtoMember(3)]
        public int playerId;
    }
}
