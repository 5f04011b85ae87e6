/*
 * Defines a single lobby event code with an explicit integer value.
 */
namespace Framework.Photon
{
	public enum LobbyEventCode
	{
		BattleCreated = 25001,
    }
}
