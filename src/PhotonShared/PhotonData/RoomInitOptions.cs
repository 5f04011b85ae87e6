/*
 * Base for room start options; the ProtoInclude numbers let protobuf-net write LobbyInitOptions
 * (101) and BattleInitOptions (102) through this type and read them back as those classes.
 */
using ProtoBuf;
using Framework.Photon.Data.Battle;

namespace Framework.Photon.Data
{
	[ProtoContract]
	[ProtoInclude(101, typeof(LobbyInitOptions))]
	[ProtoInclude(102, typeof(BattleInitOptions))]
	public class RoomInitOptions 
	{
		public RoomInitOptions()
		{
		}

		public virtual RoomInitOptions MakeClone()
		{
			return new RoomInitOptions();
		}
	}
}
