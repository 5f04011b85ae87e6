/*
 * Tracks connection and authentication state for a server link and matches outgoing requests to
 * their responses. AddServerOperation queues a ServerOperation, gives it a fresh nonzero request
 * id and hands it to the subclass's SendProtoOperationRequest. The subclass feeds replies back
 * into ProcessProtoOperationResponse, which completes the matching operation or passes an
 * unmatched reply to OnProtoOperationResponse. Connection changes arrive through
 * SetConnectionState, which raises events on eventMessenger and, on connect, starts authentication
 * unless it is disabled or already done. Auth and login replies also resync the offset behind
 * serverTime.
 */
using System;
using System.Collections.Generic;
using ClientFramework.App;
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Data.Users;
using Framework.Photon.Events;
using Framework.Photon.Requests;
using Framework.Photon.Responses;
using Framework.Photon.Responses.DB;

namespace ClientFramework.Server
{
    public abstract class BasicServerProxy : PumpBehaviour
    {
        protected string _serverUrl;
        protected string _serverAppId;
        protected bool _autoAuthentication = true;

        /// <summary>
        /// Server timestamp and local DateTime ticks captured at the same moment; their difference
        /// is the clock offset.
        /// </summary>
        private long _syncServerTime;
        private long _syncClientTime;

        public EventMessenger eventMessenger { get; private set; }
        public bool isReady
        {
            get { return isConnected && isAuthenticated; }
        }

        public bool isConnected { get; private set; }
        public bool isAuthenticated { get; private set; }
        protected List<ServerOperation> _operationList = new List<ServerOperation>();
				
	/// <summary>
	/// Local ticks shifted by the last sync offset: synced at client 1000 with server 1500, a read
	/// at client 1200 gives 1700.
	/// </summary>
	public long serverTime
		{
		get { return DateTime.Now.Ticks + (_syncServerTime - _syncClientTime); }
		}

        protected override void Awake()
        {
            base.Awake();

            Initialize();
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            eventMessenger = new EventMessenger();
            
	    // Both start equal, so serverTime equals local time until an auth or login reply arrives.
	    _syncClientTime = DateTime.Now.Ticks;
	    _syncServerTime = _syncClientTime;
            return true;
        }

        public virtual void Connect(string url, string serverAppId, bool authenticate = true)
        {
            _serverUrl = url;
            _serverAppId = serverAppId;
            _autoAuthentication = authenticate;

            SetConnectionState(true);
        }

        /// <summary>
        /// Reports a state change only when currently connected, so repeated calls raise
        /// ConnectionError once.
        /// </summary>
        public virtual void Disconnect()
        {
            if (isConnected)
            {
                SetConnectionState(false);
            }
        }

        /// <summary>
        /// The operation is added before its id is chosen. The loop rejects 0, which responses
        /// treat as unmatched, and any id that a pending operation already holds.
        /// </summary>
        public void AddServerOperation(ServerOperation operation)
        {
            DebugUtils.Log(String.Format("[{0}]AddServerOperation {1}", _serverAppId, operation),
                DebugType.NetFull);
            _operationList.Add(operation);

            int requestId = RandomUtils.SharedRandom.Next();
            while (requestId == 0 || FindOperation(requestId) != null)
            {
                requestId = RandomUtils.SharedRandom.Next();
            }

            SendProtoOperationRequest(operation.StartOperation(requestId));
        }

        protected abstract void SendProtoOperationRequest(ProtoOperationRequest protoOpRequest);

        protected ServerOperation FindOperation(int requestId)
        {
            int operationsCount = _operationList.Count;
            ServerOperation serverOperation;
            for (int i = 0; i < operationsCount; i++)
            {
                serverOperation = _operationList[i];
                if (serverOperation.requestId == requestId)
                {
                    return serverOperation;
                }
            }

            return null;
        }

        protected void ProcessProtoOperationResponse(ProtoOperationResponse protoOpResponse)
        {
            DebugUtils.Log(String.Format("[{0}] RECEIVE {1}", _serverAppId, protoOpResponse),
                DebugType.Net);

	    // Resync happens before the operation callback runs, so auth and login callbacks already
	    // see the corrected serverTime.
	    if (protoOpResponse is AuthOpResponse)
	    {
		_syncClientTime = DateTime.Now.Ticks;
		_syncServerTime = (protoOpResponse as AuthOpResponse).timeStamp;
		
	    }else if (protoOpResponse is LoginOpResponse)
		{
		_syncClientTime = DateTime.Now.Ticks;
		_syncServerTime = (protoOpResponse as LoginOpResponse).timeStamp;

		}


            ServerOperation serverOperation = null;
            if (protoOpResponse.requestId > 0)
            {
                serverOperation = FindOperation(protoOpResponse.requestId);
            }

            // The operation is removed from the pending list before its callback, so the callback
            // may queue new operations. It is disposed afterwards, so callbacks must read
            // op.response during the call, not later.
            if (serverOperation != null)
            {
                _operationList.Remove(serverOperation);
                serverOperation.HandleResponse(protoOpResponse);
                serverOperation.Dispose();
            }
            else
            {
                OnProtoOperationResponse(protoOpResponse);
            }
        }

        public void OnProtoEvent(ProtoEvent protoEvent)
        {
            eventMessenger.Raise(protoEvent.MakeClone());
        }

        public virtual void OnProtoOperationResponse(ProtoOperationResponse protoOpResponse)
        {
            DebugUtils.LogWarning(
                String.Format("[{0}]Response not handled: {1}", _serverAppId, protoOpResponse),
                DebugType.Net);
        }

        /// <summary>
        /// A disconnect clears authentication and raises ConnectionError. A connect raises
        /// ConnectionEstablished and, if not yet authenticated and auto-authentication is on, sends
        /// an AuthOpRequest whose result goes to SetAuthenticationResult.
        /// </summary>
        protected virtual void SetConnectionState(bool connected)
        {
            isConnected = connected;

            if (!isConnected)
            {
                isAuthenticated = false;
                eventMessenger.Raise(new SimpleEvent((int) ConnectionEventType.ConnectionError));
                return;
            }

            eventMessenger.Raise(new SimpleEvent((int) ConnectionEventType.ConnectionEstablished));

            if (!isAuthenticated && _autoAuthentication)
            {
                var authOpRequest = new AuthOpRequest
                {
                    authData = ClientApplication.instance.appUser.GetAuthData().MakeClone()
                };

                var serverOperation = new ServerOperation(authOpRequest, (op) =>
                {
                    SetAuthenticationResult(op.success);
                });

                AddServerOperation(serverOperation);
            }
        }

        /// <summary>
        /// A failure only logs and clears the flag; no event is raised, so listeners waiting for
        /// ConnectionAuthenticated hear nothing until a later ConnectionError.
        /// </summary>
        public void SetAuthenticationResult(bool isAuthenticated)
        {
            if (!isAuthenticated)
            {
                DebugUtils.LogError(String.Format("[{0}]Auth error", _serverAppId));
            }

            this.isAuthenticated = isAuthenticated;

            if (isAuthenticated)
            {
                eventMessenger.Raise(new SimpleEvent((int) ConnectionEventType.ConnectionAuthenticated));
            }

            DebugUtils.Log(
                String.Format("[{0}]OnAuthenticationResult isAuthenticated={1} isConnected={2}",
                    _serverAppId, isAuthenticated, isConnected), DebugType.NetFull);
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Pending operations are disposed without their callbacks being invoked.
            foreach (ServerOperation serverOperation in _operationList)
            {
                serverOperation.Dispose();
            }

            _operationList.Clear();

            if (eventMessenger != null)
            {
                eventMessenger.Dispose();
                eventMessenger = null;
            }

            base.Dispose();
        }
    }
}
