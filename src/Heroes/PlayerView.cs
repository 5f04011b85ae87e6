/*
 * Holds one player's id, user identity, pocket units keyed by unit id, and the remaining placement
 * count, all copied from PlayerData by Initialize.
 */
using Games.Heroes.Core.Data;
using System.Collections.Generic;
using UnityEngine;
using ClientFramework;

namespace GameVis.Heroes
{
    public class PlayerView : PumpBehaviour
    {
        public int id;

        public string userId;
        public string userName;

        public Dictionary<int, PocketUnit> pocketUnits = new Dictionary<int, PocketUnit>();
        public int placeQuote;

        public void Initialize(PlayerData playerData)
        {
            id = playerData.id;
            userId = playerData.userId;
            userName = playerData.userName;
            
            foreach (PocketUnit pocketUnit in playerData.pocketUnits)
            {
                // Dictionary.Add throws on a duplicate pocket unit id, and also on a second
                // Initialize call, because the dictionary is never cleared before filling.
                pocketUnits.Add(pocketUnit.id, pocketUnit);
            }

            placeQuote = playerData.placeQuote;
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            pocketUnits.Clear();

            base.Dispose();
        }
    }
}
