/*
 * Shared fixed room id for the automatic lobby.
 */
namespace Framework.Photon
{
	public class PhotonConstants 
	{
		public const string autoLobbyRoomId = "AutoLobby";
	}
}
