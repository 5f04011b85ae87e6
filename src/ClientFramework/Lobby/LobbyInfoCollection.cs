/*
 * A client cache of battle rooms keyed by battle id, fed by short and full server updates and by
 * member and state changes. Short updates touch only the state, the counts and the current user's
 * role. Full updates replace the member map and recompute the counts and the user's role from it.
 * Member additions and removals adjust memberCount and onlineMemberCount step by step rather than
 * recounting, and keep userMemberData in step when the change concerns the current user. The two
 * update methods always raise BattlesInfoChanged, while the remove, member and state methods raise
 * it only when something actually changed.
 */
using Framework.Common;
using Framework.Common.Collections;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using ClientFramework.App;
using System;
using System.Collections.Generic;

namespace ClientFramework.Lobby
{
    public class LobbyInfoCollection : ItemCollection<string, BattleLobbyInfo>
    {
        public LobbyInfoCollection() : base(null)
        {
        }

        /// <summary>
        /// Returns a new list of the rooms where the current user is a Player and the room is
        /// neither Closed nor Finished. For example, a Starting room where the user's role is
        /// NotInRoom is left out.
        /// </summary>
        public List<BattleLobbyInfo> GetUserBattleLobbies()
        {
            List<BattleLobbyInfo> battleLobbies = new List<BattleLobbyInfo>();
            foreach (var battleLobbyInfo in _items.Values)
            {
                if (battleLobbyInfo.roomState != RoomState.Closed && battleLobbyInfo.roomState != RoomState.Finished &&
                    battleLobbyInfo.userMemberData.memberRole == RoomMemberRole.Player)
                {
                    battleLobbies.Add(battleLobbyInfo);
                }
            }
            return battleLobbies;
        }

        /// <summary>
        /// A private helper used by both update methods after their own lookup; a duplicate id
        /// throws InvalidOperationException.
        /// </summary>
        private BattleLobbyInfo AddBattleInfo(string battleId, BattleDescriptionBase battleDescription, RoomState roomState)
        {
            if (HaveItem(battleId))
            {
                throw new InvalidOperationException();
            }
            var battleLobbyInfo = new BattleLobbyInfo(battleId, battleDescription, roomState);
            AddItem(battleLobbyInfo);
            return battleLobbyInfo;
        }

        //------------------------------------------------
        public void UpdateShortBattleLobbyData(ShortBattleLobbyData shortBattleLobbyData, RoomMemberData memberData)
        {
            var battleLobbyInfo = GetItem(shortBattleLobbyData.battleId);
            if (battleLobbyInfo == null)
            {
                battleLobbyInfo = AddBattleInfo(shortBattleLobbyData.battleId, shortBattleLobbyData.battleDescription, shortBattleLobbyData.roomState);
            }
            else
            {
                battleLobbyInfo.roomState = shortBattleLobbyData.roomState;
            }
            battleLobbyInfo.memberCount = shortBattleLobbyData.memberCount;
            battleLobbyInfo.onlineMemberCount = shortBattleLobbyData.onlineMemberCount;
            // A null memberData resets the current user to NotInRoom and offline for this room.
            if (memberData != null)
            {
                battleLobbyInfo.userMemberData.memberRole = memberData.memberRole;
                battleLobbyInfo.userMemberData.currentlyInRoom = memberData.currentlyInRoom;
            }
            else
            {
                battleLobbyInfo.userMemberData.memberRole = RoomMemberRole.NotInRoom;
                battleLobbyInfo.userMemberData.currentlyInRoom = false;
            }
            // Only the short timestamp moves here; lastDetailUpdate stays as it was, because the
            // member map was not refreshed.
            battleLobbyInfo.lastShortUpdate = DateTime.Now;
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
        }

        public BattleLobbyInfo UpdateFullBattleLobbyData(BattleLobbyData fullBattleLobbyData)
        {
            var battleLobbyInfo = GetItem(fullBattleLobbyData.battleId);
            if (battleLobbyInfo == null)
            {
                battleLobbyInfo = AddBattleInfo(fullBattleLobbyData.battleId, fullBattleLobbyData.battleDescription, fullBattleLobbyData.roomState);
            }
            else
            {
                battleLobbyInfo.roomState = fullBattleLobbyData.roomState;
            }
            // The server's member map replaces the cached one instead of being merged into it. A
            // null map becomes an empty one, so the ContainsKey check and the counting loop below
            // still work.
            battleLobbyInfo.members = fullBattleLobbyData.members;
            if (battleLobbyInfo.members == null)
            {
                battleLobbyInfo.members = new Dictionary<string, RoomMemberData>();
            }
            // The description is overwritten even on an existing entry, unlike the short update,
            // which keeps the description the entry was created with.
            battleLobbyInfo.battleDescription = fullBattleLobbyData.battleDescription;
            string userId = ClientApplication.instance.appUser.userId;
            if (battleLobbyInfo.members.ContainsKey(userId))
            {
                battleLobbyInfo.userMemberData.memberRole = battleLobbyInfo.members[userId].memberRole;
                battleLobbyInfo.userMemberData.currentlyInRoom = battleLobbyInfo.members[userId].currentlyInRoom;
            }
            else
            {
                battleLobbyInfo.userMemberData.memberRole = RoomMemberRole.NotInRoom;
                battleLobbyInfo.userMemberData.currentlyInRoom = false;
            }
            // Online members are counted from the new map. For example, three members of which two
            // have currentlyInRoom set give memberCount 3 and onlineMemberCount 2.
            int onlineMemberCount = 0;
            foreach (var battleMemberData in battleLobbyInfo.members.Values)
            {
                if (battleMemberData.currentlyInRoom)
                {
                    onlineMemberCount++;
                }
            }
            battleLobbyInfo.memberCount = battleLobbyInfo.members.Count;
            battleLobbyInfo.onlineMemberCount = onlineMemberCount;
            // A full update refreshes both timestamps.
            battleLobbyInfo.lastShortUpdate = DateTime.Now;
            battleLobbyInfo.lastDetailUpdate = DateTime.Now;
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
            return battleLobbyInfo;
        }

        public void RemoveBattles(List<string> battleIdList)
        {
            bool wasRemoved = false;
            foreach (var battleId in battleIdList)
            {
                if (!HaveItem(battleId))
                {
                    continue;
                }
                var battleLobbyInfo = GetItem(battleId);
                // The state is set to Closed before removal, so any code still holding the removed
                // BattleLobbyInfo sees a closed room.
                battleLobbyInfo.roomState = RoomState.Closed;
                RemoveItem(battleId, false);
                wasRemoved = true;
            }
            // BattlesInfoChanged is raised once for the whole batch, and not at all when none of
            // the ids was cached.
            if (!wasRemoved)
            {
                return;
            }
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
        }

        public void AddOrUpdateLobbyMember(string battleId, RoomMemberData memberData)
        {
            var battleLobbyInfo = GetItem(battleId);
            if (battleLobbyInfo == null)
            {
                return;
            }
            // A member entry with role NotInRoom is rejected with InvalidOperationException.
            if (memberData.memberRole == RoomMemberRole.NotInRoom)
            {
                throw new InvalidOperationException();
            }
            bool wasChanged = false;
            // A new member raises memberCount by one, and raises onlineMemberCount by one only if
            // that member is online. For an existing member, only the online flag and the role are
            // copied into the stored entry, and onlineMemberCount changes only when the flag
            // flips.
            if (!battleLobbyInfo.members.ContainsKey(memberData.userId))
            {
                battleLobbyInfo.members[memberData.userId] = memberData;
                battleLobbyInfo.memberCount++;
                if (memberData.currentlyInRoom)
                {
                    battleLobbyInfo.onlineMemberCount++;
                }
                wasChanged = true;
            }
            else
            {
                var existingMemberData = battleLobbyInfo.members[memberData.userId];
                if (existingMemberData.currentlyInRoom != memberData.currentlyInRoom)
                {
                    existingMemberData.currentlyInRoom = memberData.currentlyInRoom;
                    if (existingMemberData.currentlyInRoom)
                    {
                        battleLobbyInfo.onlineMemberCount++;
                    }
                    else
                    {
                        battleLobbyInfo.onlineMemberCount--;
                    }
                    wasChanged = true;
                }
                if (existingMemberData.memberRole != memberData.memberRole)
                {
                    existingMemberData.memberRole = memberData.memberRole;
                    wasChanged = true;
                }
            }
            if (!wasChanged)
            {
                return;
            }
            // userMemberData is a different object from the entry in members, so the current
            // user's role and online flag are copied into it explicitly.
            if (battleLobbyInfo.userMemberData.userId == memberData.userId)
            {
                battleLobbyInfo.userMemberData.memberRole = memberData.memberRole;
                battleLobbyInfo.userMemberData.currentlyInRoom = memberData.currentlyInRoom;
            }
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
        }

        public void RemoveUserFromLobby(string battleId, string userId)
        {
            var battleLobbyInfo = GetItem(battleId);
            if (battleLobbyInfo == null)
            {
                return;
            }
            bool wasRemoved = false;
            // Removing a member who was online lowers both counts. For example, 3 members with 2
            // online become 2 members with 1 online.
            if (battleLobbyInfo.members.ContainsKey(userId))
            {
                var existingMemberData = battleLobbyInfo.members[userId];
                if (existingMemberData.currentlyInRoom)
                {
                    battleLobbyInfo.onlineMemberCount--;
                }
                battleLobbyInfo.members.Remove(userId);
                battleLobbyInfo.memberCount--;
                wasRemoved = true;
            }
            if (!wasRemoved)
            {
                return;
            }
            if (battleLobbyInfo.userMemberData.userId == userId)
            {
                battleLobbyInfo.userMemberData.memberRole = RoomMemberRole.NotInRoom;
                battleLobbyInfo.userMemberData.currentlyInRoom = false;
            }
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
        }

        public void UpdateRoomState(string battleId, RoomState roomState)
        {
            var battleLobbyInfo = GetItem(battleId);
            if (battleLobbyInfo == null)
            {
                // Unknown battle ids are logged and ignored; no entry is created for them.
                DebugUtils.LogWarning("UpdateRoomState(" + battleId + "," + roomState + ") failed. battle not found", DebugType.Default);
                return;
            }
            // An unchanged state returns before BattlesInfoChanged is raised, so repeated notices
            // of the same state do not wake the listeners.
            if (battleLobbyInfo.roomState == roomState)
            {
                return;
            }
            battleLobbyInfo.roomState = roomState;
            eventMessenger.Raise(new SimpleEvent((int) LobbyEventType.BattlesInfoChanged));
        }
    }
}
