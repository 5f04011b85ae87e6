/*
 * Creates PlayerView objects under itemContainer, indexes them by player id, and looks them up by
 * id or by user id. At the start of each round, OnRoundStarted resets every player's placement
 * quota to the shared per-round constant. Dispose disposes every player view and clears the index.
 */
using Framework.GameCore.Data.Events;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using System.Collections.Generic;
using UnityEngine;
using GameVis.Heroes.Map;

using ClientFramework;
using Framework.GameCore.Data;

namespace GameVis.Heroes
{
    public class PlayerViewManager : PumpBehaviour
    {
        public GameVisualization gameVisualization;
        public Transform itemContainer;

        public Dictionary<int, PlayerView> items = new Dictionary<int, PlayerView>();
 
        public PlayerView CreatePlayer(PlayerData playerData, GameVisualization gameVis)
        {
            var gameGO = new GameObject("Player " + playerData.id);
            gameGO.transform.parent = itemContainer;
            PlayerView playerView = gameGO.AddComponent<PlayerView>();
            playerView.Initialize(playerData);

            // Dictionary.Add throws if a player with the same id was already created.
            items.Add(playerView.id, playerView);

            return playerView;
        }

        public void RemoveItem(PlayerView playerView, bool dispose)
        {
            // The view is always removed from the index, but it is disposed only when asked;
            // otherwise the caller keeps it.
            items.Remove(playerView.id);

            if (dispose)
            {
                playerView.Dispose();
            }
        }

        public PlayerView GetPlayer(int playerId)
        {
            // An unknown id yields null instead of throwing.
            if (!items.ContainsKey(playerId))
            {
                return null;
            }
            
            return items[playerId];
        }
        
        /// <summary>
        /// Linear scan that returns the first view whose userId matches, or null if none does.
        /// </summary>
        public PlayerView GetPlayerByUserId(string userId)
        {
            foreach (var item in items.Values)
            {
                if (item.userId == userId) return item;
            }
            return null;
        }

        public void OnRoundStarted(RoundStartedGameEvent gameEvent)
        {
            foreach (var item in items.Values)
            {
                item.placeQuote = MagicNumbers.placeQuotePerRound;
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            foreach (var i in items.Values)
            {
                i.Dispose();
            }
            items.Clear();

            itemContainer = null;
            gameVisualization = null;

            base.Dispose();
        }
    }
}
