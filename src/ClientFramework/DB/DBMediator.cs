/*
 * A Unity component that owns a server proxy and offers connect, login and user data requests on
 * top of it. Awake runs Initialize, which creates the proxy on a child GameObject through the
 * overridable CreateServerProxy and subscribes to its connection error and connection established
 * events. Connect stores a one-shot callback that the first connection event after it consumes.
 * Login and GetUserData report false at once when the peer is not connected; otherwise they queue
 * a ServerOperation whose completion casts the response and reports the result with the returned
 * data. Dispose unsubscribes from the proxy and disposes it.
 */
using Framework.Common;
using Framework.Photon.Data.Users;
using Framework.Photon.Requests.DB;
using Framework.Photon.Responses.DB;
using ClientFramework.Server;
using System;
using UnityEngine;

namespace ClientFramework.DB
{
    public class DBMediator : PumpBehaviour
    {
        protected BasicServerProxy _server;
        /// <summary>
        /// A one-shot callback for the connection result. Whichever connection event handler runs
        /// first clears it and then invokes it.
        /// </summary>
        private Action<bool> _connectionCallback;
        protected string _serverUrl;
        protected string _serverAppId;

        public DBMediator() 
        {
        }

        public long serverTime
        {
            get { return _server.serverTime; }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        protected override bool Initialize()
        {
            // When the base Initialize returns false, no proxy is created and this override
            // returns false as well, so derived overrides can stop too.
            if (!base.Initialize())
            {
                return false;
            }
            _server = CreateServerProxy();
            _server.eventMessenger.AddListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
            _server.eventMessenger.AddListener((int) ConnectionEventType.ConnectionEstablished, OnConnectionEstablished);
            return true;
        }

        /// <summary>
        /// Derived mediators can override this to supply another proxy. The default adds a
        /// ServerProxy to a child object named Server, parented under this mediator's transform.
        /// </summary>
        protected virtual BasicServerProxy CreateServerProxy()
        {
            var serverGO = new GameObject("Server");
            serverGO.transform.SetParent(transform);
            return serverGO.AddComponent<ServerProxy>();
        }

        //------------------------------------------------
        public void Connect(string url, string serverAppId, Action<bool> callback = null)
        {
            _server.Disconnect();
            // Connect replaces any earlier callback that has not fired yet.
            _connectionCallback = callback;
            _serverUrl = url;
            _serverAppId = serverAppId;
            _server.Connect(url, serverAppId, false);
        }

        public void Login(UserLoginData userLoginData, Framework.GameCore.Data.VersionData appVersion, Action<bool, UserAuthData> callback)
        {
            if (!_server.isConnected)
            {
                DebugUtils.LogWarning("Login error: peer not connected", DebugType.Default);
                if (callback != null)
                {
                    callback(false, null);
                }
                return;
            }
            LoginOpRequest opRequest = new LoginOpRequest()
            {
                loginData = userLoginData,
                appVersion = appVersion
            };
            ServerOperation serverOperation = new ServerOperation(opRequest, delegate (ServerOperation op)
            {
                LoginOpResponse opResponse = op.response as LoginOpResponse;
                // A missing or wrongly typed response is reported as a failure, and the proxy's
                // authentication state is left untouched.
                if (opResponse == null)
                {
                    if (callback != null)
                    {
                        callback(false, null);
                    }
                    return;
                }
                // The proxy records the authentication result before the caller's callback runs,
                // so the callback already sees the updated state.
                _server.SetAuthenticationResult(op.success);
                if (callback != null)
                {
                    callback(op.success, opResponse.authData);
                }
            });
            _server.AddServerOperation(serverOperation);
        }

        public void GetUserData(Action<bool, AppUserData> callback = null)
        {
            if (!_server.isConnected)
            {
                DebugUtils.LogWarning("GetUserData error: peer not connected", DebugType.Default);
                if (callback != null)
                {
                    callback(false, null);
                }
                return;
            }
            GetUserDataOpRequest opRequest = new GetUserDataOpRequest();
            ServerOperation serverOperation = new ServerOperation(opRequest, delegate (ServerOperation op)
            {
                GetUserDataOpResponse opResponse = op.response as GetUserDataOpResponse;
                if (opResponse == null)
                {
                    if (callback != null)
                    {
                        callback(false, null);
                    }
                    return;
                }
                if (callback != null)
                {
                    callback(op.success, opResponse.userData);
                }
            });
            _server.AddServerOperation(serverOperation);
        }

        protected virtual void OnConnectionError(IEvent @event)
        {
            if (_connectionCallback != null)
            {
                // The callback is copied and cleared before it is called. A callback that calls
                // Connect again can then store a new callback without it being wiped afterwards.
                Action<bool> currentCallback = _connectionCallback;
                _connectionCallback = null;
                currentCallback(false);
            }
        }

        protected void OnConnectionEstablished(IEvent @event)
        {
            if (_connectionCallback != null)
            {
                Action<bool> currentCallback = _connectionCallback;
                _connectionCallback = null;
                currentCallback(true);
            }
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            // Listeners are removed before the proxy is disposed, so no connection event reaches
            // this mediator during or after the proxy's teardown.
            if (_server != null)
            {
                _server.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
                _server.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionEstablished, OnConnectionEstablished);
                _server.Dispose();
                _server = null;
            }
            base.Dispose();
        }
    }
}
