/*
 * Modal window shown when a battle ends. Create loads the shared message window prefab, and Init
 * fills the caption and a description that names the winner and then lists, per player, damage
 * dealt, damage taken and health restored, with names resolved through the player view manager.
 * The OK button and a click outside the window both call one handler, which runs the onOk callback
 * and then disposes the window.
 */
using System;
using ClientFramework.UI.Windows;
using Games.Heroes.Core.Data;
using UnityEngine.UI;

namespace GameVis.Heroes.UI.Windows
{
    public class GameResultWindow : ModalWindow
    {
        protected Text _captionText;
        protected Text _descriptionText;
        protected Button _okButton;
        private Action _onOk;

        public static GameResultWindow Create(GameResult gameResult, GameVisualization gameVisualization, Action onOk)
        {
            var dialog = Create<GameResultWindow>("App/UI/Windows/MessageWindow");

            // Init writes to the fields that Initialize fills, so it relies on Initialize having
            // run during Create.
            dialog.Init(gameResult, gameVisualization ,onOk);
            return dialog;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize()) return false;

            // Clicking outside the window counts as pressing OK.
            onOutsideClick = OnOkButtonClick;

            _captionText = rectTransform.Find("Caption").GetComponent<Text>();
            _descriptionText = rectTransform.Find("Description").GetComponent<Text>();
            _okButton = rectTransform.Find("OkButton").GetComponent<Button>();
            _okButton.onClick.AddListener(OnOkButtonClick);

            return true;
        }

        private void Init(GameResult gameResult, GameVisualization gameVisualization, Action onOk)
        {
            // GetPlayer must return a player for the winner id and for each stats id, because the
            // userName reads below are not null-checked.
            PlayerView winner = gameVisualization.playerViewManager.GetPlayer(gameResult.winnerPlayerId);

            string description = winner.userName + " win";
            // With two stat entries, the description is the winner line followed by two blocks,
            // each made of a blank line, the player's name and three stat lines.
            foreach (var statData in gameResult.playerStats.Values)
            {
                PlayerView player = gameVisualization.playerViewManager.GetPlayer(statData.id);

                description += "\n\n" + player.userName;
                description += "\nУрона нанесено: " + statData.damageCaused;
                description += "\nУрона получено: " + statData.damageReceived;
                description += "\nЗдоровья восстановлено: " + statData.healthRestored;
            }
            _captionText.text = "Битва завершена";
            _descriptionText.text = description;

            _onOk = onOk;
        }

        private void OnOkButtonClick()
        {
            // The callback runs before Dispose, while the window still exists.
            if (_onOk != null) _onOk();
            Dispose();
        }

        public override void Dispose()
        {
            if (isDisposed) return;

            // The listener is removed while the button reference is still held.
            _okButton.onClick.RemoveListener(OnOkButtonClick);
            _okButton = null;

            _captionText = null;
            _descriptionText = null;
            _onOk = null;

            base.Dispose();
        }
    }
}
