/*
 * One turn's list of actions, carried by turn-finished events. MakeClone gives the copy a new list
 * holding each action's own clone, in the same order.
 */
using Games.Duel.Core.Data.Actions;
using System.Collections.Generic;
using ProtoBuf;
using Framework.GameCore.Data;

namespace Games.Duel.Core.Data
{
    [ProtoContract]
    public class PlayerTurnResult : PlayerTurnResultBase
    {
        [ProtoMember(1)]
        public List<GameActionData> actionList;

        public PlayerTurnResult() : base() { }

        public override PlayerTurnResultBase MakeClone()
        {
            var clone = new PlayerTurnResult();

            // actionList must be non-null, because its Count is read here.
            clone.actionList = new List<GameActionData>(this.actionList.Count);

            foreach (var obj in this.actionList)
            {
                clone.actionList.Add(obj.MakeClone());
            }

            return clone;
        }
    }
}
