/*
 * Declares the abstract contract a social backend fulfils: connect with success and failure
 * callbacks, fetch the app user's social data asynchronously, and return login data.
 */
using System;
using ClientFramework.App;
using Framework.Photon.Data;
using Framework.Photon.Data.Users;

namespace ClientFramework.Social
{
    public abstract class SocialModelBase : PumpBehaviour
    {
        public abstract void Connect(Action onConnectionComplete = null, Action onFail = null);

        public abstract void RequestAppUserData(Action<UserSocialData> onComplete,
            Action onFail = null);

        public abstract UserLoginData GetUserLoginData();
    }
}
