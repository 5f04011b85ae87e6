/*
 * Defines two screen transition event types with explicit consecutive integer values.
 */
namespace ClientFramework.UI.Screens
{
	public enum ScreenEventType
	{
		ScreenChanging = 30001,
		ScreenChanged = 30002
    }
}
