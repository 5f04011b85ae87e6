/*
 * Assigns each UI layer an explicit integer; two values are negative, below Default's zero.
 */
namespace ClientFramework.UI
{
    public enum UILayer
    {
        PoolContainer = -10,
        SceneUI = -5,
        Default = 0,
        Screens = 11,
        ModalWindows = 100,
        Drag = 150,
        SplashOverlay = 200
    }
}
