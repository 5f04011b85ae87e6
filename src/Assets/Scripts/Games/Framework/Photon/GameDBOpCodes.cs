/*
 * Lists game database operation codes as explicit byte values.
 */
namespace Framework.Photon
{
	public enum GameDBOpCode : byte 
	{
		GetStaticData = 51,
		GetUserArmies = 71,
		SaveUserArmy = 72,
		DeleteUserArmy = 73,
    }
}
