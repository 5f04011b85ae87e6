/*
 * Attaches the client to a battle room that the lobby info collection already holds, with no
 * waiting stage. Initialize looks up the BattleLobbyInfo by battle id. Launch creates the Battle,
 * wires the launcher's start and completion handlers, builds a RemoteGameSimulation for the room
 * id and a visualization from the coordinator for the room's game type, and starts the battle
 * straight away. Dispose removes and disposes the battle, drops the room state listener and leaves
 * the room.
 */
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Events.Common;
using ClientFramework.Lobby;
using System;

namespace ClientFramework.Battles.Launchers
{
    public class RemoteBattleLauncher : BattleLauncherBase
    {
        //------------------------------------------------
        private LobbyMediator _lobbyMediator;
        private BattleMediator _battleMediator;
        private BattleLobbyInfo _lobbyInfo;
        //------------------------------------------------
        private Battle _battle;

        public RemoteBattleLauncher() : base()
        {
        }

        public void Initialize(string battleId, LobbyMediator lobbyMediator, BattleMediator battleMediator, 
            Action<Battle> onBattleStarting, Action<Battle> onBattleComplete)
        {
            _lobbyMediator = lobbyMediator;
            _battleMediator = battleMediator;
            Initialize(onBattleStarting, onBattleComplete);
            // The lookup runs during Initialize, so the battle id has to be in the collection
            // already; both Launch and Dispose dereference _lobbyInfo.
            _lobbyInfo = _lobbyMediator.lobbyInfoCollection.GetItem(battleId);
        }

        public override void Launch()
        {
            _battle = _battleMediator.CreateBattle();
            _battle.onBattleStarting = OnBattleStarting;
            _battle.onBattleComplete = OnBattleComplete;
            _lobbyMediator.eventMessenger.AddListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            var gameCoordinator = _battleMediator.gameCoordinators[_lobbyInfo.battleDescription.gameType];
            var gameSimulation = new RemoteGameSimulation(_battleMediator, _lobbyInfo.id);
            var gameVisualization = gameCoordinator.CreateGameVisualization(gameSimulation, _lobbyInfo.battleDescription);
            _battle.StartBattle(gameSimulation, gameVisualization);
        }

        private void OnRoomStateChanged(IEvent e)
        {
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            if (_battle != null)
            {
                // The completion callback is cleared first, so the removal and disposal below
                // cannot reach OnBattleComplete through it.
                _battle.onBattleComplete = null;
                _battleMediator.RemoveBattle(_battle);
            }
            if (_battle != null)
            {
                _battle.Dispose();
                _battle = null;
            }
            _lobbyMediator.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            _lobbyMediator.LeaveRoom(_lobbyInfo.id, null);
            _lobbyMediator = null;
            _battleMediator = null;
            _lobbyInfo = null;
            base.Dispose();
        }
    }
}
