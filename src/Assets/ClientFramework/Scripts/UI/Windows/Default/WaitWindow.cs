/*
 * A modal window with a caption, a description and an optional cancel callback. With a callback,
 * the cancel button is shown, and an outside click or the back button runs it and disposes the
 * window. Without one, the user has no way to close the window, and it stays until code disposes
 * it.
 */
using System;
using UnityEngine.UI;

namespace ClientFramework.UI.Windows.Default
{
    public class WaitWindow : ModalWindow
    {
        private Button _cancelButton;
        private Action _onCancel;

        // The cancel button, and a click beside the window, are there only when onCancel is given.
        public static WaitWindow Create(string caption, string description, Action onCancel)
        {
            var window = Create<WaitWindow>(ClientSettings.waitWindowPrefab);
            window.rectTransform.Find("Caption").GetComponent<Text>().text = caption;
            window.rectTransform.Find("Description").GetComponent<Text>().text = description;
            window._onCancel = onCancel;
            // _cancelButton is already set here because ModalWindow.Create initializes the window,
            // and Initialize looks the button up.
            window._cancelButton.gameObject.SetActive(onCancel != null);
            if (onCancel != null)
            {
                window.onOutsideClick = window.OnCancelButtonClick;
            }
            return window;
        }

        protected override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            _cancelButton = rectTransform.Find("CancelButton").GetComponent<Button>();
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
            return true;
        }

        private void OnCancelButtonClick()
        {
            if (_onCancel != null)
            {
                _onCancel();
            }
            // The callback runs while the window is still open; if it throws, Dispose is not
            // reached.
            Dispose();
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Removing the listener and dropping the callback means a late click on the button no
            // longer reaches the caller.
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
            _onCancel = null;

            base.Dispose();
        }
    }
}
