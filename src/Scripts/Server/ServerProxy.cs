/*
 * Photon TCP transport for BasicServerProxy. Each frame, Update calls the peer's Service, which
 * delivers the IPhotonPeerListener callbacks here. Status changes drive the connection state and,
 * through it, authentication. Operation responses and events are unwrapped from a protobuf byte
 * array stored under the ProtoData parameter and handed to the base class, and outgoing requests
 * are packed the same way into a reliable custom operation. Connect and Disconnect replace or drop
 * the peer, so callbacks flow only while a peer exists.
 */
using System;
using System.Collections.Generic;
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Requests;
using Framework.Photon.Responses;
using Framework.Photon.Responses.DB;
using ExitGames.Client.Photon;

namespace ClientFramework.Server
{
    public class ServerProxy : BasicServerProxy, IPhotonPeerListener
    {
        private PhotonPeer _peer;
        /// <summary>
        /// Human-readable reason for the last abnormal status. It is only ever set, never cleared,
        /// so it may describe an earlier disconnect.
        /// </summary>
        private string _offlineReason = string.Empty;

        public string offlineReason
        {
            get { return _offlineReason; }
        }

        /// <summary>
        /// Without this per-frame Service call no data is sent or received and none of the listener
        /// callbacks fire.
        /// </summary>
        protected override void Update()
        {
            if (_peer != null)
            {
                _peer.Service();
            }
        }

        /// <summary>
        /// Tears down any existing peer first, then opens a new one. isConnected stays false until
        /// Photon reports StatusCode.Connect, which then starts authentication.
        /// </summary>
        public override void Connect(string url, string serverAppId, bool authenticate = true)
        {
            Disconnect();

            _serverUrl = url;
            _serverAppId = serverAppId;
            _autoAuthentication = authenticate;

            _peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            _peer.Connect(_serverUrl, _serverAppId);
        }

        /// <summary>
        /// The whole request is protobuf-serialized into one byte array under the ProtoData key and
        /// sent as a reliable ProtoOperation op, the same envelope the parse methods unwrap.
        /// </summary>
        protected override void SendProtoOperationRequest(ProtoOperationRequest protoOpRequest)
        {
            DebugUtils.Log(String.Format("[{0}] SEND {1}", _serverAppId, protoOpRequest),
                DebugType.Net);

            var dictionary = new Dictionary<byte, object>();
            dictionary[(byte) ServiceCode.ProtoData] =
                ProtobufUtils.SerializeObject(protoOpRequest);
            _peer.OpCustom((byte) ServiceCode.ProtoOperation, dictionary, true);
        }

        /// <summary>
        /// Only ProtoEvent-coded events are accepted; anything else, or a payload that fails to
        /// parse, is logged and dropped.
        /// </summary>
        public void OnEvent(EventData eventData)
        {
            if (eventData.Code == (byte) ServiceCode.ProtoEvent)
            {
                ProtoEvent protoEvent = ParseProtoEvent(eventData);
                if (protoEvent != null)
                {
                    OnProtoEvent(protoEvent);
                }
                else
                {
                    DebugUtils.LogWarning(String.Format("[{0}]parse event failed {1}", _serverAppId, eventData.Code),
                        DebugType.Default);
                }
            }
            else
            {
                DebugUtils.LogWarning(String.Format("[{0}]Received unknown event {1}", _serverAppId, eventData.Code),
                    DebugType.Default);
            }
        }

        /// <summary>
        /// Responses with any other operation code are logged and dropped.
        /// </summary>
        public void OnOperationResponse(OperationResponse operationResponse)
        {
            if (operationResponse.OperationCode == (byte) ServiceCode.ProtoOperation)
            {
                HandleNativeOperationResponse(operationResponse);
            }
            else
            {
                DebugUtils.LogWarning(
                    String.Format("[{0}]Received unknown response {1}", _serverAppId, operationResponse.OperationCode),
                    DebugType.Default);
            }
        }

        /// <summary>
        /// Only Connect and Disconnect change state. The other listed codes just record an
        /// offlineReason text, and unlisted codes are logged.
        /// </summary>
        public void OnStatusChanged(StatusCode statusCode)
        {
            DebugUtils.Log(String.Format("[{0}]OnStatusChanged: {1}", _serverAppId, statusCode),
                DebugType.NetFull);
            switch (statusCode)
            {
                case StatusCode.Connect:
                    SetConnectionState(true);
                    break;

                case StatusCode.Disconnect:
                    SetConnectionState(false);
                    break;

                case StatusCode.DisconnectByServer:
                    _offlineReason = "Timeout Disconnect by server.\nThe server did not get responses in time.";
                    break;

                case StatusCode.SecurityExceptionOnConnect:
                    _offlineReason = "Security Exception on connect.\nMost likely, the policy request failed.\nIs Photon and the Policy App running?";
                    break;

                case StatusCode.DisconnectByServerLogic:
                    _offlineReason = "Disconnect by server.\nThe servers logic (application) disconnected this client for some reason.";
                    break;

                case StatusCode.Exception:
                    _offlineReason = "Communication terminated by Exception.\nProbably the server shutdown locally.\nOr the network connection terminated.";
                    break;

                case StatusCode.TimeoutDisconnect:
                    _offlineReason = "Disconnect due to timeout.\nProbably the server shutdown locally.\nOr the network connection terminated.";
                    break;

                case StatusCode.ExceptionOnConnect:
                    _offlineReason = "Connection failed.\nIs the server online? Firewall open?";
                    break;

                case StatusCode.DisconnectByServerUserLimit:
                    _offlineReason = "Server reached it's user limit.\nThe server is currently not accepting connections.\nThe license does not allow it.";
                    break;

                default:
                    DebugUtils.LogWarning(String.Format("[{0}]StatusCode not handled: {1}", _serverAppId, statusCode),
                        DebugType.Default);
                    break;
            }
        }

        public void DebugReturn(DebugLevel level, string message)
        {
            DebugUtils.Log(String.Format("[{0}] [{1}] {2}", _serverAppId, level, message), DebugType.Net);
        }

        /// <summary>
        /// A null parse result means the payload was unreadable. It is dropped, so the waiting
        /// operation's callback never fires.
        /// </summary>
        private void HandleNativeOperationResponse(OperationResponse nativeResponse)
        {
            ProtoOperationResponse protoOpResponse =
                ParseProtoOperationResponse(nativeResponse);
            if (protoOpResponse == null)
            {
                DebugUtils.LogError(String.Format("[{0}]Response parse error", _serverAppId));
                return;
            }

            ProcessProtoOperationResponse(protoOpResponse);
        }

        /// <summary>
        /// Any exception is caught and turned into a null result, whether the ProtoData parameter
        /// is missing, is not a byte array or fails to deserialize.
        /// </summary>
        private ProtoOperationResponse ParseProtoOperationResponse(OperationResponse nativeResponse)
        {
            ProtoOperationResponse result = null;
            try
            {
                result = ProtobufUtils.DeserializeObject<ProtoOperationResponse>(
                    (byte[]) nativeResponse.Parameters[(byte) ServiceCode.ProtoData]);
            }
            catch (Exception ex)
            {
                DebugUtils.LogWarning(String.Format("[{0}]Parse ProtoOperationResponse error {1}: {2}", _serverAppId, nativeResponse.ToStringFull(),
                   ex.Message), DebugType.Default);
                return null;
            }

            return result;
        }

        private ProtoEvent ParseProtoEvent(EventData nativeEvent)
        {
            ProtoEvent result = null;
            try
            {
                result = ProtobufUtils.DeserializeObject<ProtoEvent>(
                    (byte[]) nativeEvent.Parameters[(byte) ServiceCode.ProtoData]);
            }
            catch (Exception ex)
            {
                DebugUtils.LogWarning(String.Format("[{0}]Parse ProtoEvent error {1}: {2}", _serverAppId, nativeEvent.ToStringFull(),
                   ex.Message), DebugType.Default);
                return null;
            }

            return result;
        }

        /// <summary>
        /// The base call raises ConnectionError, if connected, before the peer is dropped. Nulling
        /// the peer stops Update from servicing it.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();

            if (_peer != null)
            {
                _peer.Disconnect();
            }

            _peer = null;
        }

        /// <summary>
        /// Disconnects before the base disposes pending operations and the event messenger, so the
        /// ConnectionError event still has a messenger to go through.
        /// </summary>
        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            Disconnect();

            base.Dispose();
        }
    }
}
