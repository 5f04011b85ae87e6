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

            var playerAPanel = rectTransform.FindChild("PlayerAName");
            playerAName = playerAPanel.GetComponent<Text>();
            playerAHighlight = playerAPanel.GetComponent<Outline>();
            playerAPanel = rectTransform.FindChild("PlayerAState");
            playerAState = playerAPanel.GetComponent<Text>();

            playerAPanel = rectTransform.FindChild("PlayerAHealthPanel");
            playerAHealth = playerAPanel.gameObject.AddComponent<Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI>();

            playerAPanel = rectTransform.FindChild("PlayerBName");
            playerBName = playerAPanel.GetComponent<Text>();
            playerBHighlight = playerAPanel.GetComponent<Outline>();
            playerAPanel = rectTransform.FindChild("PlayerBState");
            playerBState = playerAPanel.GetComponent<Text>();
            
            playerAPanel = rectTransform.FindChild("PlayerBHealthPanel");
            playerBHealth = playerAPanel.gameObject.AddComponent<Assets.Scripts.GameVis.Duel.UI.PlayerHealthUI>();

            playerAPanel = rectTransform.FindChild("BattleState");
            battleStateText = playerAPanel.GetComponent<Text>();

            playerAPanel = rectTransform.FindChild("RoundNum");
            roundNumText = playerAPanel.GetComponent<Text>();
            
            playerAPanel = rectTransform.FindChild("SurrenderButton");
            surrenderButton = playerAPanel.GetComponent<Button>();

            timerText = rectTransform.Find("TimerText").GetComponent<Text>();
            playerTurnTimerGO = rectTransform.Find("TurnTimePanel").gameObject;
            playerTurnTimeProgressBar = rectTransform.Find("TurnTimePanel/Progress").GetComponent<Image>();

            return true;
        }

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
