/*
 * Keeps a battle's player views in a dictionary keyed by player id and creates each one under a
 * shared container object. GameVisualization adds the players at battle start, looks them up by
 * player id or user id, clears their per-round move and attack flags when a round starts, and
 * disposes them all on teardown.
 */
using System.Collections.Generic;
using ClientFramework;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;
using Games.Duel.Core.Data;
using UnityEngine;

namespace GameVis.Duel
{
    public class PlayerViewManager : PumpBehaviour
    {
        public GameVisualization gameVisualization;

        public Transform itemContainer;

        public Dictionary<int, PlayerView> items = new Dictionary<int, PlayerView>();

        public PlayerView CreatePlayer(
            PlayerData playerData, GameVisualization gameVis,
            Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI healthUI)
        {
            gameVisualization = gameVis;

            var playerGameObject = new GameObject("Player " + playerData.id);
            playerGameObject.transform.parent = itemContainer;
            var player = playerGameObject.AddComponent<PlayerView>();
            player.Initialize(playerData, gameVisualization, healthUI);
            // Player ids must be unique, because Dictionary.Add throws on a duplicate key.
            items.Add(player.id, player);

            return player;
        }

        public void RemoveItem(PlayerView playerView, bool dispose)
        {
            items.Remove(playerView.id);
            if (dispose)
                playerView.Dispose();
        }

        public PlayerView GetPlayer(int playerId)
        {
            // Returns null when no player has that id.
            if (!items.ContainsKey(playerId)) return null;
            return items[playerId];
        }
        
        public PlayerView GetPlayerByUserId(string userId)
        {
            // Linear scan that returns the first view with a matching user id, or null if none
            // matches.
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
                item.hasAttacked = false;
                item.hasMoved = false;
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            // Each view is disposed before the dictionary is cleared, which destroys its avatar.
            foreach (var item in items.Values)
            {
                item.Dispose();
            }

            items.Clear();
            itemContainer = null;
            gameVisualization = null;

            base.Dispose();
        }
    }
}
