/*
 * A plain data record for the shared matchmaking room. Its id is set to the AUTO_LOBBY_ID constant
 * on construction, and a new instance starts outside the room.
 */
using Framework.Photon.Data.Battle;

namespace ClientFramework.Lobby
{
    public class AutoLobbyInfo
    {
        public const string AUTO_LOBBY_ID = "AutoLobby";

        public string id;
        public bool currentlyInRoom;
        public string gameType;
        public PlayerDescriptionBase playerDescription;

        public AutoLobbyInfo()
        {
            id = AUTO_LOBBY_ID;
            currentlyInRoom = false;
        }
    }
}
