// Stand-in for the game's Photon server applications, see README.
// The PingServer application (PhotonTest scene): operation 1 is answered with its own parameters,
// which also go as event 1 to every peer of this application.
using ExitGames.Client.Photon;

namespace HopServer
{
	public class PingApp : AppBase
	{
		public const byte PingCode = 1;

		public PingApp(string name, Server server)
			: base(name, server)
		{
		}

		public override void OnOperation(Peer peer, PhotonFrame frame)
		{
			Server.Log(peer + " operation " + frame.code + " " + PhotonFrame.ParametersToString(frame.parameters));
			peer.Send(new PhotonFrame(PhotonFrame.KindOpResponse, PingCode, frame.parameters));
			foreach (Peer other in peers.ToArray())
			{
				other.Send(new PhotonFrame(PhotonFrame.KindEvent, PingCode, frame.parameters));
			}
		}
	}
}
