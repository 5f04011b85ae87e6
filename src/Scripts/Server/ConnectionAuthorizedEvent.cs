/*
 * Event carrying auth data and a user name, always reporting the ConnectionAuthorized code as its
 * type.
 */
using Framework.Common;
using Framework.Photon.Data.Users;
using Framework.Photon.Events;

namespace ClientFramework.Server
{
    public class ConnectionAuthorizedEvent : IEvent
    {
        public UserAuthData authData;
        public string userName;

        public int eventType
        {
            get { return (int) ConnectionEventType.ConnectionAuthorized; }
        }
    }
}
