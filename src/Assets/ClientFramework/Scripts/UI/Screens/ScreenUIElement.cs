namespace ClientFramework.UI.Screens
{
    public class ScreenUIElement : UIElement
    {
        // Screens are made hidden; a screen not initialized here is initialized when ScreenManager shows it.
        public static T Create<T>(string screenUIPrefabPath, bool initialize = false) where T : ScreenUIElement
        {
            return Create<T>(screenUIPrefabPath, AppUI.instance.GetLayer(UILayer.Screens), initialize, false);
        }

        public virtual void OnNativeBackButton()
        {
        }

        internal void Show()
        {
            Initialize();
            gameObject.SetActive(true);
        }
    }
}
