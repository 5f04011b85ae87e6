/*
 * Protobuf-serialisable pair of an id and a type string, exposed by id through IHaveID. MakeClone
 * copies both fields into a new instance.
 */
using Framework.Common;
using ProtoBuf;

namespace HopShared.App.Data
{
    [ProtoContract]
	public class MonsterData : IHaveID< int >
	{
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public string type;

        public MonsterData() { }

        public MonsterData MakeClone()
        {
            return new MonsterData
            {
                id      = id,
                type    = type
            };
        }
    }
}
