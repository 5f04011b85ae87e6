// Stand-in for the game's Photon server applications, see README.
// The DB application: custom login against users.json, the user's data.
using System;
using Framework.Photon;
using Framework.Photon.Data.Users;
using Framework.Photon.Requests.DB;
using Framework.Photon.Responses.DB;

namespace HopServer
{
	public class DBApp : ProtoAppBase
	{
		public DBApp(string name, Server server)
			: base(name, server)
		{
		}

		protected override bool AllowsUnauthenticated(ProtoOperationRequest request)
		{
			return request is LoginOpRequest;
		}

		protected override ProtoOperationResponse Handle(Peer peer, ProtoOperationRequest request)
		{
			if (request is LoginOpRequest)
			{
				return Login(peer, (LoginOpRequest) request);
			}
			if (request is GetUserDataOpRequest)
			{
				return GetUserData(peer);
			}
			return null;
		}

		private ProtoOperationResponse Login(Peer peer, LoginOpRequest request)
		{
			var loginData = request.loginData as CustomUserLoginData;
			UserRecord user = loginData != null ? server.users.Get(loginData.userId) : null;
			if (user == null || user.password != loginData.password)
			{
				return new LoginOpResponse
				{
					returnCode = ReturnFailed,
					debugMessage = "wrong user id or password",
					timeStamp = DateTime.Now.Ticks
				};
			}

			peer.userId = user.id;
			return new LoginOpResponse
			{
				authData = new CustomUserAuthData
				{
					userId = user.id,
					userName = user.name,
					sessionKey = server.CreateSession(user.id)
				},
				timeStamp = DateTime.Now.Ticks
			};
		}

		private ProtoOperationResponse GetUserData(Peer peer)
		{
			UserRecord user = server.users.Get(peer.userId);
			if (user == null)
			{
				return Error(ReturnFailed, "no such user");
			}
			return new GetUserDataOpResponse { userData = user.ToUserData() };
		}
	}
}
