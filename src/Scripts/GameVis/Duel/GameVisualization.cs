/*
 * Drives the duel battle view from the game simulation's event stream. Initialize subscribes a
 * time-sync listener and creates an event queue, the map, the battle screen, the player views and
 * the local player's controller, then enters Idle. While not in ShowTurn, each Update pops at most
 * one game event and routes it by type to a handler that updates the screen, the map highlights
 * and the local controls. A finished turn's action list is replayed through an ActionQueue, and
 * event processing pauses until that queue completes or fails. Commands from the local player go
 * back to the simulation through SendPlayerTurn.
 */
using System;
using System.Collections.Generic;
using ClientFramework;
using ClientFramework.App;
using ClientFramework.Battles;
using ClientFramework.UI.Screens;
using Framework.Common;
using Framework.Common.Tasks;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using GameVis.Duel.Actions;
using GameVis.Duel.UI;
using GameVis.Duel.UI.Windows;
using Games.Common.Data.Events;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using Games.Duel.Core.Data.Actions;
using UnityEngine;

namespace GameVis.Duel
{
    public class GameVisualization : GameVisualizationBase
    {
        public PlayerViewManager playerViewManager;
        public MapView mapView { get; private set; }

        /// <summary>
        /// Set only while a turn is being replayed. ShowTurn creates it, and the complete handler,
        /// the fail handler or Dispose removes the listeners, disposes it and sets it back to null.
        /// </summary>
        public ActionQueue actionQueue { get; private set; }

        public BattleScreen battleScreen;
        public AppPlayerController appPlayerController { get; private set; }

        private IGameSimulation _gameSimulation;
        private GameEventListener _gameEventListener;

        public override ScreenUIElement screen
        {
            get { return battleScreen; }
        }
        
        private VisState _state;

        /// <summary>
        /// A new value is logged. If the battle screen exists, the state name is shown there, the
        /// elapsed timer is shown only in PlayerTurn, and the countdown panel is shown only in
        /// PlayerTurn with a positive turnTimeLimit. _rules is read only in the PlayerTurn case, so
        /// setting Idle before the rules arrive does not touch it.
        /// </summary>
        public VisState state
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                _state = value;
                Debug.Log("VisState=" + _state);

                if (battleScreen == null) return;
                battleScreen.battleStateText.text = state.ToString();
                battleScreen.timerText.gameObject.SetActive(_state == VisState.PlayerTurn);
                battleScreen.playerTurnTimerGO.SetActive(_state == VisState.PlayerTurn && _rules.turnTimeLimit > 0);
            }
        }

        /// <summary>
        /// Local ticks minus the timestamp of the most recent timed event. It is added to event
        /// timestamps to place them on the local clock.
        /// </summary>
        private long _serverTimeOffset = 0;
        public DateTime turnStartTime;

        /// <summary>
        /// Taken from the battle start data. It is null before BattleStarted and after Dispose.
        /// </summary>
        private BattleRules _rules;
        
        public enum VisState
        {
            NotInit,
            Idle,
            PlayerTurn,
            ShowTurn,
            Disposed,
        }

        /// <summary>
        /// Public entry point: stores the simulation, then initializes, and throws if already
        /// initialized. The protected Initialize returns false while no simulation is set, so
        /// nothing is built before this call.
        /// </summary>
        public void Initialize(IGameSimulation simulation)
        {
            if (isInitialized) throw new InvalidOperationException();

            _gameSimulation = simulation;

            Initialize();
        }

        protected override bool Initialize()
        {
            if (_gameSimulation == null) return false;

            if (!base.Initialize()) return false;

            // Отклонение времени сервера от текущего клиентского
            _gameSimulation.eventMessenger.AddAnyEventListener(SyncTimeByEvent);

            // Интерфейс для доступа к игровым событиям, как к последовательному буферу, используется FIFO
            _gameEventListener = new GameEventListener(_gameSimulation);

            var mapObj = new GameObject("MapView");
            mapView = mapObj.AddComponent<MapView>();

            battleScreen = ScreenUIElement.Create<BattleScreen>("Duel/UI/BattleScreen", true);
            battleScreen.SetCurrentPlayerTurn(0, false);

            var playerViewManagerGO = new GameObject("PlayerViewManager");
            playerViewManager = playerViewManagerGO.AddComponent<PlayerViewManager>();
            playerViewManager.itemContainer = playerViewManagerGO.transform;
            playerViewManager.gameVisualization = this;

            var appPlayerControllerObj = new GameObject("AppPlayerController");
            // Only the controller is parented to this object. The map, player manager and screen
            // are separate objects that Dispose releases one by one.
            appPlayerControllerObj.transform.SetParent(transform);
            appPlayerController = appPlayerControllerObj.AddComponent<AppPlayerController>();
            appPlayerController.Initialize(this);
            
            // Setting state here also fills the battle state text, because battleScreen now
            // exists.
            state = VisState.Idle;

            return true;
        }

        // Синхронизировать время отстающих клиентов
        private void SyncTimeByEvent(IEvent e)
        {
            var timedEvent = e as GameEventBase;
            if (timedEvent == null) return;
            // Recomputed on every timed event, so it follows the latest one. Example: if local
            // ticks are 1,000 ahead of an event's timestamp, the offset becomes 1,000, and later
            // turn start times are shifted forward by 1,000 ticks.
            _serverTimeOffset = DateTime.Now.Ticks - timedEvent.timestamp;
        }

        protected override void Update()
        {
            if (state == VisState.PlayerTurn)
            {
                // Elapsed time is measured on the local clock against turnStartTime, which already
                // includes the server offset.
                var secondsElapsed = (float) (DateTime.Now - turnStartTime).TotalSeconds;
                battleScreen.timerText.text = VisUtils.FormatTime((int) secondsElapsed);
                if (appPlayerController.gameObject.activeSelf && _rules.turnTimeLimit > 0)
                {
                    // Only drawn while local controls are active. Example: with a 30-second limit
                    // and 12 seconds elapsed, the fill is (30 - 12) / 30 = 0.6, and it reaches 0
                    // at the limit.
                    battleScreen.playerTurnTimeProgressBar.fillAmount =
                        (_rules.turnTimeLimit - secondsElapsed) /
                        _rules.turnTimeLimit;
                }
                // Once the limit is passed while local controls are active, this branch logs a
                // warning every frame until the state changes.
                if (_rules.turnTimeLimit > 0 && _rules.turnTimeLimit - secondsElapsed <= 0 &&
                    appPlayerController.gameObject.activeSelf)
                {
                    Debug.LogWarning("EndTurn");
                }
            }

            // During a replay only the action queue advances and no events are popped, so later
            // events wait in the listener's FIFO until the replay ends.
            if (state == VisState.ShowTurn)
            {
                actionQueue.Update();
                return;
            }

            // At most one event is handled per frame, in arrival order.
            if (!_gameEventListener.haveEvents) return;

            GameEventBase gameEvent = _gameEventListener.PopEvent();
            if (gameEvent == null) throw new Exception();

            // The handlers rely on this order of events: battle start sets _rules and creates the
            // players that the later handlers use. An unknown event type throws instead of being
            // skipped.
            if (gameEvent is BattleStartedGameEvent)
                HandleBattleStartedEvent(gameEvent as BattleStartedGameEvent);
            else if (gameEvent is RoundStartedGameEvent)
                HandleRoundStartedEvent(gameEvent as RoundStartedGameEvent);
            else if (gameEvent is PlayerTurnStartedGameEvent)
                HandlePlayerTurnStartedEvent(gameEvent as PlayerTurnStartedGameEvent);
            else if (gameEvent is PlayerTurnFinishedGameEvent)
                HandlePlayerTurnFinishedEvent(gameEvent as PlayerTurnFinishedGameEvent);
            else if (gameEvent is PlayerRoundFinishedGameEvent)
                HandlePlayerRoundFinishedEvent(gameEvent as PlayerRoundFinishedGameEvent);
            else if (gameEvent is RoundFinishedGameEvent)
                HandleRoundFinishedEvent(gameEvent as RoundFinishedGameEvent);
            else if (gameEvent is BattleFinishedGameEvent)
                HandleBattleFinishedEvent(gameEvent as BattleFinishedGameEvent);
            else throw new Exception("Unknown event " + gameEvent.GetType().Name);
        }

        private void HandleBattleStartedEvent(BattleStartedGameEvent gameEvent)
        {
            // The cast assumes Duel GameData. The rules are kept for the turn timer.
            var data = gameEvent.gameData as GameData;
            _rules = data.rules;

            if (data.playerList != null)
            {
                foreach (var playerData in data.playerList.Values)
                {
                    Debug.Log(playerData.id + " " + playerData.userId + " " + playerData.userName);
                    // The left player's id selects the A health panel, and any other id gets the B
                    // panel.
                    var healthUI = playerData.id == MagicNumbers.leftPlayerId
                        ? battleScreen.playerAHealth
                        : battleScreen.playerBHealth;
                    playerViewManager.CreatePlayer(playerData, this, healthUI);
                }
            }

            // Finds the view whose user id matches this device's user. If the controller ends up
            // without a player, the hiding loop below is skipped and every avatar stays visible.
            appPlayerController.InitPlayer(
                playerViewManager.GetPlayerByUserId(ClientApplication.instance.appUser.userId));
            if (appPlayerController.player != null)
            {
                // Скыть всех кроме игрока за текущим устройством
                foreach (var playerItem in playerViewManager.items)
                {
                    if (appPlayerController.player.id != playerItem.Key)
                        playerItem.Value.avatarGO.SetActive(false);
                }
            }
            
            // Both names are read directly, so the player list must contain both the left and the
            // right id at this point.
            battleScreen.playerAName.text = playerViewManager.GetPlayer(MagicNumbers.leftPlayerId).userName;
            battleScreen.playerBName.text = playerViewManager.GetPlayer(MagicNumbers.rightPlayerId).userName;
            battleScreen.roundNumText.text = "Round " + data.roundNum;

            mapView.SetDefaultHighlightMode();
        }

        private void HandleRoundStartedEvent(RoundStartedGameEvent gameEvent)
        {
            battleScreen.roundNumText.text = "Round " + gameEvent.roundNum;
            playerViewManager.OnRoundStarted(gameEvent);
        }

        private void HandlePlayerTurnStartedEvent(PlayerTurnStartedGameEvent gameEvent)
        {
            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, true);

            // The server timestamp is moved onto the local clock. Example: timestamp 5,000 with
            // offset 200 gives a turn start at tick 5,200.
            turnStartTime = new DateTime(gameEvent.timestamp + _serverTimeOffset);

            // Only the local player's own turn enables controls and PlayerTurn. The other player's
            // turn goes to Idle, which hides the timer.
            if (appPlayerController.player != null && gameEvent.playerId == appPlayerController.player.id)
            {
                mapView.SetDefaultHighlightMode();
                ActivatePlayerControls();
            }
            else
            {
                mapView.SetDefaultHighlightMode();
                state = VisState.Idle;
            }
        }

        private void HandlePlayerTurnFinishedEvent(PlayerTurnFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, false);
            // The cast assumes a Duel PlayerTurnResult. ShowTurn requires Idle, which
            // DeactivatePlayerControls has just set, so this order must be kept.
            var playerTurnResult = gameEvent.turnResult as PlayerTurnResult;

            ShowTurn(playerTurnResult.actionList);
        }

        private void HandlePlayerRoundFinishedEvent(PlayerRoundFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            mapView.SetDefaultHighlightMode();
            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, false);
            state = VisState.Idle;
        }

        private void HandleRoundFinishedEvent(RoundFinishedGameEvent gameEvent)
        {
            // Appends a period to the round text. The battle-finished handler builds its message
            // from this text.
            battleScreen.roundNumText.text = "Round " + gameEvent.roundNum + ".";
        }

        private void HandleBattleFinishedEvent(BattleFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            mapView.SetDefaultHighlightMode();
            // Prefixes the winner to the current round text. Example: "Round 3." becomes "Player 2
            // won in Round 3.".
            var battleResult = gameEvent.battleResult as GameResult;
            battleScreen.roundNumText.text =
                "Player " + battleResult.winnerPlayerId + " won in " + battleScreen.roundNumText.text;
            state = VisState.Idle;
            // When the result window invokes the callback, a clone of the finished event is raised
            // on this object's own messenger.
            GameResultWindow.Create(battleResult, this, () =>
            {
                eventMessenger.Raise(gameEvent.MakeClone());
            });
        }

        /// <summary>
        /// The controller's GameObject active flag is the local-input switch that Update also
        /// checks for the timer.
        /// </summary>
        private void ActivatePlayerControls()
        {
            Debug.Log("ActivatePlayerControls " + appPlayerController.player.hasAttacked);
            appPlayerController.gameObject.SetActive(true);
            state = VisState.PlayerTurn;
        }

        private void DeactivatePlayerControls()
        {
            Debug.Log("DeactivatePlayerControls");
            appPlayerController.gameObject.SetActive(false);
            state = VisState.Idle;
        }

        /// <summary>
        /// Stamps the command with the battle id, turns off local input before queueing the command
        /// on the simulation, and gets its outcome back later as game events.
        /// </summary>
        public void SendPlayerTurn(GameCommandBase commandData)
        {
            commandData.roomId = _gameSimulation.battleId;
            DeactivatePlayerControls();
            _gameSimulation.AddGameCommand(commandData, null);
        }

        private void ShowTurn(List<GameActionData> actionDataList)
        {
            // Requires Idle and a non-empty action list. An empty list throws.
            if (state != VisState.Idle) throw new InvalidOperationException(state.ToString());
            if (actionDataList.Count == 0) throw new NotImplementedException();

            actionQueue = new ActionQueue(this);
            // Both listeners are removed again before the queue is disposed, in the complete
            // handler, the fail handler and Dispose.
            actionQueue.eventMessenger.AddListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.AddListener((int) TaskEventType.Fail, OnActionQueueFailed);

            actionQueue.HandleActions(actionDataList);

            // ShowTurn is set only after HandleActions returns, and OnActionQueueComplete requires
            // ShowTurn. The queue must therefore not report completion from inside HandleActions.
            state = VisState.ShowTurn;
        }

        private void OnActionQueueComplete(IEvent @event)
        {
            if (actionQueue == null) throw new InvalidOperationException();
            if (state != VisState.ShowTurn) throw new InvalidOperationException();
            state = VisState.Idle;
            // Clears the turn marker for both players once the replay ends.
            battleScreen.SetCurrentPlayerTurn(0, false);
            
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnActionQueueFailed);
            actionQueue.Dispose();
            actionQueue = null;

            state = VisState.Idle;
        }

        private void OnActionQueueFailed(IEvent @event)
        {
            if (actionQueue == null) throw new InvalidOperationException();
            // The fail event is cast to TaskEvent to log the failing task. The state returns to
            // Idle without checking for ShowTurn.
            var taskEvent = (TaskEvent) @event;
            Debug.LogError("Task failed: " + taskEvent.task);

            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnActionQueueFailed);
            actionQueue.Dispose();
            actionQueue = null;

            state = VisState.Idle;
        }

        /// <summary>
        /// Tears down the action queue, controller, player views, screen, map and event listener,
        /// then unsubscribes the time sync. _gameSimulation is dereferenced without a null check,
        /// so it must still be set when Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            if (isDisposed) return;

            if (actionQueue != null)
            {
                actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnActionQueueComplete);
                actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnActionQueueFailed);
                actionQueue.Dispose();
                actionQueue = null;
            }
            if (appPlayerController != null)
            {
                appPlayerController.Dispose();
                appPlayerController = null;
            }
            if (playerViewManager != null)
            {
                playerViewManager.Dispose();
                playerViewManager = null;
            }
            if (battleScreen != null)
            {
                battleScreen.Dispose();
                battleScreen = null;
            }
            if (mapView != null)
            {
                mapView.Dispose();
                mapView = null;
            }
            if (_gameEventListener != null)
            {
                _gameEventListener.Dispose();
                _gameEventListener = null;
            }

            _gameSimulation.eventMessenger.RemoveAnyEventListener(SyncTimeByEvent);

            _rules = null;
            _gameSimulation = null;
            
            // battleScreen is null by now, so the state setter only logs Disposed.
            state = VisState.Disposed;

            base.Dispose();
        }
    }
}
