/*
 * Room start options for a lobby, with the same fields as BattleInitOptions, carried through
 * RoomInitOptions as ProtoInclude 101.
 */
using ProtoBuf;
using Framework.GameCore;
using Framework.GameCore.Data;

namespace Framework.Photon.Data.Battle
{
	[ProtoContract]
	public class LobbyInitOptions : RoomInitOptions
	{
		public LobbyInitOptions()
		{
		}

		public override RoomInitOptions MakeClone()
		{
			// The description is cloned so the copy can be changed without touching the source.
			return new LobbyInitOptions()
									   {
											gameType = gameType,
											battleDescription = battleDescription != null ? battleDescription.MakeClone() : null
										};
		}

		// -------------------------------------

		[ProtoMember(1)]
		public string gameType;

		[ProtoMember(2)]
		public BattleDescriptionBase battleDescription;
	}
}
