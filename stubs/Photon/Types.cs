// Stand-in for the Photon client library (ExitGames.Client.Photon), see README.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// Photon client types the program uses: connection and status codes, the peer listener
	/// callbacks, and responses and events that carry byte-keyed parameters.
	/// </summary>
	public enum ConnectionProtocol : byte
	{
		Tcp = 1
	}

	public enum DebugLevel : byte
	{
		ERROR = 1
	}

	public enum StatusCode
	{
		SecurityExceptionOnConnect = 1022,
		ExceptionOnConnect = 1023,
		Connect = 1024,
		Disconnect = 1025,
		Exception = 1026,
		TimeoutDisconnect = 1040,
		DisconnectByServer = 1041,
		DisconnectByServerUserLimit = 1042,
		DisconnectByServerLogic = 1043
	}

	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnOperationResponse(OperationResponse operationResponse);
		void OnStatusChanged(StatusCode statusCode);
		void OnEvent(EventData eventData);
	}

	public class Hashtable : Dictionary<object, object>
	{
	}

	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
		public Dictionary<byte, object> Parameters;

		public string ToStringFull()
		{
			return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}",
				OperationCode, ReturnCode, DebugMessage, PhotonFrame.ParametersToString(Parameters));
		}
	}

	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters;

		public string ToStringFull()
		{
			return string.Format("Event {0}: {1}", Code, PhotonFrame.ParametersToString(Parameters));
		}
	}
}
