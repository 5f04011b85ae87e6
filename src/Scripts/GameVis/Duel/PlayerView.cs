/*
 * Holds one player's battle data for the duel view and owns that player's avatar. Initialize
 * copies the id, names, position and health, fills the given health widget, and spawns the avatar
 * prefab on the player's cell through the map. The avatar is rotated 90 degrees for the left
 * player and 270 for any other id. Dispose destroys the avatar but does not dispose the health
 * widget, which the battle screen releases.
 */
using ClientFramework;
using Framework.GameCore.Data;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using UnityEngine;

namespace GameVis.Duel
{
/// <summary>
/// Отображение игрока на экране боя, в лобби не используется!
/// </summary>
    public class PlayerView : PumpBehaviour
    {
        public int id;
        public string userId;
        public string userName;
        public CellPoint position;
        public int health;
        /// <summary>
        /// hasAttacked and hasMoved are reset to false by PlayerViewManager at every round start.
        /// </summary>
        public bool hasAttacked;
        public bool hasMoved;
        public CellPoint lastAttackPosition;

        private GameVisualization _gameVisualization;

        public GameObject avatarGO;
        public Transform avatarTransform;
        public Animator avatarAnimator;
        public Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI healthUI;

        public void Initialize(
            PlayerData playerData, GameVisualization gameVisualization,
            Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI healthUI)
        {
            id = playerData.id;
            userId = playerData.userId;
            userName = playerData.userName;

            position = playerData.position.MakeClone();
            health = playerData.health;

            _gameVisualization = gameVisualization;
            this.healthUI = healthUI;
            // The widget gets one heart per point of MagicNumbers.maxPlayerHealth, then shows the
            // current health.
            healthUI.Init(MagicNumbers.maxPlayerHealth);
            healthUI.SetHealth(health);

            var avatarPrefab = Resources.Load<GameObject>("Heroes/Units/Prefabs/Archer");
            avatarGO = Instantiate(avatarPrefab);
            avatarTransform = avatarGO.transform;
            avatarAnimator = avatarTransform.GetChild(0).GetComponent<Animator>();
            // gameVisualization.mapView must already exist, because the avatar is placed on the
            // cell at this player's position.
            avatarTransform.position = _gameVisualization.mapView.GetCellAt(id, position).transform.position;
            avatarTransform.rotation = id == MagicNumbers.leftPlayerId
                ? Quaternion.Euler(0, 90, 0)
                : Quaternion.Euler(0, 270, 0);
        }

        public override void Dispose()
        {
            if (isDisposed)
                return;

            Destroy(avatarGO);
            avatarGO = null;
            avatarTransform = null;
            avatarAnimator = null;
            _gameVisualization = null;

            base.Dispose();
        }
    }
}
