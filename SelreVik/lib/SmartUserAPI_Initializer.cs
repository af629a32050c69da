/*
 * Seeds the first user on an empty user store. It registers the custom auth repository and ensures
 * its schema. When no users exist, it creates the configured default user with the SYSADMIN role,
 * seeds all of that user's access rights as allowed and then copies them into the user's
 * permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Funq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Caching;
using ServiceStack.Configuration;
using ServiceStack.Data;
using ServiceStack.OrmLite;

namespace SelreVik.lib
{
	public class SmartUserAPI_Initializer
	{
		private IAppSettings _appSetting;

		public SmartUserAPI_Initializer(IAppSettings appsetting)
		{
			_appSetting = appsetting;
		}

		//Generate default login detail into the database
		public void AddDefaultUserInDB(Container container)
		{
			SmartOrmLiteAuthRepository authRepository = new SmartOrmLiteAuthRepository(container.Resolve<IDbConnectionFactory>());
			container.Register<IAuthRepository>(authRepository);

			var authRepo = container.Resolve<IAuthRepository>();
			authRepo.InitSchema();

			if(authRepo.GetUserAuths().Count < 1)
			{
				var username = _appSetting.GetString("WebAPIUsername");
				var password = _appSetting.GetString("WebAPIPassword");
				var role = "SYSADMIN";
				var permissions = new List<string>();

				new ManageUserHelper().AddUser(authRepo, username, password, role, permissions);

				// The id is assigned at creation, so the user is read back by name to get it for
				// the access-right steps.
				var adminUser = authRepo.GetUserAuthByUserName(username);

				AccessRightHelper accessRight = new AccessRightHelper();
				accessRight.SetDefaultValues_ForAccessRight(adminUser.Id.ToString(), true);
				accessRight.SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(adminUser.Id.ToString());
			}
		}
	}
}
