/*
 * protobuf-net data contracts for a player's saved profile. The user data holds dictionaries of
 * heroes, monsters and armies keyed by id, plus id counters and the current army id. Each class
 * offers MakeClone, and HopUserData.MakeClone builds its copy by cloning every nested entry
 * through those methods.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon.Data.Users;
using ProtoBuf;

namespace HopShared.App.Data
{
    /// <summary>
    /// ProtoMember numbers are the wire tags; changing or reusing one breaks reading of data
    /// already serialized.
    /// </summary>
    [ProtoContract]
    public class ArmyData : IHaveID<int>
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public List<int> heroes;
        [ProtoMember(3)] public List<int> monsters;

        /// <summary>
        /// The id lists are copied into new lists, and a null list stays null in the clone.
        /// </summary>
        public ArmyData MakeClone()
        {
            return new ArmyData
            {
                id = id,
                heroes = heroes != null ? new List<int>(heroes) : null,
                monsters = monsters != null ? new List<int>(monsters) : null,
            };
        }
    }

    [ProtoContract]
    public class HeroData : IHaveID<int>
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public string type;
        [ProtoMember(3)] public int experience;

        public HeroData MakeClone()
        {
            return new HeroData
            {
                id = id,
                type = type,
                experience = experience
            };
        }
    }

    [ProtoContract]
    public class HopUserData : AppUserData
    {
        [ProtoMember(1)] public Dictionary<int, HeroData> heroes;
        [ProtoMember(2)] public Dictionary<int, MonsterData> monsters;
        [ProtoMember(3)] public Dictionary<int, ArmyData> armies;

        [ProtoMember(4)] public int nextHeroId;
        [ProtoMember(5)] public int nextMonsterId;
        [ProtoMember(6)] public int nextArmyId;

        [ProtoMember(7)] public int currentArmyId;

        public override AppUserData MakeClone()
        {
            // id and resources are the base class fields set here; resources goes into a new
            // dictionary, and a null source stays null.
            var clone = new HopUserData
            {
                id = id,
                resources = resources != null ? new Dictionary<string, int>(resources) : null,

                nextHeroId = nextHeroId,
                nextMonsterId = nextMonsterId,
                nextArmyId = nextArmyId,
                currentArmyId = currentArmyId
            };

            // Unlike the lists in ArmyData, these three collections are never null in the clone,
            // because a null source gives an empty dictionary. Each entry value must be non-null,
            // since MakeClone is called on it.
            clone.heroes = new Dictionary<int, HeroData>();
            if (heroes != null)
            {
                foreach (var pair in heroes)
                {
                    clone.heroes[pair.Key] = pair.Value.MakeClone();
                }
            }

            clone.monsters = new Dictionary<int, MonsterData>();
            if (monsters != null)
            {
                foreach (var pair in monsters)
                {
                    clone.monsters[pair.Key] = pair.Value.MakeClone();
                }
            }

            clone.armies = new Dictionary<int, ArmyData>();
            if (armies != null)
            {
                foreach (var pair in armies)
                {
                    clone.armies[pair.Key] = pair.Value.MakeClone();
                }
            }

            return clone;
        }
    }
}
