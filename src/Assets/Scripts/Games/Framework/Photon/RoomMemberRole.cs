/*
 * Lists a room member's possible roles, from not in room to spectator.
 */
namespace Framework.Photon
{
	public enum RoomMemberRole : byte
	{
		NotInRoom,
		Guest,
		HostPlayer,
		Player,
		Spectator
	}
}
