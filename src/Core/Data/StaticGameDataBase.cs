/*
 * Static game content addressed by a string id and copied via MakeClone.
 */
using Framework.Common;
using ProtoBuf;

namespace Framework.GameCore.Data
{
    [ProtoContract]
    public abstract class StaticGameDataBase : IHaveID<string>
    {
        public abstract string id { get; }

		public abstract StaticGameDataBase MakeClone();
    }

}
