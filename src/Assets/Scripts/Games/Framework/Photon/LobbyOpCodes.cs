/*
 * Lists lobby operation codes for battles as explicit byte values.
 */
namespace Framework.Photon
{
	public enum LobbyOpCode : byte 
	{
		GetCurrentBattles = 151,
		CreatePveBattle = 161,
		GetBattleLobbyData = 162
    }
}
