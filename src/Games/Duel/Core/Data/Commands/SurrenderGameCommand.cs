/*
 * Command with no payload beyond the base fields. The duel simulation answers it by declaring the
 * sender's opponent the winner. Cloning relies on the inherited CopyParametersTo.
 */
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon;
using ProtoBuf;

namespace Games.Duel.Core.Data.Commands
{
    [ProtoContract]
    public class SurrenderGameCommand : GameCommandBase
    {
        public SurrenderGameCommand() { }

        public override byte type { get { return (byte) GameCommandType.Surrender; } }

        public override ProtoOperationRequest MakeClone()
        {
            var clone = new SurrenderGameCommand();
            CopyParametersTo( clone );
            return clone;
        }
    }
}
