/*
 * Defines a single game database event code as an explicit byte.
 */
namespace Framework.Photon
{
	public enum GameDBEventCode : byte
	{
		StaticDataChanged = 51
	}
}
