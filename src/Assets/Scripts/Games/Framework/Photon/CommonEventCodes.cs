/*
 * Lists common room and game event codes with explicit consecutive values.
 */
namespace Framework.Photon
{
	public enum CommonEventCode
	{
		RoomStateChanged = 20001,
		MemberAdded = 20002,
		MemberRemoved = 20003,
		MemberDataChanged = 20004,
		GameEvent = 20005,
    }
}
