/*
 * A modal question with Yes and No buttons. Create fills the caption and description, optionally
 * replaces each button's label, and stores one callback per answer. Whichever answer is chosen
 * runs its callback, if any, and then disposes the window. Disposing removes both listeners and
 * clears both callbacks, so neither fires afterwards. An outside click and, through ModalWindow,
 * the back button count as No.
 */
using System;
using UnityEngine.UI;

namespace ClientFramework.UI.Windows.Default
{
    public class YesNoWindow : ModalWindow
    {
        private Button _yesButton;
        private Button _noButton;
        private Action _onYes;
        private Action _onNo;

        // A click beside the window is its No; a null button text keeps the layout's text.
        public static YesNoWindow Create(string caption, string description, Action onYes, Action onNo, string yesText, string noText)
        {
            var window = Create<YesNoWindow>(ClientSettings.yesNoWindowPrefab);
            window.rectTransform.Find("Caption").GetComponent<Text>().text = caption;
            window.rectTransform.Find("Description").GetComponent<Text>().text = description;
            // The buttons exist here because ModalWindow.Create initializes the window first. Each
            // label is the child named Text under its button.
            if (yesText != null)
            {
                window._yesButton.transform.Find("Text").GetComponent<Text>().text = yesText;
            }
            if (noText != null)
            {
                window._noButton.transform.Find("Text").GetComponent<Text>().text = noText;
            }
            window._onYes = onYes;
            window._onNo = onNo;
            return window;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            onOutsideClick = OnNoButtonClick;
            _yesButton = rectTransform.Find("YesButton").GetComponent<Button>();
            _yesButton.onClick.AddListener(OnYesButtonClick);
            _noButton = rectTransform.Find("NoButton").GetComponent<Button>();
            _noButton.onClick.AddListener(OnNoButtonClick);
            return true;
        }

        private void OnYesButtonClick()
        {
            if (_onYes != null)
            {
                _onYes();
            }
            // Dispose follows the callback; if onYes throws, the window stays open and both
            // buttons still respond.
            Dispose();
        }

        private void OnNoButtonClick()
        {
            if (_onNo != null)
            {
                _onNo();
            }
            Dispose();
        }

        public override void Dispose()
        {
            // When isDisposed already reports true, for example after a callback disposed the
            // window itself, the listeners and callbacks are not touched again.
            if (isDisposed)
            {
                return;
            }

            _yesButton.onClick.RemoveListener(OnYesButtonClick);
            _noButton.onClick.RemoveListener(OnNoButtonClick);
            _onYes = null;
            _onNo = null;

            base.Dispose();
        }
    }
}
