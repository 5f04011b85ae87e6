/*
 * Battle description extended with the id of the map to play on. Cloning goes through
 * CopyParametersTo, which copies the base fields first and then mapId.
 */
using ProtoBuf;

namespace Games.Heroes.Core.Data
{
	[ProtoContract]
	public class BattleDescription : Framework.Photon.Data.Battle.BattleDescriptionBase
	{
		[ProtoMember(1)]
		public string mapId;

		public override Framework.Photon.Data.Battle.BattleDescriptionBase MakeClone()
		{
			var target = new BattleDescription();
			CopyParametersTo(target);
			return target;
		}

		protected override void CopyParametersTo(Framework.Photon.Data.Battle.BattleDescriptionBase target)
		{
			base.CopyParametersTo(target);
			var targetDescription = (BattleDescription) target;
			targetDescription.mapId = mapId;
		}
	}
}
