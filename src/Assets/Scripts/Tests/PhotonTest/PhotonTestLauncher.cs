/*
 * Unity component that checks protobuf-net subtype serialization and then talks to a server
 * through a Photon peer. Start runs the serialization check, creates a TCP PhotonPeer with a
 * PingClient listener and starts connecting. Update calls Service every frame, which is what
 * delivers callbacks to PingClient. Once PingClient has seen a Connect status, pressing Return
 * sends operation 1 with a text parameter. PingClient only logs what arrives.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Framework.Common;
using Framework.Photon.Data.Users;
using ProtoBuf;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Tests.PhotonTest
{
    public class PhotonTestLauncher : MonoBehaviour
    {
        private PingClient _client;
        private PhotonPeer _peer;
        private bool _login;

        [ProtoContract]
        public class BaseClass
        {
            [ProtoMember(1)]
            public string str1;

            public override string ToString()
            {
                return string.Format("[BaseClass str1={0}]", str1);
            }
        }

        [ProtoContract]
        public class DerivedClass : BaseClass
        {
            /// <summary>
            /// Field number 1 repeats the base's number; protobuf-net writes a subtype's own
            /// members in a separate nested message, so they do not clash.
            /// </summary>
            [ProtoMember(1)]
            public string str2;

            public override string ToString()
            {
                return string.Format("[DerivedClass str1={0} str2={1}]", str1, str2);
            }
        }

        public void SerializationTest()
        {
            Debug.Log("SerializationTest");

            var derived = new DerivedClass();
            derived.str1 = "1";
            derived.str2 = "2";

            var asBase = (BaseClass) derived;
            // Registers DerivedClass as subtype 10 on the shared default model, so a BaseClass
            // reference holding a DerivedClass keeps str2 through the round trip and comes back as
            // DerivedClass; the registration affects all later use of BaseClass on that model.
            var type = ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(BaseClass)];
            type.AddSubType(10, typeof(DerivedClass));

            byte[] data = ProtobufUtils.SerializeObject(asBase);
            var result = ProtobufUtils.DeserializeObject<BaseClass>(data);

            Debug.Log("result = " + result);
        }

        void Start()
        {
            SerializationTest();

            _client = new PingClient();
            _peer = new PhotonPeer(_client, ConnectionProtocol.Tcp);
            _client.connected = false;

            _peer.Connect("127.0.0.1:4530", "PingServer");
        }

        void Update()
        {
            // Service has to run even before connecting, since the connect handshake is also
            // pumped through it; Return is ignored until then.
            if (!_client.connected)
            {
                _peer.Service();
                return;
            }

            _peer.Service();

            if (Input.GetKeyUp(KeyCode.Return))
            {
                var parameters = new Dictionary<byte, object> {{1, "hola!"}};
                // Operation code 1 with parameter key 1, sent reliably.
                _peer.OpCustom(1, parameters, true);
            }
        }

        private void OnLoginResult(bool success, UserAuthData authData)
        {
            Debug.Log("OnLoginResult " + success + ", " + authData);
        }
    }

    class PingClient : IPhotonPeerListener
    {
        public bool connected;

        public PingClient()
        {
        }

        public void DebugReturn(DebugLevel level, string message)
        {
            Debug.Log("Debug " + level + ": " + message);
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            Debug.Log("Response: " + operationResponse.OperationCode);
            // Parameter key 1 is preferred; otherwise all pairs are logged as key=value with a
            // trailing separator, and a null or empty table logs No answer.
            if (operationResponse.Parameters != null && operationResponse.Parameters.ContainsKey(1))
            {
                Debug.Log(operationResponse.Parameters[1]);
            }
            else if (operationResponse.Parameters != null && operationResponse.Parameters.Count > 0)
            {
                string parametersText = string.Empty;
                foreach (var param in operationResponse.Parameters)
                    parametersText += param.Key + "=" + param.Value + ", ";
                Debug.Log(parametersText);
            }
            else
            {
                Debug.Log("No answer");
            }
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            // Only StatusCode.Connect changes the flag; every other status is just logged.
            if (statusCode == StatusCode.Connect)
            {
                connected = true;
                Debug.Log("Connected!");
            }
            else
            {
                Debug.Log("Status: " + statusCode);
            }
        }

        public void OnEvent(EventData eventData)
        {
            Debug.Log("Event: " + eventData.Code);
            // Event code 1 is logged as chat text taken from parameter key 1.
            if (eventData.Code == 1)
            {
                Debug.Log("Chat: " + eventData.Parameters[1]);
            }
        }
    }
}
