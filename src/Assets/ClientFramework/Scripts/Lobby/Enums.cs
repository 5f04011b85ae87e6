/*
 * Holds the single lobby event type, given an explicit integer value.
 */
namespace ClientFramework.Lobby
{
	public enum LobbyEventType
	{
		BattlesInfoChanged = 20301
    }
}
