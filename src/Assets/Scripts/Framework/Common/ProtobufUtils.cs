/*
 * Converts objects to and from protobuf-net byte arrays. Serializing uses the runtime type of obj,
 * and deserializing reads the whole array as one T.
 */
using System.IO;
using ProtoBuf;

namespace Framework.Common
{
    public static class ProtobufUtils
    {
        public static byte[] SerializeObject(object obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T DeserializeObject<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
