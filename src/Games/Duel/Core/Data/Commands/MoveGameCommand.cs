/*
 * Command asking the current player to move to a cell. It uses the same cloning pattern as the
 * other commands, with position cloned.
 */
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon;
using ProtoBuf;

namespace Games.Duel.Core.Data.Commands
{
    [ProtoContract]
	public class MoveGameCommand : GameCommandBase
	{
		[ProtoMember(1)]
		public CellPoint position;

        public MoveGameCommand() { }

        public override byte type { get { return (byte) GameCommandType.Move; } }

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new MoveGameCommand();
			CopyParametersTo( clone );
			return clone;
		}

        protected override void CopyParametersTo( ProtoOperationRequest targetEvent )
		{
			base.CopyParametersTo( targetEvent );

			var target = targetEvent as MoveGameCommand;
			// position must be non-null when cloning, because MakeClone is called on it.
			target.position = this.position.MakeClone();
		}
    }
}
