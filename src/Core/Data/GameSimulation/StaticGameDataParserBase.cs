/*
 * Turns a text into a static game data object; each subclass defines the format.
 */
namespace Framework.GameCore.Data
{
	public abstract class StaticGameDataParserBase
	{
		public abstract StaticGameDataBase Parse(string text);
	}
}
