/*
 * Keeps user permissions in the auth store in line with the per-user security table.
 * SetDefaultValues_ForAccessRight seeds that table through a stored procedure.
 * SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth then copies the allowed rows into the
 * user's Permissions list: it first clears the list, then reads the allowed object ids and assigns
 * them.
 */
using ServiceStack;
using ServiceStack.Auth;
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

        public void SetDefaultValues_ForAccessRight(string userId, bool isAllowed)
        {
            // The procedure takes the flag as 'Y' or 'N', the same values
            // getAllowedPermissionListFromDB filters on.
            string isAllow = isAllowed ? "Y" : "N";

            using (IDbConnection dbConn = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection())
            {
                dbConn.Open();

                string sqlExec = @"EXEC dbo.pfapiUserSecurityAddNewOnly @userId, @isAllow, 'SMART'";

                // userId and isAllow are passed as named parameters taken from the anonymous
                // object; the third argument is fixed text.
                dbConn.ExecuteNonQuery(sqlExec, new { userId, isAllow });
                dbConn.Close();
            }
        }

        /// <summary>
        /// Clearing comes first so that a permission no longer allowed in the security table does
        /// not survive; if no rows are allowed, the user ends with an empty list.
        /// </summary>
        public void SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(string userId)
        {
            // Clear all permissions in UserAuth table
            this.ClearPermissionForUser(userId);

            // Get Allowed Permission List from DB
            List<string> allowedPermissionList = this.getAllowedPermissionListFromDB(userId);

            // assign role
            var authRepo = HostContext.AppHost.Resolve<IAuthRepository>();
            var user = authRepo.GetUserAuth(userId);
            authRepo.AssignRoles(user, permissions: allowedPermissionList);
        }

        private void ClearPermissionForUser(string userId)
        {
            int userAuthId = -1;
            bool isParse = int.TryParse(userId, out userAuthId);
            if (!isParse)
            {
                // Rejects a non-numeric id before any database work, so nothing is cleared.
                throw new ArgumentException("UserId can not be parse into integer. Unable to select user in UserAuth.");
            }

            using (var db = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
            {
                // The Id entry picks the row, and only the Permissions column is set, to an empty
                // string.
                db.UpdateOnly<UserAuth>(new Dictionary<string, object> { { "Id", userAuthId }, { "Permissions", string.Empty } });
            }
        }

        private List<string> getAllowedPermissionListFromDB(string userId)
        {
            List<AcWebApiUserSecurityAs> dbUserPermissionList = null;
            List<string> resultDBPermissionList;

            using (var db = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
            {
                // The user filter runs in SQL; the 'Y' filter runs in memory on the returned rows
                // and is case-sensitive.
                dbUserPermissionList = db.Where<AcWebApiUserSecurityAs>("AcWebApiUserID", userId).Where(sec => (sec.IsAllow == "Y")).ToList();
            }

            resultDBPermissionList = new List<string>();
            foreach (var dbPermission in dbUserPermissionList)
            {
                // Each allowed object id is stored as a permission in its string form.
                resultDBPermissionList.Add(dbPermission.AcWebApiObjectSecurityID.ToString());
            }

            return resultDBPermissionList;
        }
    }
}
