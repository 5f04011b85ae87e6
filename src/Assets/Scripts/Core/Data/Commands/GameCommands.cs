/*
 * Player commands sent to the simulation, each identified by a GameCommandType byte and serialized
 * with protobuf-net. MakeClone builds a fresh instance of the same class, and CopyParametersTo
 * fills it. Each override calls the base copy first, so shared fields such as room and player ids
 * are set before the command's own fields.
 */
using ProtoBuf;
using Framework.GameCore.Data;
using Framework.Photon;
using System.Collections.Generic;

namespace Games.Heroes.Core.Data.Commands
{
	[ProtoContract]
	public class EndTurnGameCommand : GameCommandBase
	{
		/// <summary>
		/// The type byte is computed rather than stored, so it carries no ProtoMember.
		/// </summary>
		public override byte type { get { return (byte) GameCommandType.EndTurn;} }

		public override ProtoOperationRequest MakeClone()
		{
			var target = new EndTurnGameCommand();
			CopyParametersTo(target);
			return target;
		}
	}

	[ProtoContract]
	public class PlaceUnitGameCommand : GameCommandBase
	{
		public override byte type { get { return (byte) GameCommandType.PlaceUnit;} }

		[ProtoMember(1)]
		public int pocketUnitId;

		[ProtoMember(2)]
		public HexPositionData position;

		public override ProtoOperationRequest MakeClone()
		{
			var target = new PlaceUnitGameCommand();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(ProtoOperationRequest targetRequest)
		{
			base.CopyParametersTo(targetRequest);
			var target = (PlaceUnitGameCommand) targetRequest;
			target.pocketUnitId = pocketUnitId;
			// The position is cloned so the copy and the original never share a HexPositionData.
			target.position = position.MakeClone();
		}
	}

	[ProtoContract]
	public class SurrenderGameCommand : GameCommandBase
	{
		public override byte type { get { return (byte) GameCommandType.Surrender; }}

		public override ProtoOperationRequest MakeClone()
		{
			var target = new SurrenderGameCommand();
			CopyParametersTo(target);
			return target;
		}
	}

	[ProtoContract]
	public class UnitDefendGameCommand : GameCommandBase
	{
		public override byte type { get { return (byte) GameCommandType.UnitDefend;} }

		[ProtoMember(1)]
		public int unitId;

		public override ProtoOperationRequest MakeClone()
		{
			var target = new UnitDefendGameCommand();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(ProtoOperationRequest targetRequest)
		{
			base.CopyParametersTo(targetRequest);
			var target = (UnitDefendGameCommand) targetRequest;
			target.unitId = unitId;
		}
	}

	[ProtoContract]
	public class UnitTurnGameCommand : GameCommandBase
	{
		public override byte type { get { return (byte) GameCommandType.UnitTurn;} }

		[ProtoMember(1)]
		public int unitId;

		[ProtoMember(2)]
		public List<HexPositionData> path;

		/// <summary>
		/// Id of the unit to attack. The AI leaves it at 0 for a plain move.
		/// </summary>
		[ProtoMember(3)]
		public int targetUnitId;

		public override ProtoOperationRequest MakeClone()
		{
			var target = new UnitTurnGameCommand();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(ProtoOperationRequest targetRequest)
		{
			base.CopyParametersTo(targetRequest);
			var targetCmd = (UnitTurnGameCommand)targetRequest;
			targetCmd.unitId = unitId;
			targetCmd.targetUnitId = targetUnitId;
			// A null path stays unset on the copy. Otherwise every step is cloned into a list
			// presized to the same count.
			if (path == null)
			{
				return;
			}
			targetCmd.path = new List<HexPositionData>(path.Count);

			foreach (var hexPositionData in path)
			{
				targetCmd.path.Add(hexPositionData.MakeClone());
			}
		}
	}
}
