/*
 * Base player state for turn-based simulations: a player may act while endTurn is false,
 * IsDefeated is false unless a subclass overrides it, and Dispose sets its flag once.
 */
namespace Games.Common.Sim
{
    public class PlayerBase
	{
		public string userId;
		public string userName;

		public bool endTurn;

		public int id { get; protected set; }

		public bool isDisposed { get; protected set; }

		public PlayerBase( int id )
		{
            this.id = id;
        }

		/// <summary>
		/// Returns the inverse of endTurn. PlayerManager.GetPlayerWithTurns uses this to pick who
		/// acts next.
		/// </summary>
		public virtual bool CanTurn()
		{
			if( this.endTurn )
			{
				return false;
			}

			return true;
		}

		public virtual bool IsDefeated()
		{
			return false;
		}

		public virtual void Dispose()
		{
			if( this.isDisposed )
			{
				return;
			}

			this.isDisposed = true;
		}
	}
}
