/*
 * Base for modal windows. Create builds an initialized window under the ModalWindows layer and
 * registers it with ModalWindowsManager, and Dispose unregisters it. Outside clicks and the native
 * back button both go to the replaceable onOutsideClick action.
 */
using System;

namespace ClientFramework.UI.Windows
{
    public class ModalWindow : UIElement
    {
        public Action onOutsideClick;

        public static T Create<T>(string prefabPath) where T : ModalWindow
        {
            var window = Create<T>(prefabPath, AppUI.instance.GetLayer(UILayer.ModalWindows), true, true);
            ModalWindowsManager.instance.Open(window);
            return window;
        }

        public void OnOutsideClick()
        {
            if (onOutsideClick != null)
            {
                onOutsideClick();
            }
        }

        public virtual void OnNativeBackButton()
        {
            OnOutsideClick();
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            ModalWindowsManager.instance.Close(this);
            onOutsideClick = null;

            base.Dispose();
        }
    }
}
