/*
 * Supplies the Heroes game to the generic battle code. Both the simulation and the visualization
 * receive the StaticGameData stored under this game type. The player description carries the
 * user's current army as pocket units. CreatePveBattleDescription sets that player against a clone
 * of the same description marked as AI.
 */
using System.Collections.Generic;
using ClientFramework.Battles;
using Framework.GameCore;
using Framework.Photon.Data.Battle;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using UnityEngine;

namespace App.GameCoordinators
{
	public class HeroesGameCoordinator : GameCoordinatorBase
	{
		public HeroesGameCoordinator()
		{
			gameType = MagicNumbers.gameType;
		}

		private static StaticGameData staticGameData
		{
			// The cast throws InvalidCastException if the entry stored under this game type is of
			// another type.
			get { return (StaticGameData) HopApplication.instance.staticGameDataCollection[MagicNumbers.gameType]; }
		}

		// The user as a player, his current army as pocket units.
		public override PlayerDescriptionBase GetPlayerDescription()
		{
			var user = (HopAppUser) HopApplication.instance.appUser;
			var description = new PlayerDescription
			{
				userId = user.userId,
				userName = user.socialData.screenName,
				type = PlayerType.Player,
				pocketUnits = new List<PocketUnit>()
			};

			var army = user.currentArmy;
			// With no current army, the player still gets an empty, non-null list of pocket units.
			if (army == null)
				return description;

			// Heroes are added before monsters, and the first PocketUnit argument counts up from 1
			// across both lists: two heroes and one monster give 1, 2 and 3.
			if (army.heroes != null)
			{
				foreach (var heroId in army.heroes)
					description.pocketUnits.Add(new PocketUnit(description.pocketUnits.Count + 1, user.heroes.GetItem(heroId).type));
			}

			if (army.monsters != null)
			{
				foreach (var monsterId in army.monsters)
					description.pocketUnits.Add(new PocketUnit(description.pocketUnits.Count + 1, user.monsters.GetItem(monsterId).type));
			}

			return description;
		}

		public override IGameSimulation CreateGameSimulation(string battleId, BattleDescriptionBase battleDescription)
		{
			var simulation = new Games.Heroes.Sim.GameSimulation(battleId, staticGameData);
			simulation.Initialize(battleDescription);
			return simulation;
		}

		public override GameVisualizationBase CreateGameVisualization(IGameSimulation simulation, BattleDescriptionBase battleDescription)
		{
			var go = new GameObject("GameVisualization");
			var visualization = go.AddComponent<GameVis.Heroes.GameVisualization>();
			visualization.Initialize(simulation, staticGameData);
			return visualization;
		}

		// The user against an AI player with an army of the same units.
		public BattleDescription CreatePveBattleDescription()
		{
			var player = (PlayerDescription) GetPlayerDescription();
			// Only userId, userName and type are changed on the clone. The AI's key "ai" in
			// players replaces the user's entry if the user's id is also "ai".
			var ai = (PlayerDescription) player.MakeClone();
			ai.userId = "ai";
			ai.userName = "AI";
			ai.type = PlayerType.AI;

			var battleDescription = new BattleDescription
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
