/*
 * Builds and owns the list of pocket unit cards. InitItems instantiates one card per pocket unit
 * under the ItemContainer child and keeps the cards in items. A press on a card comes back through
 * OnItemPress and goes out through the onItemPress callback. RemoveItem and Dispose dispose the
 * cards, and InitItems fills the cached references and the list that these members read.
 */
using System;
using System.Collections.Generic;
using ClientFramework;
using Games.Heroes.Core.Data;
using Games.Heroes.Core.Data.Static;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GameVis.Heroes.UI
{
    public class PocketUnitsPanel : PumpBehaviour
    {
        private RectTransform _scrollPanel;
        private RectTransform _itemContainer;

        public Image background;
        /// <summary>
        /// Set by whoever uses the panel; presses are dropped while it is null.
        /// </summary>
        public Action<PocketUnitItem> onItemPress;

        /// <summary>
        /// Cards in creation order. Each call to InitItems appends, so calling it twice duplicates
        /// the cards.
        /// </summary>
        public List<PocketUnitItem> items = new List<PocketUnitItem>();

        protected override void Awake()
        {
            base.Awake();
            // Set in Awake so the flag is in place as soon as the component is added, before any
            // Dispose call.
            _dontDestroyOnDispose = true;
        }

        public void InitItems(Dictionary<int, PocketUnit> pocketUnits, StaticGameData staticGameData)
        {
            _scrollPanel = transform.GetComponent<RectTransform>();
            _itemContainer = _scrollPanel.FindChild("ItemContainer").GetComponent<RectTransform>();
            background = transform.GetComponent<Image>();

            // One prefab is loaded, then instantiated once per pocket unit.
            var cardPrefab = Resources.Load<GameObject>("Heroes/UI/UnitCards/UnitCardM");

            foreach (var pocketUnit in pocketUnits.Values)
            {
                // Each pocket unit's type id must be a key in the static unit types.
                UnitType unitType = staticGameData.unitTypes[pocketUnit.unitTypeId];
                GameObject item = Object.Instantiate(cardPrefab);
                // worldPositionStays is false, so the card keeps its prefab-local layout inside
                // the container.
                item.transform.SetParent(_itemContainer, false);
                var pocketUnitItem = item.AddComponent<PocketUnitItem>();
                pocketUnitItem.Init(pocketUnit, unitType, this);
                items.Add(pocketUnitItem);
            }
        }

        public void OnItemPress(PocketUnitItem pocketUnitItem)
        {
            if (onItemPress != null) onItemPress(pocketUnitItem);
        }

        public void RemoveItem(int pocketUnitId)
        {
            int itemIndex = FindItemIndex(pocketUnitId);
            if (itemIndex < 0)
            {
                // Removing an id that has no card is treated as an error.
                throw new Exception();
            }
            var item = items[itemIndex];
            // The card is taken out of the list before it is disposed, so the list does not keep a
            // disposed card.
            items.RemoveAt(itemIndex);
            item.Dispose();
        }

        private int FindItemIndex(int pocketUnitId)
        {
            // Linear search that returns the first card with the id, or -1 when none matches.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].pocketUnitId == pocketUnitId)
                {
                    return i;
                }
            }
            return -1;
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            foreach (var pocketUnitItem in items)
            {
                pocketUnitItem.Dispose();
            }
            items.Clear();

            _scrollPanel = null;
            _itemContainer = null;
            background = null;

            base.Dispose();
        }
    }
}
