/*
 * Command asking to attack one cell. Its type reports Attack, and cloning copies the base fields
 * and then a clone of targetCell.
 */
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon;
using ProtoBuf;

namespace Games.Duel.Core.Data.Commands
{
    [ProtoContract]
	public class AttackGameCommand : GameCommandBase
	{
		[ProtoMember(1)]
		public CellPoint targetCell;

        public AttackGameCommand() { }

        public override byte type { get { return (byte) GameCommandType.Attack; } }

		public override ProtoOperationRequest MakeClone()
		{
			var clone = new AttackGameCommand();
			CopyParametersTo( clone );
			return clone;
		}

        protected override void CopyParametersTo( ProtoOperationRequest targetEvent )
		{
			base.CopyParametersTo( targetEvent );

			var target = targetEvent as AttackGameCommand;
            // targetCell must be non-null when cloning, because MakeClone is called on it.
            target.targetCell = this.targetCell.MakeClone();
		}
    }
}
