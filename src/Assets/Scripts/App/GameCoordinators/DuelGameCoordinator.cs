/*
 * Supplies the Duel game to the generic battle code. It describes the app user as a player and
 * builds the Duel simulation from a battle description. It puts a visualization of that simulation
 * on a new GameObject. It can also assemble a battle description pitting the user against an AI.
 */
using ClientFramework.Battles;
using Framework.GameCore;
using Framework.Photon.Data.Battle;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using UnityEngine;

namespace App.GameCoordinators
{
	public class DuelGameCoordinator : GameCoordinatorBase
	{
		public DuelGameCoordinator()
		{
			gameType = MagicNumbers.gameType;
		}

		public override PlayerDescriptionBase GetPlayerDescription()
		{
			var user = HopApplication.instance.appUser;
			return new PlayerDescriptionBase
			{
				userId = user.userId,
				userName = user.socialData.screenName,
				type = PlayerType.Player
			};
		}

		public override IGameSimulation CreateGameSimulation(string battleId, BattleDescriptionBase battleDescription)
		{
			var simulation = new Games.Duel.Sim.GameSimulation(battleId);
			simulation.Initialize(battleDescription);
			return simulation;
		}

		public override GameVisualizationBase CreateGameVisualization(IGameSimulation simulation, BattleDescriptionBase battleDescription)
		{
			var go = new GameObject("GameVisualization");
			var visualization = go.AddComponent<GameVis.Duel.GameVisualization>();
			visualization.Initialize(simulation);
			return visualization;
		}

		// The user against an AI player.
		public BattleDescriptionBase CreatePveBattleDescription()
		{
			var player = GetPlayerDescription();
			// The AI's fixed userId "ai" is also its key in players. A user whose own id is "ai"
			// would therefore be overwritten by the AI entry.
			var ai = new PlayerDescriptionBase { userId = "ai", userName = "AI", type = PlayerType.AI };

			var battleDescription = new BattleDescriptionBase
			{
				gameType = gameType,
				rules = new BattleRules { turnTimeLimit = 60 }
			};
			battleDescription.players[player.userId] = player;
			battleDescription.players[ai.userId] = ai;
			return battleDescription;
		}
	}
}
