/*
 * Runs matchmaking for a player-versus-player battle in three visible stages. Launch joins the
 * shared auto lobby room with the player description from the game type's coordinator. When the
 * server raises BattleCreated with a battle room id, OnBattleCreated leaves the auto lobby and
 * joins that room. OnJoinedLobby then starts at once if the cached lobby info already shows
 * Starting, or otherwise waits for OnLobbyRoomStateChanged. A room reaching Closed ends the flow
 * with a message window whose callback disposes the launcher, while Starting builds the remote
 * simulation and visualization and starts the battle. _waitWindow holds the one wait window on
 * screen, and each stage disposes it before showing the next.
 */
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Data.Battle;
using Framework.Photon.Events.Common;
using Framework.Photon.Events.Lobby;
using ClientFramework.App;
using ClientFramework.Lobby;
using ClientFramework.UI.Windows;
using System;
using UnityEngine;

namespace ClientFramework.Battles.Launchers
{
    public class PvpBattleLauncher : BattleLauncherBase
    {
        //------------------------------------------------
        private string _gameType;
        private LobbyMediator _lobbyMediator;
        private BattleMediator _battleMediator;
        //------------------------------------------------
        private Battle _battle;
        /// <summary>
        /// Id of the battle room announced by BattleCreated; it is cleared again when joining that
        /// room fails.
        /// </summary>
        private string _battleId;
        private ModalWindow _waitWindow;

        public PvpBattleLauncher()
        {
        }

        public void Initialize(string gameType, LobbyMediator lobbyMediator, BattleMediator battleMediator,
            Action<Battle> onBattleStarting, Action<Battle> onBattleComplete)
        {
            _gameType = gameType;
            _lobbyMediator = lobbyMediator;
            _battleMediator = battleMediator;
            Initialize(onBattleStarting, onBattleComplete);
        }

        public override void Launch()
        {
            _battle = _battleMediator.CreateBattle();
            _battle.onBattleStarting = OnBattleStarting;
            _battle.onBattleComplete = OnBattleComplete;
            // The listener is subscribed before the auto lobby is joined, so a BattleCreated event
            // raised during the join still reaches OnBattleCreated; it stays registered until
            // Dispose.
            _lobbyMediator.eventMessenger.AddListener((int) LobbyEventCode.BattleCreated, OnBattleCreated);
            _waitWindow = ClientApplication.instance.ShowWaitWindow("Pvp-битва", "1/3 Подключение к лобби", null);
            // The first wait window is handed to _massDisposer, as are the error message windows
            // below; the later wait windows are tracked only through _waitWindow.
            _massDisposer.AddObject(_waitWindow);
            var playerDescription = _battleMediator.gameCoordinators[_gameType].GetPlayerDescription();
            _lobbyMediator.JoinAutoLobbyRoom(_gameType, playerDescription, delegate (bool success) {
                if (_waitWindow != null)
                {
                    _waitWindow.Dispose();
                    _waitWindow = null;
                }
                if (!success)
                {
                    // The error window is given Dispose as its callback, which tears down the
                    // battle, the listeners and the remaining window.
                    var modalWindow = ClientApplication.instance.ShowMessageWindow("Pvp-битва", "Ошибка подключения к лобби", Dispose);
                    _massDisposer.AddObject(modalWindow);
                    return;
                }
                // Unlike the other wait windows, this one gets a callback: it removes the window,
                // leaves the auto lobby and disposes the launcher, which ends the search.
                _waitWindow = ClientApplication.instance.ShowWaitWindow("Pvp-битва", "2/3 Поиск оппонента", delegate {
                    if (_waitWindow != null)
                    {
                        _waitWindow.Dispose();
                        _waitWindow = null;
                    }
                    _lobbyMediator.LeaveRoom(AutoLobbyInfo.AUTO_LOBBY_ID, null);
                    Dispose();
                });
            });
        }

        private void OnBattleCreated(IEvent e)
        {
            BattleLobbyCreatedEvent eventData = e as BattleLobbyCreatedEvent;
            // The auto lobby is left as soon as a battle room is assigned; the result of joining
            // the new room is handled in OnJoinedLobby.
            _battleId = eventData.lobbyRoomId;
            _lobbyMediator.LeaveRoom(AutoLobbyInfo.AUTO_LOBBY_ID, null);
            _lobbyMediator.JoinRoom(_battleId, OnJoinedLobby);
        }

        private void OnJoinedLobby(bool success)
        {
            if (_waitWindow != null)
            {
                _waitWindow.Dispose();
                _waitWindow = null;
            }
            if (!success)
            {
                _battleId = null;
                var modalWindow = ClientApplication.instance.ShowMessageWindow("Pvp-битва", "Ошибка подключения к лобби", Dispose);
                _massDisposer.AddObject(modalWindow);
                return;
            }
            // The cached lobby info can already show Starting by the time the join completes.
            // Starting here avoids waiting for a RoomStateChanged event that has already passed.
            var battleLobbyInfo = _lobbyMediator.lobbyInfoCollection.GetItem(_battleId);
            if (battleLobbyInfo != null && battleLobbyInfo.roomState == RoomState.Starting)
            {
                StartBattle();
                return;
            }
            _waitWindow = ClientApplication.instance.ShowWaitWindow("Pvp-битва", "3/3 Ожидание запуска битвы", null);
            // The room state listener is added only after a successful join whose room is not yet
            // Starting. Each branch of OnLobbyRoomStateChanged that ends the wait removes it
            // again.
            _lobbyMediator.eventMessenger.AddListener((int) CommonEventCode.RoomStateChanged, OnLobbyRoomStateChanged);
        }

        private void OnLobbyRoomStateChanged(IEvent e)
        {
            Debug.Log(e);
            RoomStateChangedEvent eventData = e as RoomStateChangedEvent;
            // Events for any other room, the auto lobby included, are ignored.
            if (eventData.roomId != _battleId)
            {
                return;
            }
            if (eventData.roomState == RoomState.Closed)
            {
                _waitWindow.Dispose();
                _waitWindow = null;
                _lobbyMediator.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnLobbyRoomStateChanged);
                var modalWindow = ClientApplication.instance.ShowMessageWindow("Pvp-битва", "Лобби было распущено", Dispose);
                _massDisposer.AddObject(modalWindow);
            }
            else if (eventData.roomState == RoomState.Starting)
            {
                _waitWindow.Dispose();
                _waitWindow = null;
                _lobbyMediator.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnLobbyRoomStateChanged);
                StartBattle();
            }
        }

        private void StartBattle()
        {
            var gameCoordinator = _battleMediator.gameCoordinators[_gameType];
            // The battle description is read from the collection entry for the joined room, so
            // that entry has to exist when StartBattle runs.
            var battleDescription = _lobbyMediator.lobbyInfoCollection.GetItem(_battleId).battleDescription;
            var gameSimulation = new RemoteGameSimulation(_battleMediator, _battleId);
            var gameVisualization = gameCoordinator.CreateGameVisualization(gameSimulation, battleDescription);
            _battle.StartBattle(gameSimulation, gameVisualization);
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            if (_battle != null)
            {
                // Clearing onBattleComplete before removal and disposal leaves any completion
                // notice raised during teardown with no handler.
                _battle.onBattleComplete = null;
                _battleMediator.RemoveBattle(_battle);
            }
            if (_battle != null)
            {
                _battle.Dispose();
                _battle = null;
            }
            // Both listeners are removed whichever stage was reached, since either one may still
            // be registered.
            _lobbyMediator.eventMessenger.RemoveListener((int) LobbyEventCode.BattleCreated, OnBattleCreated);
            _lobbyMediator.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnLobbyRoomStateChanged);
            _lobbyMediator.LeaveRoom(_battleId, null);
            _lobbyMediator = null;
            _battleMediator = null;
            if (_waitWindow != null)
            {
                _waitWindow.Dispose();
                _waitWindow = null;
            }
            base.Dispose();
        }
    }
}
