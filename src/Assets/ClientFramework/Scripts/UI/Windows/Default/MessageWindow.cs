/*
 * A modal message with one OK button. Create relies on ModalWindow.Create having already
 * initialized the window, so the button is found and its listener attached before the texts and
 * callback are set. The OK button, an outside click and, through ModalWindow, the back button all
 * run the callback and then dispose the window.
 */
using System;
using UnityEngine.UI;

namespace ClientFramework.UI.Windows.Default
{
    public class MessageWindow : ModalWindow
    {
        private Button _okButton;
        private Action _onOk;

        // A click beside the window is its OK.
        public static MessageWindow Create(string caption, string description, Action onOk = null)
        {
            var window = Create<MessageWindow>(ClientSettings.messageWindowPrefab);
            window.rectTransform.Find("Caption").GetComponent<Text>().text = caption;
            window.rectTransform.Find("Description").GetComponent<Text>().text = description;
            window._onOk = onOk;
            return window;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            onOutsideClick = OnOkButtonClick;
            _okButton = rectTransform.Find("OkButton").GetComponent<Button>();
            _okButton.onClick.AddListener(OnOkButtonClick);
            return true;
        }

        private void OnOkButtonClick()
        {
            if (_onOk != null)
            {
                _onOk();
            }
            // Dispose comes after the callback, so if the callback throws, the window stays open.
            Dispose();
        }

        public override void Dispose()
        {
            // A second Dispose, for example one made by the callback itself, stops here once
            // isDisposed reports true.
            if (isDisposed)
            {
                return;
            }

            _okButton.onClick.RemoveListener(OnOkButtonClick);
            _onOk = null;

            base.Dispose();
        }
    }
}
