/*
 * Keeps a single shared instance, made on first use, holding the open windows as a stack. Open and
 * Close change the list and then re-layer the scene. The half-transparent "OutsideClick" button is
 * built on the first Open or Close, under the ModalWindows layer. It is shown only while a window
 * is open, and the top window is always placed just above it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientFramework.UI.Windows
{
    // The open windows, the newest on top; a full-screen "OutsideClick" button under the top window hands a click beside it to that window.
    public class ModalWindowsManager
    {
        private static ModalWindowsManager _instance;

        /// <summary>
        /// The list is in opening order, and its last entry is the top window. Duplicates are
        /// allowed, and Remove drops only the first match, so a window opened twice stays listed
        /// until it is closed twice.
        /// </summary>
        private readonly List<ModalWindow> _windows = new List<ModalWindow>();
        private Button _outsideClickButton;

        public static ModalWindowsManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ModalWindowsManager();
                }
                return _instance;
            }
        }

        public ModalWindow currentWindow
        {
            // This is null when no window is open.
            get { return _windows.Count > 0 ? _windows[_windows.Count - 1] : null; }
        }

        public void Open(ModalWindow window)
        {
            _windows.Add(window);
            UpdateOutsideClickButton();
        }

        public void Close(ModalWindow window)
        {
            _windows.Remove(window);
            UpdateOutsideClickButton();
        }

        private void UpdateOutsideClickButton()
        {
            if (_outsideClickButton == null)
            {
                var go = new GameObject("OutsideClick");
                go.AddComponent<RectTransform>().SetParent(AppUI.instance.GetLayer(UILayer.ModalWindows), false);
                go.GetComponent<RectTransform>().StretchRectTransform();
                go.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
                _outsideClickButton = go.AddComponent<Button>();
                // currentWindow is read at click time, so a click goes to whichever window is on
                // top then. The button is active only while there is one.
                _outsideClickButton.onClick.AddListener(() => currentWindow.OnOutsideClick());
            }

            var window = currentWindow;
            _outsideClickButton.gameObject.SetActive(window != null);
            if (window != null)
            {
                // The button moves to the end first and the window after it. That leaves the
                // window drawn above the dimming button. The reverse order would put the button
                // over the window and take its clicks.
                _outsideClickButton.transform.SetAsLastSibling();
                window.transform.SetAsLastSibling();
            }
        }
    }
}
