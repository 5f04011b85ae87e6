/*
 * Base for battle results; each subclass supplies its own deep copy.
 */
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [ProtoContract]
    public abstract class BattleResultBase
    {
        public abstract BattleResultBase MakeClone();
    }

}
