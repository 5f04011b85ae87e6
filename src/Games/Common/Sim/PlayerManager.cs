/*
 * Holds one simulation's players by id and finds the next player who may still act. Dispose
 * disposes each player and then sets items and simulation to null, so GetPlayerWithTurns cannot be
 * called afterwards.
 */
using System.Collections.Generic;
using Framework.GameCore;

namespace Games.Common.Sim
{
    public class PlayerManager
	{
		public IGameSimulation simulation { get; private set; }
		
        public Dictionary< int, PlayerBase > items { get; private set; }

        public PlayerManager( IGameSimulation simulation )
		{
			this.simulation = simulation;
			this.items = new Dictionary< int, PlayerBase >();
		}

		/// <summary>
		/// Returns the first player in the dictionary's enumeration order whose CanTurn is true, or
		/// null when none can act. Dictionary enumeration order is not guaranteed to follow id
		/// order.
		/// </summary>
		public PlayerBase GetPlayerWithTurns()
		{
			foreach( var info in this.items.Values )
			{
                if( info.CanTurn() )
                {
					return info;
				}
			}

			return null;
		}

		public void Dispose()
		{
			foreach( var pair in this.items )
			{
				pair.Value.Dispose();
			}


            this.items.Clear();
			this.items = null;

            this.simulation = null;
		}
	}
}
