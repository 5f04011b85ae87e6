/*
 * Plays one side of a duel automatically. It listens to every simulation event and starts a timer
 * when its own player's turn begins. Once Update finds more than two seconds have passed, it
 * submits a random command. If the current player has not attacked yet it attacks a random cell;
 * otherwise it asks to move to its own cell or a neighbouring one. The owner must call Update
 * regularly, and Dispose removes the event listener.
 */
using Framework.Common;
using Games.Duel.Sim;
using Games.Duel.Core.Data;
using Framework.GameCore.Data;
using Games.Duel.Core;
using Games.Duel.Core.Data.Commands;
using Framework.GameCore.Data.Events;
using System;

namespace Games.Duel.AI
{
    public class AIPlayerController
	{
		public int playerId { get; private set; }

        GameSimulation _gameSimulation;

        public AIPlayerController(int playerId, GameSimulation gameSimulation)
		{
			this.playerId = playerId;
            _gameSimulation = gameSimulation;
            _gameSimulation.eventMessenger.AddAnyEventListener(OnGameEvent);
		}
        
        private void OnGameEvent(IEvent gameEvent)
        {
            // A turn-started event for the other player leaves the timer unchanged.
            if (gameEvent is PlayerTurnStartedGameEvent)
            {
                HandlePlayerTurnStartedEvent(gameEvent as PlayerTurnStartedGameEvent);
            }
            else if (gameEvent is PlayerTurnFinishedGameEvent)
            {
				// Any player's turn-finished event disarms the timer.
				_turnStartTime = DateTime.MaxValue;
            }
        }

		/// <summary>
		/// DateTime.MaxValue means no turn is pending.
		/// </summary>
		DateTime _turnStartTime = DateTime.MaxValue;
		
		void HandlePlayerTurnStartedEvent( PlayerTurnStartedGameEvent gameEvent )
        {
			if( gameEvent.playerId == this.playerId )
			{
				// The simulation raises turn-started again after a move that did not end the turn,
				// which restarts the two-second wait.
				_turnStartTime = DateTime.Now;
            }
        }

		public void Update()
		{
			if( _turnStartTime == DateTime.MaxValue )
			{
				return;
			}
			
			if( ( DateTime.Now - _turnStartTime ).TotalSeconds > 2 )
			{
				// The timer is disarmed before acting, so each armed timer produces exactly one
				// command.
				_turnStartTime = DateTime.MaxValue;
				MakeTurn();
			}
		}

		void MakeTurn()
		{
			DebugUtils.Log( "AI MakeTurn " + playerId + " " + _gameSimulation.currentPlayerTurn.id, DebugType.Default );

            // Acts on the simulation's current player, cast to Player, rather than looking the
            // player up by playerId.
            var player = _gameSimulation.currentPlayerTurn as Player;
            var rnd = new System.Random();

            if (false == player.hasAttacked)
            {
                // Random.Next(n) returns 0 to n-1, so on the 3x3 board each coordinate is 0, 1 or
                // 2.
                var cell = new CellPoint(rnd.Next(MagicNumbers.cellXCount), rnd.Next(MagicNumbers.cellZCount));

                var attackCmd = new AttackGameCommand()
                {
                    roomId = _gameSimulation.battleId,
                    playerId = playerId,
                    targetCell = cell
                };

                _gameSimulation.AddGameCommand(attackCmd, null);
            }
            else
            {
                // Example: from (1,1) the id is 4, the candidates are [4, 1, 3, 5, 7], and one is
                // chosen uniformly, including the player's current cell.
                var posId = MagicNumbers.PointToCellId(player.position);
                var posIds = new System.Collections.Generic.List<int>();
                posIds.Add(posId);
                posIds.AddRange(MagicNumbers.cellNeighbours[posId]);
                var cell = MagicNumbers.CellIdToPoint(posIds[rnd.Next(posIds.Count)]);

                var moveCmd = new MoveGameCommand()
                {
                    roomId = _gameSimulation.battleId,
                    playerId = playerId,
                    position = cell
                };

                _gameSimulation.AddGameCommand(moveCmd, null);
            }
        }
        
        public void Dispose()
		{
            _gameSimulation.eventMessenger.RemoveAnyEventListener(OnGameEvent);
            _gameSimulation = null;
        }
	}
}
