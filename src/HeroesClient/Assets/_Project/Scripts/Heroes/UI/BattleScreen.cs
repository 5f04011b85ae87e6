/*
 * Drives the battle HUD. Initialize looks up each label, button and panel by child path under the
 * screen's RectTransform and adds the UnitInfoPanel and PocketUnitsPanel components at runtime,
 * and the public fields then expose these handles. SetCurrentPlayerTurn marks which side is
 * moving. GetCellUnderMouse turns the mouse position into the CellView under it through a physics
 * raycast, which is skipped while the pointer is over UI. Dispose releases the handles and
 * disposes the two panels that Initialize created, so it pairs with Initialize.
 */
using System;
using ClientFramework;
using ClientFramework.UI;
using ClientFramework.UI.Screens;
using Framework.GameCore.Data;
using Games.Heroes.Core;
using Games.Heroes.Core.Data;
using GameVis.Heroes.Map;
using GameVis.Heroes.Units;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GameVis.Heroes.UI
{
    public class BattleScreen : ScreenUIElement
    {
        public Text playerAName;
        public Outline playerAHighlight;
        public Text playerAState;
        public Text playerBName;
        public Outline playerBHighlight;
        public Text playerBState;
        public Text battleStateText;
        public Text roundNumText;
        public UnitInfoPanel unitInfoPanel;
        public Button surrenderButton;
        public GameObject playerControlsPanel;
        public Button endTurnButton;
        public Button unitDefendButton;
        public GameObject placeQuotePanel;
        public Image placeQuotePanelBackground;
        public Text placeQuoteValueText;
        public PocketUnitsPanel pocketUnitsPanel;
        public Text timerText;
        public GameObject playerTurnTimerGO;
        public Image playerTurnTimeProgressBar;

        /// <summary>
        /// Ray length in world units for the cell pick in Cast; cells farther than 1000 units from
        /// the main camera are not hit.
        /// </summary>
        public static float maxRayDistance = 1000;
        /// <summary>
        /// Physics layer index of the cell colliders. GetCellUnderMouse shifts it into a bit mask,
        /// 1 &lt;&lt; 20 = 1048576, so only that layer is tested.
        /// </summary>
        public static byte cellLayer = 20;

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            // Every lookup below expects the named child to exist: Find returns null for a missing
            // path, and the following GetComponent call then throws. The player name objects carry
            // both a Text and an Outline, and the outline serves as the turn highlight.
            Transform child = rectTransform.FindChild("PlayerAName");
            playerAName = child.GetComponent<Text>();
            playerAHighlight = child.GetComponent<Outline>();

            child = rectTransform.FindChild("PlayerAState");
            playerAState = child.GetComponent<Text>();

            child = rectTransform.FindChild("PlayerBName");
            playerBName = child.GetComponent<Text>();
            playerBHighlight = child.GetComponent<Outline>();

            child = rectTransform.FindChild("PlayerBState");
            playerBState = child.GetComponent<Text>();

            child = rectTransform.FindChild("BattleState");
            battleStateText = child.GetComponent<Text>();

            child = rectTransform.FindChild("RoundNum");
            roundNumText = child.GetComponent<Text>();

            var unitInfoPanelGO = rectTransform.FindChild("UnitInfoPanel").gameObject;
            // UnitInfoPanel is added as a component here rather than taken from the prefab; when
            // the object is active its Awake runs at once, and that Awake hides the panel.
            unitInfoPanel = unitInfoPanelGO.AddComponent<UnitInfoPanel>();

            child = rectTransform.FindChild("SurrenderButton");
            surrenderButton = child.GetComponent<Button>();

            var playerControlsTransform = rectTransform.FindChild("PlayerControlsPanel");
            playerControlsPanel = playerControlsTransform.gameObject;
            // The command controls start hidden, and nothing in this class shows them again.
            playerControlsPanel.SetActive(false);

            child = playerControlsTransform.FindChild("CommandButtons/EndTurnButton");
            endTurnButton = child.GetComponent<Button>();

            child = playerControlsTransform.FindChild("CommandButtons/UnitDefendButton");
            unitDefendButton = child.GetComponent<Button>();

            child = playerControlsTransform.FindChild("PlaceQuotePanel");
            placeQuotePanel = child.gameObject;

            placeQuoteValueText = child.FindChild("Value").GetComponent<Text>();
            placeQuotePanelBackground = child.GetComponent<Image>();

            var pocketUnitsPanelGO = playerControlsTransform.FindChild("PocketUnitsPanel").gameObject;
            // Like UnitInfoPanel, the pocket units panel is added at runtime; its cards are
            // created later by InitItems.
            pocketUnitsPanel = pocketUnitsPanelGO.AddComponent<PocketUnitsPanel>();

            timerText = rectTransform.Find("TimerText").GetComponent<Text>();
            playerTurnTimerGO = rectTransform.Find("TurnTimePanel").gameObject;
            playerTurnTimeProgressBar = rectTransform.Find("TurnTimePanel/Progress").GetComponent<Image>();

            return true;
        }

        /// <summary>
        /// The highlight follows playerId alone, while a state label shows the moving text only
        /// when activePhase is also true. For example, the left player id with activePhase false
        /// outlines the left name but sets both state labels to the waiting text. An id that
        /// matches neither side clears both outlines.
        /// </summary>
        public void SetCurrentPlayerTurn(int playerId, bool activePhase)
        {
            playerAHighlight.enabled = playerId == MagicNumbers.leftPlayerId;
            playerAState.text = activePhase && playerId == MagicNumbers.leftPlayerId ? "Ходит" : "Ждет";

            playerBHighlight.enabled = playerId == MagicNumbers.rightPlayerId;
            playerBState.text = activePhase && playerId == MagicNumbers.rightPlayerId ? "Ходит" : "Ждет";
        }

        public CellView GetCellUnderMouse()
        {
            RaycastHit _;
            GameObject go;
            if (Cast(out _, out go, 1 << cellLayer))
            {
                // Returns null when the struck object has no CellView component.
                return go.GetComponent<CellView>();
            }
            return null;
        }

        /// <summary>
        /// Picks the object under the mouse on the layers in mask. While the pointer is over an
        /// EventSystem object it returns false with a default hit and a null go, so clicks on HUD
        /// elements do not fall through to the board. It uses Camera.main, so a camera tagged
        /// MainCamera must exist.
        /// </summary>
        private static bool Cast(out RaycastHit hit, out GameObject go, int mask)
        {
            go = null;

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem.IsPointerOverGameObject())
            {
                hit = new RaycastHit();
                return false;
            }

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, maxRayDistance, mask))
            {
                go = hit.transform.gameObject;
                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            playerAName = null;
            playerAHighlight = null;
            playerAState = null;
            playerBName = null;
            playerBHighlight = null;
            playerBState = null;
            battleStateText = null;
            roundNumText = null;
            surrenderButton = null;
            endTurnButton = null;
            unitDefendButton = null;
            playerControlsPanel = null;

            // Initialize added these two panels, so they are disposed here, before base.Dispose
            // runs.
            pocketUnitsPanel.Dispose();
            pocketUnitsPanel = null;

            unitInfoPanel.Dispose();
            unitInfoPanel = null;

            placeQuotePanel = null;
            placeQuotePanelBackground = null;
            placeQuoteValueText = null;

            base.Dispose();
        }
    }
}
