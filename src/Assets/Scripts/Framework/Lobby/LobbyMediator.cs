/*
 * Lobby front end that owns a child ServerProxy and keeps local lobby state in step with it.
 * Initialize, run from Awake, creates the messenger, the LobbyInfoCollection, the AutoLobbyInfo
 * and the proxy, then subscribes to the proxy's connection and room events. Those handlers update
 * the collection or the auto-lobby flag and re-raise room-state and battle-created events on this
 * class's own eventMessenger. Public request methods wrap a request in a ServerOperation and queue
 * it on the proxy; when the reply arrives they update local state before invoking the caller's
 * callback. Requests need Connect to have been called first, since the proxy only has a peer after
 * it.
 */
using System;
using System.Collections.Generic;
using ClientFramework.App;
using ClientFramework.Server;
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using Framework.Photon.Events;
using Framework.Photon.Events.Common;
using Framework.Photon.Events.Lobby;
using Framework.Photon.Requests;
using Framework.Photon.Responses;
using UnityEngine;

namespace ClientFramework.Lobby
{
    public class LobbyMediator : PumpBehaviour
    {
        private ServerProxy _server;
        /// <summary>
        /// Pending one-shot callback for the current Connect call, answered by whichever of
        /// ConnectionError or ConnectionAuthenticated is handled first.
        /// </summary>
        private Action<bool> _connectionCallback;

        public LobbyInfoCollection lobbyInfoCollection;
        public AutoLobbyInfo autoLobbyInfo;
        public EventMessenger eventMessenger;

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
            lobbyInfoCollection = new LobbyInfoCollection();
            autoLobbyInfo = new AutoLobbyInfo();

            // The proxy lives on its own child GameObject, so Unity destroys it along with this
            // object; Dispose also disposes it explicitly.
            var serverGo = new GameObject("Server");
            serverGo.transform.SetParent(transform);
            _server = serverGo.AddComponent<ServerProxy>();

            // Every listener added here is removed in Dispose, so the two lists must stay in step.
            _server.eventMessenger.AddListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
            _server.eventMessenger.AddListener((int) ConnectionEventType.ConnectionAuthenticated,
                OnConnectionAuthenticated);
            _server.eventMessenger.AddListener((int) CommonEventCode.MemberAdded, OnRoomMemberAdded);
            _server.eventMessenger.AddListener((int) CommonEventCode.MemberRemoved, OnRoomMemberRemoved);
            _server.eventMessenger.AddListener((int) CommonEventCode.MemberDataChanged,
                OnRoomMemberDataChanged);
            _server.eventMessenger.AddListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            _server.eventMessenger.AddListener((int) LobbyEventCode.BattleCreated,
                OnBattleLobbyCreated);

            return true;
        }

        /// <summary>
        /// True only when there is a proxy that is both connected and authenticated.
        /// </summary>
        public bool isReady
        {
            get { return _server != null && _server.isReady; }
        }

        /// <summary>
        /// Checks in order: no proxy gives n/a, not connected gives offline, connected but
        /// unauthenticated gives not auth, otherwise online.
        /// </summary>
        public string GetStateString()
        {
            if (_server != null)
            {
                if (_server.isConnected)
                {
                    if (_server.isAuthenticated)
                    {
                        return "online";
                    }
                    else
                    {
                        return "not auth";
                    }
                }
                else
                {
                    return "offline";
                }
            }
            else
            {
                return "n/a";
            }
        }

        /// <summary>
        /// The as-cast assumes the messenger only delivers RoomMemberAddedEvent under this code;
        /// any other type would cause a null dereference.
        /// </summary>
        private void OnRoomMemberAdded(IEvent e)
        {
            var roomMemberAddedEvent = e as RoomMemberAddedEvent;
            lobbyInfoCollection.AddOrUpdateLobbyMember(roomMemberAddedEvent.roomId,
                roomMemberAddedEvent.memberData);
        }

        /// <summary>
        /// The auto lobby is not tracked in lobbyInfoCollection. A removal from it matters only
        /// when the removed user is the local user, and then it just clears currentlyInRoom;
        /// removals from other rooms update the collection.
        /// </summary>
        private void OnRoomMemberRemoved(IEvent e)
        {
            var roomMemberRemovedEvent = e as RoomMemberRemovedEvent;
            if (roomMemberRemovedEvent.roomId == autoLobbyInfo.id)
            {
                if (roomMemberRemovedEvent.userId == ClientApplication.instance.appUser.userId)
                {
                    autoLobbyInfo.currentlyInRoom = false;
                }
            }
            else
            {
                lobbyInfoCollection.RemoveUserFromLobby(roomMemberRemovedEvent.roomId,
                    roomMemberRemovedEvent.userId);
            }
        }

        private void OnRoomMemberDataChanged(IEvent e)
        {
            var roomMemberDataChangedEvent = e as RoomMemberDataChangedEvent;
            lobbyInfoCollection.AddOrUpdateLobbyMember(roomMemberDataChangedEvent.roomId,
                roomMemberDataChangedEvent.memberData);
        }

        /// <summary>
        /// The stored room state is updated first, so listeners of the re-raised clone already see
        /// the new state in the collection.
        /// </summary>
        private void OnRoomStateChanged(IEvent e)
        {
            var roomStateChangedEvent = e as RoomStateChangedEvent;
            lobbyInfoCollection.UpdateRoomState(roomStateChangedEvent.roomId,
                roomStateChangedEvent.roomState);
            eventMessenger.Raise(roomStateChangedEvent.MakeClone());
        }

        /// <summary>
        /// Battle-created events are only re-raised; the collection is not touched here.
        /// </summary>
        private void OnBattleLobbyCreated(IEvent e)
        {
            var battleLobbyCreatedEvent = e as BattleLobbyCreatedEvent;
            eventMessenger.Raise(battleLobbyCreatedEvent.MakeClone());
        }

        /// <summary>
        /// Disconnecting first raises ConnectionError when the proxy was connected, which
        /// OnConnectionError answers with false for whichever callback is pending when it is
        /// handled.
        /// </summary>
        public void Connect(string url, string serverAppId, Action<bool> callback = null)
        {
            _server.Disconnect();

            _connectionCallback = callback;
            _server.Connect(url, serverAppId);
        }

        private void OnConnectionError(IEvent @event)
        {
            // The field is cleared before invoking, so the callback fires once and may call
            // Connect again without its new callback being wiped.
            if (_connectionCallback != null)
            {
                var callback = _connectionCallback;
                _connectionCallback = null;
                callback(false);
            }
        }

        private void OnConnectionAuthenticated(IEvent @event)
        {
            if (_connectionCallback != null)
            {
                var callback = _connectionCallback;
                _connectionCallback = null;
                callback(true);
            }
        }

        /// <summary>
        /// Reports false when the operation fails or the reply is not a
        /// GetCurrentBattlesOpResponse; the callback may be null.
        /// </summary>
        public void GetCurrentBattles(Action<bool> callback)
        {
            var request = new GetCurrentBattlesOpRequest();

            var serverOp = new ServerOperation(request, (ServerOperation op) =>
            {
                if (!op.success)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }

                    return;
                }

                var response = op.response as GetCurrentBattlesOpResponse;
                if (response == null)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }

                    return;
                }

                OnGetCurrentBattlesResponse(response);

                if (callback != null)
                {
                    callback(true);
                }
            });

            _server.AddServerOperation(serverOp);
        }

        /// <summary>
        /// Full sync: every battle in the reply is added or updated, with the user's own member
        /// data when the reply has an entry for that battle, then every local key absent from the
        /// reply is removed. With local A and B and a reply holding B and C, B is updated, C is
        /// added and A is removed; a null battle dictionary removes everything.
        /// </summary>
        private void OnGetCurrentBattlesResponse(GetCurrentBattlesOpResponse response)
        {
            var keysToRemove = new List<string>();

            if (response.battleLobbyDict != null)
            {
                foreach (var battleId in response.battleLobbyDict.Keys)
                {
                    var shortBattleLobbyData = response.battleLobbyDict[battleId];
                    RoomMemberData roomMemberData = null;
                    if (response.userLobbyMemberDict != null &&
                        response.userLobbyMemberDict.ContainsKey(battleId))
                    {
                        roomMemberData = response.userLobbyMemberDict[battleId];
                    }

                    lobbyInfoCollection.UpdateShortBattleLobbyData(shortBattleLobbyData, roomMemberData);
                }
            }

            // Keys are gathered first and removed in a single RemoveBattles call after the scan.
            foreach (string lobbyKey in lobbyInfoCollection.GetKeys())
            {
                if (response.battleLobbyDict == null ||
                    !response.battleLobbyDict.ContainsKey(lobbyKey))
                {
                    keysToRemove.Add(lobbyKey);
                }
            }

            if (keysToRemove.Count > 0)
            {
                lobbyInfoCollection.RemoveBattles(keysToRemove);
            }
        }

        /// <summary>
        /// The callback is invoked unconditionally, so it must not be null. The request is refused
        /// locally while currentlyInRoom is set.
        /// </summary>
        public void JoinAutoLobbyRoom(string gameType, PlayerDescriptionBase playerDescription,
            Action<bool> callback)
        {
            if (autoLobbyInfo.currentlyInRoom)
            {
                Debug.LogWarning("JoinAutoLobbyRoom failed. Already in room");
                callback(false);
                return;
            }

            // The game type and a clone of the description are stored before sending and are kept
            // even if the join fails.
            autoLobbyInfo.gameType = gameType;
            autoLobbyInfo.playerDescription = playerDescription.MakeClone();

            var request = new JoinAutoLobbyRoomOpRequest
            {
                roomId = AutoLobbyInfo.AUTO_LOBBY_ID,
                gameType = gameType,
                playerDescription = playerDescription
            };

            var serverOp = new ServerOperation(request, (ServerOperation op) =>
            {
                if (!op.success)
                {
                    callback(false);
                    return;
                }

                // The flag is set only once the server confirms the join.
                autoLobbyInfo.currentlyInRoom = true;
                callback(true);
            });

            _server.AddServerOperation(serverOp);
        }

        /// <summary>
        /// The callback must not be null. It gets null on failure; otherwise it gets the
        /// BattleLobbyInfo the collection returns after storing the reply's full lobby data.
        /// </summary>
        public void CreatePveBattle(string gameType, BattleDescriptionBase battleDescription,
            Action<BattleLobbyInfo> callback)
        {
            var request = new CreatePveBattleOpRequest
            {
                gameType = gameType,
                battleDescription = battleDescription
            };

            var serverOp = new ServerOperation(request, (ServerOperation op) =>
            {
                if (!op.success)
                {
                    callback(null);
                    return;
                }

                var response = op.response as CreatePveBattleOpResponse;
                callback(lobbyInfoCollection.UpdateFullBattleLobbyData(response.battleLobbyData));
            });

            _server.AddServerOperation(serverOp);
        }

        public void JoinRoom(string roomId, Action<bool> callback)
        {
            var request = new JoinRoomOpRequest
            {
                roomId = roomId
            };

            var serverOp = new ServerOperation(request, (ServerOperation op) =>
            {
                if (!op.success)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }

                    return;
                }

                var response = op.response as JoinLobbyRoomOpResponse;
                // A reply without lobby data is logged and still reported as success; the
                // collection is updated only when data is present.
                if (response == null || response.battleLobbyData == null)
                {
                    Debug.LogWarning(response);
                    if (callback != null)
                    {
                        callback(true);
                    }

                    return;
                }

                lobbyInfoCollection.UpdateFullBattleLobbyData(response.battleLobbyData);

                if (callback != null)
                {
                    callback(true);
                }
            });

            _server.AddServerOperation(serverOp);
        }

        public void LeaveRoom(string roomId, Action<bool> callback = null)
        {
            var request = new LeaveRoomOpRequest
            {
                roomId = roomId
            };
            // The auto-lobby flag is cleared at once, before the server replies, so it stays
            // cleared even if the leave fails.
            if (roomId == autoLobbyInfo.id)
            {
                autoLobbyInfo.currentlyInRoom = false;
            }

            var serverOp = new ServerOperation(request, (ServerOperation op) =>
            {
                if (!op.success)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }

                    return;
                }

                var response = op.response as LeaveRoomOpResponse;
                // As in JoinRoom, missing member data is logged and reported as success without
                // touching the collection.
                if (response == null || response.memberData == null)
                {
                    DebugUtils.LogWarning(response != null ? response.ToString() : "null",
                        DebugType.NetFull);
                    if (callback != null)
                    {
                        callback(true);
                    }

                    return;
                }

                // Removal uses the room and user ids from the reply rather than the roomId
                // argument.
                lobbyInfoCollection.RemoveUserFromLobby(response.memberData.roomId,
                    response.memberData.userId);

                if (callback != null)
                {
                    callback(true);
                }
            });

            _server.AddServerOperation(serverOp);
        }

        /// <summary>
        /// Unsubscribes before disposing the proxy, which destroys the proxy's child GameObject
        /// unless it is already being destroyed, then disposes this class's messenger.
        /// </summary>
        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            _server.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionError, OnConnectionError);
            _server.eventMessenger.RemoveListener((int) ConnectionEventType.ConnectionAuthenticated,
                OnConnectionAuthenticated);
            _server.eventMessenger.RemoveListener((int) CommonEventCode.MemberAdded, OnRoomMemberAdded);
            _server.eventMessenger.RemoveListener((int) CommonEventCode.MemberRemoved,
                OnRoomMemberRemoved);
            _server.eventMessenger.RemoveListener((int) CommonEventCode.MemberDataChanged,
                OnRoomMemberDataChanged);
            _server.eventMessenger.RemoveListener((int) CommonEventCode.RoomStateChanged, OnRoomStateChanged);
            _server.eventMessenger.RemoveListener((int) LobbyEventCode.BattleCreated,
                OnBattleLobbyCreated);
            _server.Dispose();
            _server = null;
            eventMessenger.Dispose();
            eventMessenger = null;

            base.Dispose();
        }
    }
}
