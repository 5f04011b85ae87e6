/*
 * Carries the actions produced by one player turn, serialized as protobuf-net member 1. MakeClone
 * copies each action through the action's own MakeClone, and a null list gives a clone whose list
 * is also null.
 */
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
            PlayerTurnResult clone = new PlayerTurnResult();
            if (actionList == null)
            {
                return clone;
            }

            clone.actionList = new List<GameActionData>(actionList.Count);
            foreach (GameActionData gameActionData in actionList)
            {
                clone.actionList.Add(gameActionData.MakeClone());
            }

            return clone;
        }

        [ProtoBuf.ProtoMember(1)]
        public List<GameActionData> actionList;
    }
}
