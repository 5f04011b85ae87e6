/*
 * Records of what happened during a command, sent as a protobuf-net class hierarchy. Each subtype
 * reports its GameActionType and deep-copies itself through MakeClone.
 */
using Framework.GameCore;
using Framework.GameCore.Data;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Games.Heroes.Core.Data.Actions
{
	/// <summary>
	/// The ProtoInclude numbers mark the subtype on the wire. Changing them breaks reading data
	/// that was written with the old numbers.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1005, typeof(UnitMove_GameActionData))]
	[ProtoInclude(1001, typeof(PlaceUnit_GameActionData))]
	[ProtoInclude(1003, typeof(UnitDefend_GameActionData))]
	[ProtoInclude(1004, typeof(UnitDie_GameActionData))]
	[ProtoInclude(1002, typeof(UnitAttack_GameActionData))]
	public abstract class GameActionData
	{
		public abstract GameActionType type { get; }

		/// <summary>
		/// Id of the unit the action concerns, shared by every subtype.
		/// </summary>
		[ProtoMember(1)]
		public int unitId;

		public abstract GameActionData MakeClone();
	}

	[ProtoContract]
	public class PlaceUnit_GameActionData : GameActionData
	{
		public override GameActionType type { get { return GameActionType.PlaceUnit; } }

		[ProtoMember(2)]
		public int pocketUnitId;

		[ProtoMember(11)]
		public UnitData unitData;

		/// <summary>
		/// unitData is cloned, so it must be set before MakeClone is called.
		/// </summary>
		public override GameActionData MakeClone()
		{
			return new PlaceUnit_GameActionData
			{
				unitId = unitId,
				pocketUnitId = pocketUnitId,
				unitData = unitData.MakeClone(),
			};
		}
	}

	[ProtoContract]
	public class UnitAttack_GameActionData : GameActionData
	{
		[ProtoMember(1)]
		public int targetUnitId;

		[ProtoMember(2)]
		public float damage;

		public override GameActionType type { get { return GameActionType.UnitAttack; }}

		public override GameActionData MakeClone()
		{
			return new UnitAttack_GameActionData
			{
				unitId = unitId,
				targetUnitId = targetUnitId,
				damage = damage,
			};
		}
	}

	[ProtoContract]
	public class UnitDefend_GameActionData : GameActionData
	{
		public override GameActionType type { get { return GameActionType.UnitDefend; }}

		public override GameActionData MakeClone()
		{
			return new UnitDefend_GameActionData
			{
				unitId = unitId,
			};
		}
	}

	[ProtoContract]
	public class UnitDie_GameActionData : GameActionData
	{
		public override GameActionType type { get { return GameActionType.UnitDie; }}

		public override GameActionData MakeClone()
		{
			return new UnitDie_GameActionData
			{
				unitId = unitId,
			};
		}
	}

	[ProtoContract]
	public class UnitMove_GameActionData : GameActionData
	{
		[ProtoMember(1)]
		public List<HexPositionData> path;

		public override GameActionType type { get { return GameActionType.UnitMove; } }

		/// <summary>
		/// Assumes path is set. Each step is cloned into a list presized to the path length.
		/// </summary>
		public override GameActionData MakeClone()
		{
			var data = new UnitMove_GameActionData
			{
				unitId = unitId,
				path = new List<HexPositionData>(path.Count),
			};

			foreach (var hexPositionData in path)
			{
				data.path.Add(hexPositionData.MakeClone());
			}

			return data;
		}
	}

}
