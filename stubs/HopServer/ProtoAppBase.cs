// Stand-in for the game's Photon server applications, see README.
// An application speaking the game's protocol: a ProtoOperationRequest in parameter ServiceCode.ProtoData
// of operation ServiceCode.ProtoOperation, answered by a ProtoOperationResponse the same way.
// Every application answers AuthOpRequest; the others need an authenticated peer, except those
// a subclass lets through (DB: LoginOpRequest).
// Events that must follow an answer (a client acts on the answer first) go through AfterResponse.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Requests;
using Framework.Photon.Responses;

namespace HopServer
{
	public abstract class ProtoAppBase : AppBase
	{
		public const short ReturnFailed = 1;
		public const short ReturnNotAuthenticated = 2;
		public const short ReturnUnknownOperation = 3;

		private readonly List<Action> _afterResponse = new List<Action>();

		protected ProtoAppBase(string name, Server server)
			: base(name, server)
		{
		}

		public override void OnOperation(Peer peer, PhotonFrame frame)
		{
			object data;
			if (frame.code != (byte) ServiceCode.ProtoOperation ||
				!frame.parameters.TryGetValue((byte) ServiceCode.ProtoData, out data) || !(data is byte[]))
			{
				Server.Log(peer + " ignored operation " + frame.code + " " + PhotonFrame.ParametersToString(frame.parameters));
				return;
			}

			ProtoOperationRequest request = ProtobufUtils.DeserializeObject<ProtoOperationRequest>((byte[]) data);
			Server.Log(peer + " RECEIVE " + request);
			_afterResponse.Clear();

			ProtoOperationResponse response;
			if (request is AuthOpRequest)
			{
				response = Auth(peer, (AuthOpRequest) request);
			}
			else if (!peer.isAuthenticated && !AllowsUnauthenticated(request))
			{
				response = Error(ReturnNotAuthenticated, "not authenticated");
			}
			else
			{
				response = Handle(peer, request);
				if (response == null)
				{
					response = Error(ReturnUnknownOperation, "unknown operation " + request.GetType().Name);
				}
			}

			response.opCode = request.opCode;
			response.requestId = request.requestId;
			if (response.roomId == null)
			{
				response.roomId = request.roomId;
			}
			peer.SendResponse(response);

			var actions = _afterResponse.ToArray();
			_afterResponse.Clear();
			foreach (Action action in actions)
			{
				action();
			}
		}

		// the answer to a request of this application, null for one it does not know
		protected abstract ProtoOperationResponse Handle(Peer peer, ProtoOperationRequest request);

		protected virtual bool AllowsUnauthenticated(ProtoOperationRequest request)
		{
			return false;
		}

		// runs once the answer to the request being handled is sent
		protected void AfterResponse(Action action)
		{
			_afterResponse.Add(action);
		}

		protected static ProtoOperationResponse Error(short returnCode, string message)
		{
			return new ProtoOperationResponse { returnCode = returnCode, debugMessage = message };
		}

		private ProtoOperationResponse Auth(Peer peer, AuthOpRequest request)
		{
			string userId = request.authData != null ? server.CheckSession(request.authData) : null;
			if (userId == null)
			{
				return new AuthOpResponse
				{
					returnCode = ReturnNotAuthenticated,
					debugMessage = "bad session",
					timeStamp = DateTime.Now.Ticks
				};
			}

			peer.userId = userId;
			return new AuthOpResponse { timeStamp = DateTime.Now.Ticks };
		}
	}
}
