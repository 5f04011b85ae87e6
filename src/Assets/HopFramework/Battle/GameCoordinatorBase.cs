/*
 * Abstract per-game-type factory: subclasses describe the local player and build a battle's
 * simulation and matching visualization, and LocalBattleLauncher picks a coordinator by gameType.
 */
using Framework.GameCore;
using Framework.Photon.Data.Battle;

namespace ClientFramework.Battles
{
	public abstract class GameCoordinatorBase
	{
		public string gameType;
	
		public abstract PlayerDescriptionBase GetPlayerDescription();
		
		public abstract IGameSimulation CreateGameSimulation(string battleId, BattleDescriptionBase battleDescription);

		/// <summary>
		/// The visualization receives the simulation it presents.
		/// </summary>
		public abstract GameVisualizationBase CreateGameVisualization(IGameSimulation simulation, BattleDescriptionBase battleDescription);
	}
}
