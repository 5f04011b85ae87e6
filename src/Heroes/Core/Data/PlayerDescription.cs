/*
 * Describes one player for a battle, adding a hand of pocket units and a power score to the
 * framework's player description under protobuf-net tags 2 and 3. MakeClone copies the scalar
 * fields and each pocket unit, and a null list stays null in the clone.
 */
using System.Collections.Generic;

namespace Games.Heroes.Core.Data
{
    [ProtoBuf.ProtoContract]
    public class PlayerDescription : Framework.Photon.Data.Battle.PlayerDescriptionBase
    {
        public override Framework.Photon.Data.Battle.PlayerDescriptionBase MakeClone()
        {
            PlayerDescription clone = new PlayerDescription
            {
                userId = userId,
                userName = userName,
                type = type,
                
                powerScore = powerScore
            };

            if (pocketUnits != null)
            {
                clone.pocketUnits = new List<PocketUnit>();
                foreach (PocketUnit pocketUnit in pocketUnits)
                {
                    clone.pocketUnits.Add(pocketUnit.MakeClone());
                }
            }

            return clone;
        }
        
        [ProtoBuf.ProtoMember(2)]
        public List<PocketUnit> pocketUnits;
            
        [ProtoBuf.ProtoMember(3)]
        public int powerScore;
    }
}
