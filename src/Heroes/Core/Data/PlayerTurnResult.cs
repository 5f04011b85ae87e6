using System.Collections.Generic;
using Games.Heroes.Core.Data.Actions;

namespace Games.Heroes.Core.Data
{
    [System.Serializable]
    [ProtoBuf.ProtoContract]
    public class PlayerTurnResult : Framework.GameCore.Data.PlayerTurnResultBase
    {
        public override Framework.GameCore.Data.PlayerTurnResultBase MakeClone()
        {
            PlayerTurnResult sample = new PlayerTurnResult();
            if (actionList == null)
            {
                return sample;
            }

            sample.actionList = new List<GameActionData>(actionList.Count);
            foreach (GameActionData gameActionData in actionList)
            {
                sample.actionList.Add(gameActionData.MakeClone());
            }

            return sample;
        }

        [ProtoBuf.ProtoMember(1)]
        public List<GameActionData> actionList;
    }
}
