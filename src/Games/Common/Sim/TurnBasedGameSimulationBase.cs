/*
 * Drives a turn-based battle as a state machine. Initialize moves the state from NotInit to
 * WaitStart, and Start raises the battle-start event and opens round 1. Each round walks players
 * through CanTurn until none can act. Commands queued by AddGameCommand are consumed one per
 * Update while the state is ProcessCommand. An empty queue hands control to NextStep, which either
 * starts the next turn in WaitCommands or ends the round so that the next Update opens a new one.
 * Every transition raises an event through eventMessenger, built by whatever CreateEventBuilder
 * returns.
 */
using System;
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Framework.Photon.Data.Battle;
using System.Collections.Generic;

namespace Games.Common.Sim
{
	public abstract class TurnBasedGameSimulationBase : IDisposable, IHaveEvents, IGameSimulation
	{
		public string battleId { get; private set; }

		public long timeOffset{ get{ return 0; } }

		private GameState __state;
		public GameState state
		{
			get
			{
				return __state;
			}
			set
			{
				// Assigning the current value does nothing, so only real transitions are logged.
				if( __state == value )
				{
					return;
				}
				
				__state = value;
				
				DebugUtils.Log( "GameState=" + __state, DebugType.Default );
			}
		}

		public bool isDisposed
		{
			get
			{
				// Disposal is read from state, so setting state to Disposed anywhere makes this
				// true.
				return this.state == GameState.Disposed;
			}
		}
		
		public int roundNum { get; protected set; }

		public PlayerManager playerManager;

		public PlayerBase currentPlayerTurn;

		public BattleResultBase battleResult { get; protected set; }

		public EventMessenger eventMessenger { get; private set; }

		protected TurnBasedGameEventBuilderBase _eventBuilder;

		protected DateTime _turnStartTime;

		/// <summary>
		/// Lock tokens are kept in a list rather than a set. An object locked twice needs two
		/// Unlock calls before IsLocked returns false.
		/// </summary>
		private List< object > _locks = new List< object >();

		public abstract GameDataBase GetGameData();

		public TurnBasedGameSimulationBase( string battleId )
		{
			this.battleId = battleId;
			this.eventMessenger = new EventMessenger();
            this.playerManager = new PlayerManager( this );
        }

		public void Lock( object lockObj )
		{
			_locks.Add( lockObj );
		}

		public void Unlock( object lockObj )
		{
			_locks.Remove( lockObj );
		}
		
		public bool IsLocked()
		{
			return 0 < _locks.Count;
		}

		public virtual void Initialize( BattleDescriptionBase battleDescription )
		{
			// The builder is created before the state check, so a repeated Initialize call
			// replaces the builder and then throws.
			_eventBuilder = CreateEventBuilder();

            if( this.state != GameState.NotInit )
			{
				throw new InvalidOperationException();
			}
			
			DebugUtils.Log( "GameSimulation.Initialize", DebugType.Default );

            this.state = GameState.WaitStart;
		}

        protected virtual TurnBasedGameEventBuilderBase CreateEventBuilder()
        {
            return new TurnBasedGameEventBuilderBase(this);
        }

		public void Start()
		{
			if( this.state != GameState.WaitStart )
			{
				throw new InvalidOperationException( this.state.ToString() );
			}
			
			// Resetting to 0 lets StartNewRound's increment make the first round number 1.
			this.roundNum = 0;
			// The battle-start event is raised before the first round's start event. StartNewRound
			// accepts the WaitStart state that Initialize set.
			this.eventMessenger.Raise( _eventBuilder.CreateBattleStartedEvent() );
			StartNewRound();
		}

		public void Finish()
		{
			// Callers must assign battleResult before calling Finish.
			if( this.battleResult == null )
			{
				throw new Exception();
			}

            // The state changes before the event is raised, so listeners already see Finished.
            this.state = GameState.Finished;
			this.eventMessenger.Raise( _eventBuilder.CreateBattleFinishedEvent() );
		}

        public virtual void Update()
		{
            // While any lock is held, no command is consumed and no round advances.
            if( IsLocked() )
			{
				return;
			}

			if( this.state == GameState.ProcessCommand )
			{
				if( 0 < _gameCommands.Count )
				{
					// Only one command is handled per Update, taken from the front in arrival
					// order.
					var command = _gameCommands[ 0 ];
					_gameCommands.RemoveAt( 0 );
					ProcessGameCommand( command );
				}
				else
				{
					// Once the queue is empty, control moves on to the next player or to the round
					// end.
					NextStep();
				}
			}

            // This is checked after command handling, so a round that ends during this Update is
            // restarted in the same call.
            if( this.state == GameState.RoundEnd )
			{
				StartNewRound();
			}
		}

        protected virtual void StartNewRound()
		{
            // A round can only open from WaitStart (the first round) or RoundEnd (later rounds).
            if( this.state != GameState.WaitStart && 
                this.state != GameState.RoundEnd )
			{
                throw new InvalidOperationException( "state=" + this.state );
			}
			
			this.roundNum++;
            // Commands still queued from the previous round are dropped.
            this._gameCommands.Clear();
            this.eventMessenger.Raise( _eventBuilder.CreateRoundStartedEvent() );
			this.currentPlayerTurn = this.playerManager.GetPlayerWithTurns();
			NextStep();
        }

        protected virtual void FinishCurrentRound()
		{
			this.state = GameState.RoundEnd;
			this.eventMessenger.Raise( _eventBuilder.CreateRoundFinishedEvent() );
		}

        protected virtual void NextStep()
        {
            // The end check runs first, so a finished battle raises no further turn events.
            if (CheckForEndBattle())
            {
                return;
            }

            DebugUtils.Log("NextStep " + this.state, DebugType.Default);

            var info = this.currentPlayerTurn;

            // A player who cannot act is marked endTurn and the search repeats through recursion.
            // It continues until some player can act or none is left, and the latter ends the
            // round.
            if (info.CanTurn() == false)
            {
                info.endTurn = true;

                this.currentPlayerTurn = this.playerManager.GetPlayerWithTurns();

                if (this.currentPlayerTurn != null)
                {
                    NextStep();
                }
                else
                {
                    FinishCurrentRound();
                }

                return;
            }
            
            // Commands are now awaited. AddGameCommand switches the state to ProcessCommand when
            // one arrives.
            this.state = GameState.WaitCommands;
            _turnStartTime = DateTime.Now;

            this.eventMessenger.Raise(_eventBuilder.CreatePlayerTurnStartedEvent());
        }

        protected virtual bool CheckForEndBattle()
        {
			return false;
        }

        /// <summary>
        /// Pending commands in FIFO order, cleared at each new round.
        /// </summary>
        private List< GameCommandBase > _gameCommands = new List< GameCommandBase >();
        
		public void AddGameCommand( GameCommandBase command, Action< bool > onCompleteCallback = null )
		{
			// Commands addressed to a different battle id are rejected with an exception.
			if( command.roomId != this.battleId )
			{
                throw new Exception(command.roomId + " " + command);
			}

			this._gameCommands.Add( command );

            // Commands that arrive in any other state are still queued with a warning. They are
            // processed only after a later transition reaches ProcessCommand, or they are cleared
            // by StartNewRound.
            if (this.state == GameState.WaitCommands)
            {
                this.state = GameState.ProcessCommand;
            }
            else
            {
                DebugUtils.LogWarning("AddGameCommand state=" + this.state, DebugType.Default);
            }
		}

		protected virtual void ProcessGameCommand( GameCommandBase command )
		{
			// Base validation only. Overrides call this first and then act on the command. A
			// command whose playerId is not the current player's throws.
			if( this.state != GameState.ProcessCommand )
			{
				throw new InvalidOperationException("state=" + this.state);
			}
			
			if (command.playerId != this.currentPlayerTurn.id)
			{
				throw new Exception( "command.playerId=" + command.playerId + " currentPlayerTurn=" + this.currentPlayerTurn.id);
			}
		}

		public virtual void Dispose()
		{
            // Repeated Dispose calls do nothing.
            if( this.state == GameState.Disposed )
			{
				return;
			}

            // State is set first, so isDisposed is already true during the rest of teardown.
            this.state = GameState.Disposed;
            this.currentPlayerTurn = null;
            this.battleResult = null;

            if( this.playerManager != null )
			{
                this.playerManager.Dispose();
                this.playerManager = null;
            }

			if( this.eventMessenger != null )
			{
				this.eventMessenger.Dispose();
				this.eventMessenger = null;
			}

			this._locks.Clear();
        }
	}
}
