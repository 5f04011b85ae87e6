/*
 * Base for the outcome of a turn; each subclass supplies its deep copy.
 */
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [ProtoContract]
    public abstract class PlayerTurnResultBase
    {
        public abstract PlayerTurnResultBase MakeClone();
    }

}
