/*
 * Lists four connection lifecycle event types with consecutive explicit integer values.
 */
namespace ClientFramework.Server
{
	public enum ConnectionEventType
	{
		ConnectionEstablished = 20201,
		ConnectionError = 20202,
		ConnectionAuthorized = 20203,
		ConnectionAuthenticated = 20204
    }
}
