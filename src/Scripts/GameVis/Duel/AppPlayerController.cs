/*
 * Turns the local player's mouse clicks into game commands. Initialize stores the visualization
 * and leaves the object inactive. InitPlayer sets the player; while the object is enabled, it
 * highlights the cells open for the next action, shows the surrender button and listens to it. A
 * left-button release over a cell sends an attack if the player has not attacked and the cell is
 * on the opponent's side. Otherwise it sends a move if the player has not moved and the cell is
 * the player's own cell or a listed neighbour of it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Games.Duel.Core;
using Framework.Common.Tasks;
using ClientFramework;
using Games.Duel.Core.Data.Commands;
using Framework.GameCore.Data;

namespace GameVis.Duel
{
	public class AppPlayerController : PumpBehaviour
	{
		GameVisualization _gameVisualization;

		public AppPlayerController()
		{
		}

		public PlayerView player { get; private set; }

		public void Initialize(GameVisualization gameVisualization)
		{
			_gameVisualization = gameVisualization;
			// The object starts inactive, so the highlighting and button hookup in OnEnable run
			// only when something turns it on later.
			gameObject.SetActive(false);

			Initialize();
		}

		public void InitPlayer(PlayerView player) {
			this.player = player;
		}

		protected override void OnEnable()
		{
			// Before InitPlayer there is nothing to highlight, and the surrender button is not
			// hooked up.
			if (player == null)
				return;

			// If the player has not attacked yet, the opponent's side is lit for attack, starting
			// from the opponent's last attack cell. If the player has attacked, the player's own
			// moves are lit from the current position.
			if (!player.hasAttacked) {
				PlayerView opponent = _gameVisualization.playerViewManager.GetPlayer (MagicNumbers.GetOpponentPlayerId (player.id));
				_gameVisualization.mapView.SetAttackHighlightMode (opponent.id, MagicNumbers.PointToCellId(opponent.lastAttackPosition));
			} else {
				_gameVisualization.mapView.SetMoveHighlightMode (player.id, MagicNumbers.PointToCellId(player.position));
			}

			_gameVisualization.battleScreen.surrenderButton.onClick.AddListener(OnSurrenderButtonClick);
			_gameVisualization.battleScreen.surrenderButton.gameObject.SetActive(true);
		}

		protected override void OnDisable()
		{
			// Covers a disable that happens before Initialize or after Dispose, when there is no
			// visualization to reach.
			if (_gameVisualization == null)
			{
				return;
			}

			// Removing the listener here pairs with the AddListener in OnEnable, so repeated
			// enable cycles do not stack click handlers.
			_gameVisualization.battleScreen.surrenderButton.onClick.RemoveListener(OnSurrenderButtonClick);
			_gameVisualization.battleScreen.surrenderButton.gameObject.SetActive(false);
		}

		void OnSurrenderButtonClick()
		{
			var gameCommand = new SurrenderGameCommand
			{
				playerId = player.id
			};

			_gameVisualization.SendPlayerTurn(gameCommand);
		}

		protected override void Update()
		{
			if (Input.GetMouseButtonUp(0))
			{
				var cell = _gameVisualization.mapView.GetCellUnderMouse();
				if (cell != null)
				{
					OnCellClick(cell);
				}
			}
		}

		void OnCellClick(CellView cellView)
		{
			var targetCell = MagicNumbers.CellIdToPoint(cellView.cellId);

			// attack
			if (!player.hasAttacked && cellView.playerId == MagicNumbers.GetOpponentPlayerId(player.id))
			{
				var gameCommand = new AttackGameCommand
				{
					playerId = player.id,
					targetCell = targetCell,
				};

				_gameVisualization.SendPlayerTurn(gameCommand);
				return;
			}

			//move
			if (!player.hasMoved && cellView.playerId == player.id)
			{
				int playerCellId = MagicNumbers.PointToCellId(player.position);
				// A move is allowed to the current cell or to a cell in the neighbour list of the
				// current cell id. Any other cell on the player's side sends nothing.
				if (playerCellId == cellView.cellId || MagicNumbers.cellNeighbours[playerCellId].Contains (cellView.cellId))
				{
					var gameCommand = new MoveGameCommand
					{
						playerId = player.id,
						position = targetCell
					};

					_gameVisualization.SendPlayerTurn(gameCommand);
					return;
				}
			}
		}

		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			_gameVisualization = null;
			base.Dispose();
		}
	}
}
