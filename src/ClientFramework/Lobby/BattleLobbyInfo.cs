/*
 * A client-side record of one battle room, identified by battle id for the lobby info collection.
 * Besides the room's description, state, member map and counts, it holds userMemberData: a
 * separate entry for the current app user, built from the application's user id and screen name,
 * which starts out NotInRoom and offline. Both timestamps start at DateTime.MinValue until the
 * first short or detailed update.
 */
using Framework.Common;
using Framework.Photon;
using Framework.Photon.Data;
using Framework.Photon.Data.Battle;
using ClientFramework.App;
using System;
using System.Collections.Generic;

namespace ClientFramework.Lobby
{
    public class BattleLobbyInfo : IHaveID<string>
    {
        public string id { get; private set; }
        public BattleDescriptionBase battleDescription;
        public RoomState roomState;
        public Dictionary<string, RoomMemberData> members = new Dictionary<string, RoomMemberData>();
        public RoomMemberData userMemberData;
        public int memberCount;
        public int onlineMemberCount;
        public DateTime lastShortUpdate = DateTime.MinValue;
        public DateTime lastDetailUpdate = DateTime.MinValue;

        public BattleLobbyInfo(string battleId, BattleDescriptionBase battleDescription, RoomState roomState)
        {
            this.id = battleId;
            this.battleDescription = battleDescription;
            this.roomState = roomState;
            userMemberData = new RoomMemberData() {
                userId = ClientApplication.instance.appUser.userId, 
                userName = ClientApplication.instance.appUser.socialData.screenName,
                memberRole = RoomMemberRole.NotInRoom,
                currentlyInRoom = false
            };
        }
    }
}
