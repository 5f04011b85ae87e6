/*
 * Lists room lifecycle states from closed to finished, stored as a byte.
 */
namespace Framework.Photon
{
	public enum RoomState : byte
	{
		Closed,
		Preparing,
		Starting,
		Running,
		Finished
	}
}
