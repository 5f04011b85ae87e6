/*
 * Tracks the one screen being shown. GotoScreen hides the previous screen unless it is the same
 * one or already disposed, then records the new one and calls its Show, which also calls
 * Initialize.
 */
namespace ClientFramework.UI.Screens
{
    public class ScreenManager
    {
        private static ScreenManager _instance;

        public static ScreenManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScreenManager();
                }
                return _instance;
            }
        }

        public ScreenUIElement currentScreen { get; private set; }

        public void GotoScreen(ScreenUIElement screen)
        {
            if (currentScreen != null && currentScreen != screen && !currentScreen.isDisposed)
            {
                currentScreen.gameObject.SetActive(false);
            }

            currentScreen = screen;
            screen.Show();
        }
    }
}
