/*
 * Init task that fetches user data from the DB mediator and, on success, hands it to the app
 * user's InitUserData before completing.
 */
using Framework.Common.Tasks;
using Framework.Photon.Data.Users;

namespace App.InitTasks
{
	public class GetUserDataTask : TaskBase
	{
		public override void Start()
		{
			base.Start();

			HopApplication.instance.dbMediator.GetUserData(OnGetUserData);
		}

		private void OnGetUserData(bool success, AppUserData userData)
		{
			if (isDisposed)
				return;

			if (!success)
			{
				Fail();
				return;
			}

			HopApplication.instance.appUser.InitUserData(userData);

			Complete();
		}
	}
}
