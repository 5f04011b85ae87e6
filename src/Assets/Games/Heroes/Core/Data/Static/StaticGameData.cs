/*
 * Holds this game's unit-type table, keyed by type id, and serializes it with protobuf-net as
 * member 1. GetUnitType returns null for an unknown id. MakeClone builds a new dictionary of
 * separate UnitType copies, so edits to a clone never reach the source.
 */
using System.Collections.Generic;
using Framework.GameCore.Data;

namespace Games.Heroes.Core.Data.Static
{
    [System.Serializable]
    [ProtoBuf.ProtoContract]
    public class StaticGameData : Framework.GameCore.Data.StaticGameDataBase
    {
        public override string id
        {
            get { return MagicNumbers.gameType; }
        }

        public UnitType GetUnitType(string unitTypeId)
        {
            if (unitTypes.ContainsKey(unitTypeId))
            {
                return unitTypes[unitTypeId];
            }

            return null;
        }

        public void Clear()
        {
            unitTypes.Clear();
        }

        /// <summary>
        /// Each UnitType is copied through its own MakeClone.
        /// </summary>
        public override StaticGameDataBase MakeClone()
        {
            StaticGameData clone = new StaticGameData();

            clone.unitTypes = new Dictionary<string, UnitType>();
            foreach (var pair in unitTypes)
            {
                clone.unitTypes.Add(pair.Key, pair.Value.MakeClone());
            }

            return clone;
        }

        //=====================================================================

        [ProtoBuf.ProtoMember(1)]
        public Dictionary<string, UnitType> unitTypes;
    }
}
