/*
 * Drives the client-side battle view from the events a game simulation produces.
 * Initialize(simulation, staticData) stores both, builds the map, battle screen, unit and player
 * managers, selection indicator and player controller, and then sets the state to Idle. When no
 * turn is being shown, each Update pops at most one queued event and routes it by type to a
 * handler. A finished turn is replayed through an ActionQueue while the state is ShowTurn, and
 * completion or failure of that queue returns the state to Idle. Player controls are active only
 * in PlayerTurn, and every simulation event refreshes the offset used to turn server timestamps
 * into local time.
 */
using Framework.Common;
using Framework.Common.Tasks;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameVis.Heroes.Map;
using GameVis.Heroes.Units;
using GameVis.Heroes.Actions;
using Games.Heroes.Core.Data.Actions;
using Games.Heroes.Core.Data.Static;
using ClientFramework;
using ClientFramework.App;
using ClientFramework.Battles;
using ClientFramework.UI.Screens;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using GameVis.Heroes.UI;
using Games.Common.Data.Events;
using GameVis.Heroes.Controls;
using GameVis.Heroes.UI.Windows;

namespace GameVis.Heroes
{
    public class GameVisualization : GameVisualizationBase
    {
        public MapView mapView;
        public UnitViewManager unitViewManager;
        public PlayerViewManager playerViewManager;
        public BattleScreen battleScreen;
        public GameObject selectionIndicatorGO;

        IGameSimulation _gameSimulation;
        /// <summary>
        /// Queue of pending simulation events; Update reads it one event per frame, and only
        /// outside ShowTurn.
        /// </summary>
        GameEventListener _gameEventListener;

        public StaticGameData staticData { get; private set; }

        public override ScreenUIElement screen
        {
            get
            {
                return battleScreen;
            }
        }
        public ActionQueue actionQueue { get; private set; }
        public AppPlayerController appPlayerController { get; private set; }

        /// <summary>
        /// Backing field for state; it starts at NotInit, the enum's first value, until Initialize
        /// sets Idle.
        /// </summary>
        VisState _state;
        public VisState state
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state == value) return;
                _state = value;
                Debug.Log("VisState=" + _state);

                // Dispose clears battleScreen before it sets Disposed, so in that case the UI
                // update below is skipped.
                if (battleScreen == null) return;

                battleScreen.battleStateText.text = state.ToString();
                battleScreen.timerText.gameObject.SetActive(_state == VisState.PlayerTurn);
                // The turn progress bar is shown only during the local player's turn and only when
                // the rules set a positive time limit.
                battleScreen.playerTurnTimerGO.SetActive(_state == VisState.PlayerTurn && _rules.turnTimeLimit > 0);
            }
        }

        public enum VisState
        {
            NotInit,
            Idle,
            PlayerTurn,

            ShowTurn,

            Disposed
        }

        /// <summary>
        /// Local ticks minus the timestamp of the latest simulation event. Adding it to a server
        /// timestamp gives local time: if local ticks are 1000 and an event has timestamp 900, the
        /// offset is 100, and a later timestamp of 950 maps to 1050.
        /// </summary>
        long _serverTimeOffset;
        public DateTime turnStartTime;

        /// <summary>
        /// Rules taken from the battle data when the battle starts; turnTimeLimit from here drives
        /// the timer bar and the timeout check.
        /// </summary>
        BattleRules _rules;

        /// <summary>
        /// Builds nothing and returns false until both the simulation and the static data are set,
        /// so it only proceeds once the public overload has supplied them.
        /// </summary>
        protected override bool Initialize()
        {
            if (_gameSimulation == null || staticData == null)
            {
                return false;
            }

            if (!base.Initialize())
            {
                return false;
            }

            // Subscribes to every simulation event, not only game events, so SyncTimeByEvent
            // itself filters by type.
            _gameSimulation.eventMessenger.AddAnyEventListener(SyncTimeByEvent);

            _gameEventListener = new GameEventListener(_gameSimulation);

            var gameGO = new GameObject("MapView");
            mapView = gameGO.AddComponent<MapView>();
            mapView.Initialize(this);

            battleScreen = ScreenUIElement.Create<BattleScreen>("Heroes/UI/BattleScreen", true);
            battleScreen.SetCurrentPlayerTurn(0, false);

            gameGO = new GameObject("UnitViewManager");
            unitViewManager = gameGO.AddComponent<UnitViewManager>();
            unitViewManager.itemContainer = gameGO.transform;
            unitViewManager.gameVisualization = this;

            gameGO = new GameObject("PlayerViewManager");
            playerViewManager = gameGO.AddComponent<PlayerViewManager>();
            playerViewManager.itemContainer = gameGO.transform;
            playerViewManager.gameVisualization = this;

            selectionIndicatorGO = GameObject.Instantiate(Resources.Load<GameObject>("Heroes/SelectionIndicator"));
            selectionIndicatorGO.SetActive(false);

            // The controller object is parented under this visualization, while the other views
            // are created at scene root.
            gameGO = new GameObject("AppPlayerController");
            gameGO.transform.SetParent(this.transform);
            appPlayerController = gameGO.AddComponent<AppPlayerController>();
            appPlayerController.Initialize(this);

            state = VisState.Idle;

            return true;
        }

        /// <summary>
        /// Throws if already initialized; if either argument is null, the protected Initialize
        /// returns false and nothing is built.
        /// </summary>
        public void Initialize(IGameSimulation simulation, StaticGameData staticGameData)
        {
            if (isInitialized)
            {
                throw new InvalidOperationException();
            }

            staticData = staticGameData;

            _gameSimulation = simulation;

            Initialize();
        }

        protected override void Update()
        {
            if (state == VisState.PlayerTurn)
            {
                // Elapsed seconds are measured on the local clock from turnStartTime, which was
                // already converted from server time.
                float turnElapsedTime = (float)(DateTime.Now - turnStartTime).TotalSeconds;

                battleScreen.timerText.text = VisUtils.FormatTime((int)turnElapsedTime);

                if (appPlayerController.gameObject.activeSelf && _rules.turnTimeLimit > 0)
                {
                    // Fraction of time left: with a 60-second limit and 15 seconds elapsed, (60 -
                    // 15) / 60 gives 0.75.
                    battleScreen.playerTurnTimeProgressBar.fillAmount = (_rules.turnTimeLimit - turnElapsedTime) / _rules.turnTimeLimit;
                }

                // Once the remaining time reaches zero while controls are active, a warning is
                // logged on every frame of the turn.
                if (_rules.turnTimeLimit > 0 && _rules.turnTimeLimit - turnElapsedTime <= 0f && appPlayerController.gameObject.activeSelf)
                {
                    Debug.LogWarning("EndTurn");
                }
            }

            // While a turn is being replayed, queued events wait, so each later event is handled
            // only after the action queue has finished.
            if (state == VisState.ShowTurn)
            {
                actionQueue.Update();
            }
            else
            {
                if (_gameEventListener.haveEvents)
                {
                    GameEventBase gameEvent = _gameEventListener.PopEvent();

                    if (gameEvent == null)
                    {
                        // haveEvents was true, so a null event breaks the listener's contract and
                        // is treated as an error.
                        throw new Exception();
                    }

                    if (gameEvent is BattleStartedGameEvent)
                    {
                        HandleBattleStartedEvent(gameEvent as BattleStartedGameEvent);
                    }
                    else if (gameEvent is RoundStartedGameEvent)
                    {
                        HandleRoundStartedEvent(gameEvent as RoundStartedGameEvent);
                    }
                    else if (gameEvent is PlayerTurnStartedGameEvent)
                    {
                        HandlePlayerTurnStartedEvent(gameEvent as PlayerTurnStartedGameEvent);
                    }
                    else if (gameEvent is PlayerTurnFinishedGameEvent)
                    {
                        HandlePlayerTurnFinishedEvent(gameEvent as PlayerTurnFinishedGameEvent);
                    }
                    else if (gameEvent is PlayerRoundFinishedGameEvent)
                    {
                        HandlePlayerRoundFinishedEvent(gameEvent as PlayerRoundFinishedGameEvent);
                    }
                    else if (gameEvent is RoundFinishedGameEvent)
                    {
                        HandleRoundFinishedEvent(gameEvent as RoundFinishedGameEvent);
                    }
                    else if (gameEvent is BattleFinishedGameEvent)
                    {
                        HandleBattleFinishedEvent(gameEvent as BattleFinishedGameEvent);
                    }
                    else
                    {
                        // An event type with no handler throws and stops this frame's processing.
                        throw new Exception("Unknown event " + gameEvent.GetType().Name);
                    }
                }
            }
        }

        void SyncTimeByEvent(IEvent e)
        {
            GameEventBase ge = e as GameEventBase;
            // Events that are not game events carry no timestamp and leave the offset unchanged.
            if (ge == null) return;
            _serverTimeOffset = DateTime.Now.Ticks - ge.timestamp;
        }

        void HandleBattleStartedEvent(BattleStartedGameEvent gameEvent)
        {
            GameData battleData = gameEvent.gameData as GameData;
            _rules = battleData.rules;

            if (battleData.playerList != null)
            {
                foreach (var player_data in battleData.playerList.Values)
                {
                    Debug.Log(player_data.id + " " + player_data.userId + " " + player_data.userName);
                    playerViewManager.CreatePlayer(player_data, this);
                }
            }

            // Binds the controller to the player whose userId matches the signed-in app user; this
            // must follow player creation, and the unit loop and highlighting below rely on it.
            appPlayerController.InitPlayer(playerViewManager.GetPlayerByUserId(ClientApplication.instance.appUser.userId));
            
            if (battleData.units != null)
            {
                foreach (var unit_data in battleData.units.Values)
                {
                    UnitView unit = unitViewManager.CreateUnit(unit_data);
                    // Copies whether each unit already acted, so highlighting shows it as
                    // inactive.
                    unit.hasTurned = unit_data.hasTurned;
                }
            }

            battleScreen.playerAName.text = playerViewManager.GetPlayer(MagicNumbers.leftPlayerId).userName;
            battleScreen.playerBName.text = playerViewManager.GetPlayer(MagicNumbers.rightPlayerId).userName;
            battleScreen.roundNumText.text = "Round " + battleData.roundNum;

            // Runs after units and the local player are known, because default highlighting reads
            // unit positions and the controller's player id.
            mapView.SetDefaultHighlightMode();
        }

        void HandleRoundStartedEvent(RoundStartedGameEvent gameEvent)
        {
            battleScreen.roundNumText.text = "Round " + gameEvent.roundNum;

            playerViewManager.OnRoundStarted(gameEvent);
            unitViewManager.OnRoundStarted(gameEvent);
        }

        void HandlePlayerTurnStartedEvent(PlayerTurnStartedGameEvent gameEvent)
        {
            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, true);

            // Converts the server turn-start timestamp to local time with the offset from the
            // latest event.
            turnStartTime = new DateTime(gameEvent.timestamp + _serverTimeOffset);

            if (gameEvent.playerId == appPlayerController.player.id)
            {
                mapView.SetDefaultHighlightMode();
                ActivatePlayerControls();

                battleScreen.placeQuotePanel.SetActive(true);
                battleScreen.placeQuoteValueText.text = appPlayerController.player.placeQuote.ToString();
                // The place-quote panel is tinted green when placements remain and white when the
                // quota is zero.
                battleScreen.placeQuotePanelBackground.color = (appPlayerController.player.placeQuote > 0) ? new Color(0.5f, 1f, 0.5f, 0.5f) : new Color(1f, 1f, 1f, 0.5f);
            }
            else
            {
                mapView.SetDefaultHighlightMode();
                // Another player's turn leaves this client idle, with its controls not enabled
                // here.
                state = VisState.Idle;
            }
        }

        void HandlePlayerTurnFinishedEvent(PlayerTurnFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            battleScreen.placeQuotePanel.SetActive(false);

            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, false);

            // Controls are deactivated first, which sets Idle, because ShowTurn throws unless the
            // state is Idle.
            PlayerTurnResult turnResult = gameEvent.turnResult as PlayerTurnResult;

            ShowTurn(turnResult.actionList);
        }

        void HandlePlayerRoundFinishedEvent(PlayerRoundFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            mapView.SetDefaultHighlightMode();

            battleScreen.SetCurrentPlayerTurn(gameEvent.playerId, false);

            state = VisState.Idle;
        }

        void HandleRoundFinishedEvent(RoundFinishedGameEvent gameEvent)
        {
            battleScreen.roundNumText.text = "Round " + gameEvent.roundNum + ".";
        }

        void HandleBattleFinishedEvent(BattleFinishedGameEvent gameEvent)
        {
            DeactivatePlayerControls();
            mapView.SetDefaultHighlightMode();

            GameResult res = gameEvent.battleResult as GameResult;
            // Prefixes the current round text, for example "Player 1 won in Round 3.".
            battleScreen.roundNumText.text = "Player " + res.winnerPlayerId + " won in " + battleScreen.roundNumText.text;

            state = VisState.Idle;

            // The callback given to the result window raises a clone of the finish event on this
            // visualization's messenger.
            GameResultWindow.Create(res, this,
                () => 
                { 
                    eventMessenger.Raise(gameEvent.MakeClone());
                });
        }

        void ActivatePlayerControls()
        {
            Debug.Log("ActivatePlayerControls " + appPlayerController.gameObject.activeSelf);
            appPlayerController.gameObject.SetActive(true);
            // Enabling the controller's GameObject is what lets its input run, and PlayerTurn
            // starts the turn timer display.
            state = VisState.PlayerTurn;
        }

        void DeactivatePlayerControls()
        {
            Debug.Log("DeactivatePlayerControls");
            // Hides the selection indicator and disables the controller object, so no input is
            // handled until the next activation.
            selectionIndicatorGO.SetActive(false);
            appPlayerController.gameObject.SetActive(false);
            state = VisState.Idle;
        }

        /// <summary>
        /// Stamps the command with the simulation's battle id and disables controls before the
        /// command is queued, so input stops as soon as a turn is sent.
        /// </summary>
        public void SendPlayerTurn(GameCommandBase commandData)
        {
            commandData.roomId = _gameSimulation.battleId;
            DeactivatePlayerControls();
            _gameSimulation.AddGameCommand(commandData, null);
        }

        void ShowTurn(List<GameActionData> actionDataList)
        {
            // Requires the Idle state and a non-empty action list; either violation throws instead
            // of starting a replay.
            if (state != VisState.Idle)
            {
                throw new InvalidOperationException(state.ToString());
            }

            if (actionDataList.Count == 0)
            {
                throw new InvalidOperationException();
            }

            // A new queue is built for each turn, and both listeners are attached before the
            // actions are handed over.
            actionQueue = new ActionQueue(this);
            actionQueue.eventMessenger.AddListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.AddListener((int) TaskEventType.Fail, OnActionQueueFailed);
            
            actionQueue.HandleActions(actionDataList);
            
            state = VisState.ShowTurn;
        }

        void OnActionQueueComplete(IEvent e)
        {
            // Completion is only valid while a queue exists and a turn is being shown; otherwise
            // it throws.
            if (actionQueue == null) throw new InvalidOperationException();
            if (state != VisState.ShowTurn) throw new InvalidOperationException();

            state = VisState.Idle;
            battleScreen.SetCurrentPlayerTurn(0, false);

            // Listeners are removed before Dispose so the disposed queue no longer calls back into
            // this object.
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnActionQueueFailed);
            actionQueue.Dispose();
            actionQueue = null;

            state = VisState.Idle;
        }
        /// <summary>
        /// On failure it logs the failed task and resets to Idle without checking the current
        /// state.
        /// </summary>
        void OnActionQueueFailed(IEvent e)
        {
            if (actionQueue == null) throw new InvalidOperationException();

            TaskEvent te = (TaskEvent)e;
            Debug.LogError("Task failed: " + te.task);

            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnActionQueueComplete);
            actionQueue.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnActionQueueFailed);
            actionQueue.Dispose();
            actionQueue = null;
            state = VisState.Idle;
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            // Tears down in order: the action queue, the controller, both managers, the screen,
            // the map, the indicator and the event listener, then the time-sync subscription.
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

            if (unitViewManager != null)
            {
                unitViewManager.Dispose();
                unitViewManager = null;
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

            if (selectionIndicatorGO != null)
            {
                GameObject.Destroy(selectionIndicatorGO);
                selectionIndicatorGO = null;
            }

            if (_gameEventListener != null)
            {
                _gameEventListener.Dispose();
                _gameEventListener = null;
            }

            _gameSimulation.eventMessenger.RemoveAnyEventListener(SyncTimeByEvent);
            _gameSimulation = null;

            _rules = null;

            // battleScreen is already null here, so setting Disposed only updates the state and
            // logs it.
            state = VisState.Disposed;

            base.Dispose();
        }
    }
}
