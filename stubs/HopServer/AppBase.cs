// Stand-in for the game's Photon server applications, see README.
// An application: the peers connected to it and what it does with their operations.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace HopServer
{
	public abstract class AppBase
	{
		public readonly string name;
		public readonly Server server;
		public readonly List<Peer> peers = new List<Peer>();

		protected AppBase(string name, Server server)
		{
			this.name = name;
			this.server = server;
		}

		public void Connect(Peer peer)
		{
			peers.Add(peer);
			OnConnect(peer);
		}

		public void Disconnect(Peer peer)
		{
			peers.Remove(peer);
			OnDisconnect(peer);
		}

		public abstract void OnOperation(Peer peer, PhotonFrame frame);

		protected virtual void OnConnect(Peer peer)
		{
		}

		protected virtual void OnDisconnect(Peer peer)
		{
		}
	}
}
