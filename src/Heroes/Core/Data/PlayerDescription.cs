using System.Collections.Generic;

namespace Games.Heroes.Core.Data
{
    [ProtoBuf.ProtoContract]
    public class PlayerDescription : Framework.Photon.Data.Battle.PlayerDescriptionBase
    {
        public override Framework.Photon.Data.Battle.PlayerDescriptionBase MakeClone()
        {
            PlayerDescription sample = new PlayerDescription
            {
                userId = userId,
                userName = userName,
                type = type,
                
                powerScore = powerScore
            };

            if (pocketUnits != null)
            {
                sample.pocketUnits = new List<PocketUnit>();
                foreach (PocketUnit pocketUnit in pocketUnits)
                {
                    sample.pocketUnits.Add(pocketUnit.MakeClone());
                }
            }

            return sample;
        }
        
        [ProtoBuf.ProtoMember(2)]
        public List<PocketUnit> pocketUnits;
            
        [ProtoBuf.ProtoMember(3)]
        public int powerScore;
    }
}
