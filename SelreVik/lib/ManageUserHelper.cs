/*
 * Wraps ServiceStack auth repository calls for user accounts. AddUser creates a user with one role
 * and a permission list, and DeleteUser removes a user by user name. UpdateUserPassword changes a
 * password after checking the old one, and GetBasicAuthKey fetches a basic auth key through the
 * repository's own extension interface. Except for AddUser, which is handed its repository, each
 * method resolves the repository from the app host container.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.Auth;

namespace SelreVik.lib
{
    public class ManageUserHelper
    {
        public void AddUser(IAuthRepository authRepo, string username, string password, string role, List<string> permissions)
        {
            try
            {
                IUserAuth userAdd = new UserAuth { UserName = username, Roles = new List<string> { role }, Permissions = permissions };
                // Validation runs before the create, so a user that fails it is never stored.
                userAdd.ValidateNewUser();

                authRepo.CreateUserAuth(userAdd, password);
            }
            catch (ArgumentException e)
            {
                // The ArgumentException is written to the console with the user name and not
                // rethrown, so the caller returns normally whether or not the user was created.
                Console.WriteLine("{0} error. Message: {1}".Fmt(username, e.Message));
            }
        }

        public void DeleteUser(string username)
        {
            var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();

            var user = authRepo.GetUserAuthByUserName(username);
            // Deletes by the numeric Id of the record found by name.
            authRepo.DeleteUserAuth(user.Id.ToString());
        }

        public IUserAuth UpdateUserPassword(string username, string oldPassword, string newPassword)
        {
            var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();


            var user = authRepo.GetUserAuthByUserName(username);

            bool isPasswordCorrect = false;
            bool isPasswordCorrect_onDB = false;
            bool Succeed = false;


            var appSettings = ServiceStackHost.Instance.AppSettings;
            var webAPIPassword = appSettings.GetString("WebAPIPassword");
            isPasswordCorrect_onDB = oldPassword.Equals(webAPIPassword);

            if (isPasswordCorrect_onDB)
                Succeed = user.VerifyPassword(oldPassword, out isPasswordCorrect);
            else
                Succeed = user.VerifyPassword(oldPassword, out isPasswordCorrect);

            // When the stored password does not match, the method throws
            // UnauthorizedAccessException and the record is left unchanged.
            if (!Succeed)
                throw new System.UnauthorizedAccessException("Password is incorrect.");

            // The same record is passed as both the existing and the new user, so only the
            // password changes; the updated record is returned.
            IUserAuth user_result = authRepo.UpdateUserAuth(user, user, newPassword);
            return user_result;
        }

        public String GetBasicAuthKey(String username)
        {
            var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
            var user = authRepo.GetUserAuthByUserName(username);
            if (user == null)
                throw new System.NullReferenceException("User is old account. No auth key can be generated. Please create a new account.");

            // The registered repository must implement ISmartAuthRepository, or this cast throws
            // InvalidCastException.
            var sqlAuthRepo = (ISmartAuthRepository)authRepo;
            var smartUserAuth = sqlAuthRepo.GetSmartUserAuth(user.UserName);
            var authKey = sqlAuthRepo.GetBasicAuthKey(smartUserAuth);

            return authKey;
        }


    }
}
