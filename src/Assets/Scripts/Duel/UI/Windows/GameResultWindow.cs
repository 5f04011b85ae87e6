/*
 * Shows a modal message naming the winner of a finished game, built from a shared message-window
 * prefab. Create loads the window and then calls Init, which needs the Text and Button references
 * that Initialize found by child name. Clicking OK or clicking outside the window runs the stored
 * callback and then disposes the window.
 */
using System;
using ClientFramework.UI.Windows;
using Games.Duel.Core.Data;
using UnityEngine.UI;

namespace GameVis.Duel.UI.Windows
{
    public class GameResultWindow : ModalWindow
    {
        protected Text _captionText;
        protected Text _descriptionText;
        protected Button _okButton;
        private Action _onOk;

        public static GameResultWindow Create(GameResult gameResult, GameVisualization gameVisualization, Action onOk)
        {
            GameResultWindow win = ModalWindow.Create<GameResultWindow>("App/UI/Windows/MessageWindow");
            win.Init(gameResult, gameVisualization, onOk);
            return win;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
                return false;
            // Clicking outside the modal is handled exactly like pressing OK, so both paths invoke
            // the callback and then dispose.
            onOutsideClick = OnOkButtonClick;
            _captionText = rectTransform.Find("Caption").GetComponent<Text>();
            _descriptionText = rectTransform.Find("Description").GetComponent<Text>();
            _okButton = rectTransform.Find("OkButton").GetComponent<Button>();
            _okButton.onClick.AddListener(OnOkButtonClick);
            return true;
        }

        private void Init(GameResult gameResult, GameVisualization gameVisualization, Action onOk)
        {
            // The winner id from the result is resolved through the player view manager to get the
            // display name. The caption is a fixed string.
            PlayerView playerView = gameVisualization.playerViewManager.GetPlayer(gameResult.winnerPlayerId);
            _captionText.text = "Битва завершена";
            _descriptionText.text = playerView.userName + " win";
            _onOk = onOk;
        }

        void OnOkButtonClick()
        {
            if (_onOk != null)
                _onOk();
            Dispose();
        }

        public override void Dispose()
        {
            if (isDisposed)
                return;

            // The listener is removed before the references are cleared, so the button no longer
            // calls into a disposed window.
            _okButton.onClick.RemoveListener(OnOkButtonClick);
            _okButton = null;
            _captionText = null;
            _descriptionText = null;
            _onOk = null;

            base.Dispose();
        }
    }
}
