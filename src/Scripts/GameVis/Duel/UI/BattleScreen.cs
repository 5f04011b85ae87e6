/*
 * Binds the battle HUD prefab's named children to fields. Each side has a name, a highlight
 * outline, a state text and a health panel, and the screen also has the battle state and round
 * texts, a surrender button and the turn timer. Side A is the left player and side B the right.
 * SetCurrentPlayerTurn marks whose turn it is, and Dispose releases the health widgets that
 * Initialize added.
 */
using System;
using ClientFramework;
using ClientFramework.UI.Screens;
using Games.Duel.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GameVis.Duel.UI
{
    public class BattleScreen : ScreenUIElement
    {
        public Text playerAName;
        public Outline playerAHighlight;
        public Text playerAState;
        public Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI playerAHealth;

        public Text playerBName;
        public Outline playerBHighlight;
        public Text playerBState;
        public Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI playerBHealth;

        public Text battleStateText;
        public Text roundNumText;

        public Button surrenderButton;

        public Text timerText;
        public GameObject playerTurnTimerGO;
        public Image playerTurnTimeProgressBar;

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            // Children are looked up by exact name. A renamed child makes FindChild return null,
            // and the following GetComponent call throws.
            var panel = rectTransform.FindChild("PlayerAName");
            playerAName = panel.GetComponent<Text>();
            playerAHighlight = panel.GetComponent<Outline>();
            panel = rectTransform.FindChild("PlayerAState");
            playerAState = panel.GetComponent<Text>();

            panel = rectTransform.FindChild("PlayerAHealthPanel");
            // The health widgets are added as new components here rather than read from the
            // prefab, and Dispose disposes them.
            playerAHealth = panel.gameObject.AddComponent<Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI>();

            panel = rectTransform.FindChild("PlayerBName");
            playerBName = panel.GetComponent<Text>();
            playerBHighlight = panel.GetComponent<Outline>();
            panel = rectTransform.FindChild("PlayerBState");
            playerBState = panel.GetComponent<Text>();
            
            panel = rectTransform.FindChild("PlayerBHealthPanel");
            playerBHealth = panel.gameObject.AddComponent<Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI>();

            panel = rectTransform.FindChild("BattleState");
            battleStateText = panel.GetComponent<Text>();

            panel = rectTransform.FindChild("RoundNum");
            roundNumText = panel.GetComponent<Text>();
            
            panel = rectTransform.FindChild("SurrenderButton");
            surrenderButton = panel.GetComponent<Button>();

            timerText = rectTransform.Find("TimerText").GetComponent<Text>();
            playerTurnTimerGO = rectTransform.Find("TurnTimePanel").gameObject;
            // The progress bar sits inside the timer panel, which GameVisualization shows only
            // during a timed local turn.
            playerTurnTimeProgressBar = rectTransform.Find("TurnTimePanel/Progress").GetComponent<Image>();

            return true;
        }

        /// <summary>
        /// Only the matching side gets its outline. That side's state reads "Ходит" when
        /// activePhase is true, and every other case reads "Ждет". With activePhase false the
        /// player is still outlined, as happens after a finished turn.
        /// </summary>
        public void SetCurrentPlayerTurn(int playerId, bool activePhase)
        {
            playerAHighlight.enabled = playerId == MagicNumbers.leftPlayerId;
            playerAState.text = activePhase && playerId == MagicNumbers.leftPlayerId ? "Ходит" : "Ждет";
            playerBHighlight.enabled = playerId == MagicNumbers.rightPlayerId;
            playerBState.text = activePhase && playerId == MagicNumbers.rightPlayerId ? "Ходит" : "Ждет";
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            playerAName = null;
            playerAHighlight = null;
            playerAState = null;
            // Disposing the health widget destroys its hearts.
            playerAHealth.Dispose();
            playerAHealth = null;

            playerBName = null;
            playerBHighlight = null;
            playerBState = null;
            playerBHealth.Dispose();
            playerBHealth = null;

            battleStateText = null;
            roundNumText = null;
            surrenderButton = null;

            base.Dispose();
        }
    }
}
