/*
 * Manages a user's access rights in two stages. A stored procedure first seeds the user's security
 * rows with every right either allowed or denied. A second step copies the allowed rows into the
 * ServiceStack user auth record as permission strings: it clears the user's stored permissions,
 * reads the rows whose allow flag is Y and assigns their object security ids through the auth
 * repository. Without seeded rows, the copy assigns an empty permission list.
 */
using ServiceStack.Auth;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.UserDB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelreVik.lib
{

	public class AccessRightHelper
	{
		/**
		 * isAllowed = true for giving full access right for all
		 * isAllowed = false for denying full access right for all
		 */
		public void SetDefaultValues_ForAccessRight(string userId, bool isAllowed)
		{
			// The procedure receives the flag as Y or N, the same values the copy step filters on.
			string allow = isAllowed ? "Y" : "N";

			using (IDbConnection db = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection())
			{
				db.Open();

				string cmdstr = "EXEC dbo.pfapiUserSecurityAddNewOnly @userId, @allow, 'SMART'";

				db.ExecuteNonQuery(cmdstr, new { userId, allow });
				db.Close();
			}
		}

		/**
		 * Extract data from AcWebApiUserSecurityAs and put into ServiceStack's IUserAuth for authentication.
		 */
		public void SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(string userId)
		{
			// clear existing permission data
			ClearPermissionForUser(userId);

			// fetch from AcWebApiUserSecurityAs
			List<string> permissions = getAllowedPermissionListFromDB(userId);

			// put into UserAuth permissions
			var authRepo = HostContext.AppHost.Resolve<IAuthRepository>();
			var userAuth = authRepo.GetUserAuth(userId);
			authRepo.AssignRoles(userAuth, permissions: permissions);
		}

		/**
		 * clear generate permission data in UserAuth
		 */
		private void ClearPermissionForUser(string userId)
		{
			int localUserId = -1;

			// User ids must be numeric strings, so a value such as "abc" stops here with
			// ArgumentException before the database is touched.
			if (!int.TryParse(userId, out localUserId))
			{
				throw new ArgumentException("UserId can not be parse into integer. Unable to select user in UserAuth.");
			}


			using (var db = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
			{
				db.UpdateOnly<UserAuth>(new Dictionary<string, object>
				{
					{"Id" , localUserId},
					{"Permissions", string.Empty}
				});
			}
		}

		/**
		 * generate allow permission list, a list of string IDs, from AcWebApiUserSecurityAs 
		 */
		private List<string> getAllowedPermissionListFromDB(string userId)
		{
			List<AcWebApiUserSecurityAs> acWebApiUserSecurityAsList = null;

			using (var db = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
			{
				// fetch allowed list
				acWebApiUserSecurityAsList = db.Where<AcWebApiUserSecurityAs>("AcWebApiUserID", userId).Where(sec => sec.IsAllow == "Y").ToList();
			}

			// generate allowed list
			List<string> permissions = new List<string>();

			foreach(AcWebApiUserSecurityAs acUserSecurity in acWebApiUserSecurityAsList)
			{
				// Each allowed row becomes its security id as text, so a row with id 12 yields
				// permission "12"; with no allowed rows the list is empty.
				permissions.Add(acUserSecurity.AcWebApiObjectSecurityID.ToString());
			}

			return permissions;
		}
	}
}
