/*
 * Builds the battlefield from a prefab, wraps its two nine-cell fields in CellView components
 * keyed by player id, and recolours those cells for the default, attack and move phases. Cell ids
 * are the child names 0 to 8 under FieldA for the left player and FieldB for the right player, and
 * neighbour checks use MagicNumbers.cellNeighbours. It also maps a board position to its cell and
 * finds the cell under the mouse by raycast. Initialize runs from Awake, so the map is ready as
 * soon as AddComponent returns, before PlayerView places avatars on its cells.
 */
using System.Collections.Generic;
using ClientFramework;
using Framework.GameCore.Data;
using Games.Duel.Core;
using Games.Duel.Core.Data;
using UnityEngine;

namespace GameVis.Duel
{
    public class MapView : PumpBehaviour
    {
        public Dictionary<int, List<CellView>> playerCells;
        /// <summary>
        /// Raycast range in world units for mouse picking.
        /// </summary>
        private static float maxCastDistance = 1000.0f;

        private GameObject _battlefieldGO;

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            var battleFieldPrefab = Resources.Load<GameObject>("Duel/Battlefield");
            _battlefieldGO = Instantiate(battleFieldPrefab);

            playerCells = new Dictionary<int, List<CellView>>();

            var viewList = new List<CellView>();
            var field = _battlefieldGO.transform.Find("FieldA");
            for (int i = 0; i < 9; ++i)
            {
                // Each field must have children named "0" to "8". A missing child makes Find
                // return null, and this line then throws.
                var cellGameObject = field.Find(i.ToString()).gameObject;
                var cellView = cellGameObject.AddComponent<CellView>();
                cellView.Initialize(cellId: i, playerId: MagicNumbers.leftPlayerId);
                viewList.Add(cellView);
            }
            playerCells.Add(MagicNumbers.leftPlayerId, viewList);

            viewList = new List<CellView>();
            field = _battlefieldGO.transform.Find("FieldB");
            for (int i = 0; i < 9; ++i)
            {
                var cellGameObject = field.Find(i.ToString()).gameObject;
                var cellView = cellGameObject.AddComponent<CellView>();
                cellView.Initialize(cellId: i, playerId: MagicNumbers.rightPlayerId);
                viewList.Add(cellView);
            }
            playerCells.Add(MagicNumbers.rightPlayerId, viewList);

            return true;
        }

        public void SetDefaultHighlightMode()
        {
            foreach (var cellViews in playerCells.Values)
            {
                foreach (var cellView in cellViews)
                {
                    cellView.highlightMode = CellHighlightMode.Default;
                }
            }
        }

        /// <summary>
        /// With a negative lastAttackCellId, the whole target side shows AvailableToBeingAttacked
        /// and the other side shows AvailableToAttack. Otherwise only the last attacked cell and
        /// its neighbours on the target side become AvailableToAttack, and every other cell on
        /// either side becomes Default. Example: 4 marks cell 4 plus each id listed in
        /// cellNeighbours[4].
        /// </summary>
        public void SetAttackHighlightMode(int targetPlayerId, int lastAttackCellId)
        {
            foreach (var cellItem in playerCells)
            {
                var playerId = cellItem.Key;
                var isTarget = playerId == targetPlayerId;
                foreach (var cellView in cellItem.Value)
                {
                    if (lastAttackCellId < 0)
                    {
                        cellView.highlightMode = isTarget ? CellHighlightMode.AvailableToBeingAttacked : CellHighlightMode.AvailableToAttack;
                    }
                    else if (isTarget && (
                                 cellView.cellId == lastAttackCellId ||
                                 MagicNumbers.cellNeighbours[lastAttackCellId].Contains(cellView.cellId)))
                    {
                        cellView.highlightMode = CellHighlightMode.AvailableToAttack;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.Default;
                    }
                }
            }
        }
        
        /// <summary>
        /// Marks fromCellId and its neighbours on the given player's side as AvailableToMove and
        /// resets every other cell on both sides. fromCellId must be a valid index into
        /// cellNeighbours.
        /// </summary>
        public void SetMoveHighlightMode(int playerId, int fromCellId)
        {
            foreach (var cellItem in playerCells)
            {
                var isTarget = cellItem.Key == playerId;
                foreach (var cellView in cellItem.Value)
                {
                    if (isTarget && (
                            cellView.cellId == fromCellId ||
                            MagicNumbers.cellNeighbours[fromCellId].Contains(cellView.cellId)))
                    {
                        cellView.highlightMode = CellHighlightMode.AvailableToMove;
                    }
                    else
                    {
                        cellView.highlightMode = CellHighlightMode.Default;
                    }
                }
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            // Each cell is disposed before the dictionary is cleared, which destroys its material.
            // The battlefield object itself is destroyed afterwards.
            foreach (var cellViews in playerCells.Values)
            {
                foreach (var cellView in cellViews)
                {
                    cellView.Dispose();
                }

                cellViews.Clear();
            }

            playerCells.Clear();

            Destroy(_battlefieldGO);
            _battlefieldGO = null;

            base.Dispose();
        }

        public CellView GetCellAt(int playerId, CellPoint position)
        {
            // The position is converted to an index into that player's list. An id outside 0 to
            // Count-1 is logged with its value before the list is indexed.
            var cellId = MagicNumbers.PointToCellId(position);
            var cellsList = playerCells[playerId];
            if (cellId < 0 || cellId >= cellsList.Count)
            {
                Debug.LogError("cellId=" + cellId);
            }
            return cellsList[cellId];
        }

        public CellView GetCellUnderMouse()
        {
            RaycastHit hit;
            GameObject raycastObject;

            // The mask 1 << 20 limits the ray to physics layer 20. A hit on an object without a
            // CellView returns null.
            if (Cast(out hit, out raycastObject, mask: 1 << 20))
            {
                var cellView = raycastObject.GetComponent<CellView>();
                if (cellView != null)
                {
                    Debug.Log("Click on cell " + raycastObject.name);
                    return cellView;
                }
            }

            return null;
        }

        /// <summary>
        /// Casts from the main camera through the mouse position. go stays null when nothing is
        /// hit.
        /// </summary>
        private static bool Cast(out RaycastHit hit, out GameObject go, int mask)
        {
            go = null;
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (!Physics.Raycast(ray, out hit, maxCastDistance, mask))
                return false;
            go = hit.transform.gameObject;
            return true;
        }
    }
}
