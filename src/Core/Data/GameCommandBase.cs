/*
 * Base for player commands sent as protobuf operation requests under the common game-command code;
 * subclasses tell the commands apart through type.
 */
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [ProtoContract]
    public abstract class GameCommandBase : ProtoOperationRequest
    {
        [ProtoMember(1)] public int playerId;

        protected GameCommandBase()
        {
            opCode = (byte) CommonOpCode.GameCommand;
        }

		public abstract byte type { get; }
	}
}
