/*
 * Starts a player-versus-environment battle through the lobby server. Launch creates a Battle from
 * the BattleMediator, wires the launcher's OnBattleStarting and OnBattleComplete handlers into it,
 * subscribes to room state changes and asks the LobbyMediator to create the battle room. If the
 * creation callback reports the room as already Starting, StartBattle runs at once; otherwise a
 * wait window stays up until OnRoomStateChanged sees the same room id reach Starting. StartBattle
 * builds a RemoteGameSimulation for the room id and a visualization from the coordinator
 * registered for the room's game type. Initialize must come before Launch, and Dispose undoes the
 * subscription, removes the battle and leaves the room.
 */
using Framework.Common;
using Framework.GameCore;
using Framework.Photon;
using Framework.Photon.Data.Battle;
using Framework.Photon.Events.Common;
using ClientFramework.App;
using ClientFramework.Lobby;
using ClientFramework.UI.Windows;
using System;

namespace ClientFramework.Battles.Launchers
{
    public class PveBattleLauncher : BattleLauncherBase
    {
        //------------------------------------------------
        private BattleDescriptionBase _battleDescription;
        private LobbyMediator _lobbyMediator;
        private BattleMediator _battleMediator;
        private BattleLobbyInfo _lobbyInfo;
        //------------------------------------------------
        private Battle _battle;
        private ModalWindow _waitWindow;

        public PveBattleLauncher()
        {
        }

        /// <summary>
        /// Stores the description and both mediators, then passes the two callbacks to the base
        /// Initialize overload; Launch reads these fields, so this call has to come first.
        /// </summary>
        public void Initialize(BattleDescriptionBase battleDescription, LobbyMediator lobbyMediator, BattleMediator battleMediator,
            Action<Battle> onBattleStarting, Action<Battle> onBattleComplete)
        {
            _battleDescription = battleDescription;
            _lobbyMediator = lobbyMediator;
            _battleMediator = battleMediator;
            Initialize(onBattleStarting, onBattleComplete);
        }

        public override void Launch()
        {
            _battle = _battleMediator.CreateBattle();
            _battle.onBattleStarting = OnBattleStarting;
            _battle.onBattleComplete = OnBattleComplete;
            _lobbyMediator.eventMessenger.AddListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            _waitWindow = ClientApplication.instance.ShowWaitWindow("Pve-битва", "Создание битвы", null);
            // The callback removes the creation wait window and then either starts the battle or
            // shows a second wait window. _lobbyInfo is set here, and until then
            // OnRoomStateChanged ignores every event.
            _lobbyMediator.CreatePveBattle(_battleDescription.gameType, _battleDescription, delegate (BattleLobbyInfo lobbyInfo) {
                if (_waitWindow != null)
                {
                    _waitWindow.Dispose();
                    _waitWindow = null;
                }
                _lobbyInfo = lobbyInfo;
                if (_lobbyInfo.roomState == RoomState.Starting)
                {
                    StartBattle();
                }
                else
                {
                    _waitWindow = ClientApplication.instance.ShowWaitWindow("Pve-битва", "Ожидание начала битвы", null);
                }
            });
        }

        private void StartBattle()
        {
            // The coordinator and the description both come from the lobby's copy of the room data
            // returned by the server, not from _battleDescription.
            var gameCoordinator = _battleMediator.gameCoordinators[_lobbyInfo.battleDescription.gameType];
            var gameSimulation = new RemoteGameSimulation(_battleMediator, _lobbyInfo.id);
            var gameVisualization = gameCoordinator.CreateGameVisualization(gameSimulation, _lobbyInfo.battleDescription);
            _battle.StartBattle(gameSimulation, gameVisualization);
        }

        private void OnRoomStateChanged(IEvent e)
        {
            RoomStateChangedEvent eventData = e as RoomStateChangedEvent;
            // The room id filter skips state changes of other rooms. The null check covers events
            // that arrive before the creation callback has set _lobbyInfo.
            if (_lobbyInfo != null && eventData.roomId == _lobbyInfo.id && eventData.roomState == RoomState.Starting)
            {
                if (_waitWindow != null)
                {
                    _waitWindow.Dispose();
                    _waitWindow = null;
                }
                StartBattle();
            }
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            if (_waitWindow != null)
            {
                _waitWindow.Dispose();
                _waitWindow = null;
            }
            if (_battle != null)
            {
                // Clearing onBattleComplete first means that any completion notice raised while
                // the battle is removed or disposed has no handler to reach.
                _battle.onBattleComplete = null;
                _battleMediator.RemoveBattle(_battle);
            }
            if (_battle != null)
            {
                _battle.Dispose();
                _battle = null;
            }
            _lobbyMediator.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            // The room is left only when the creation callback has already delivered the lobby
            // info; if Dispose runs earlier, no room id is known.
            if (_lobbyInfo != null)
            {
                _lobbyMediator.LeaveRoom(_lobbyInfo.id, null);
            }
            _lobbyMediator = null;
            _battleMediator = null;
            _lobbyInfo = null;
            base.Dispose();
        }
    }
}
