/*
 * Creates and deletes users, changes their passwords and builds a user's basic auth key, all
 * through the auth repository registered on the app host. A password change accepts the old
 * password in one of two ways: it matches the stored hash, or it equals the configured default
 * password. In the second case, a base64 basic auth key built from it is compared with the key
 * derived from the user's extra stored record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ServiceStack;
using ServiceStack.Auth;
using SelreVik.ServiceModel.Types.UserDB;

namespace SelreVik.lib
{
	public class ManageUserHelper
	{
		public void AddUser(IAuthRepository authRepo, string username, string password, string role, List<string> permissions)
		{
			try
			{
				IUserAuth user = new UserAuth
				{
					UserName = username,
					Roles = new List<string> { role },
					Permissions = permissions
				};

				// ArgumentException from validation or creation is only written to the console, so
				// a bad username leaves no user and nothing is raised to the caller.
				user.ValidateNewUser();

				authRepo.CreateUserAuth(user, password);
			}
			catch (ArgumentException ex)
			{
				Console.WriteLine("{0} error. Message: {1}".Fmt(username, ex.Message));
			}
		}

		public void DeleteUser(string username)
		{
			var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
			var user = authRepo.GetUserAuthByUserName(username);
			authRepo.DeleteUserAuth(user.Id.ToString());
		}

		public IUserAuth UpdateUserPassword(string username, string oldPassword, string newPassword)
		{
			IAuthRepository authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
			var user = authRepo.GetUserAuthByUserName(username);

			bool isExpiredPassword = false;
			bool oldPasswordIsCorrect = false;

			string DefaultWebAPIPassword = ServiceStackHost.Instance.AppSettings.GetString("WebAPIPassword");

			oldPasswordIsCorrect = user.VerifyPassword(oldPassword, out isExpiredPassword);

			// If old password is the same as the password in appsetting, then it is compared with the user's
			// stored triple DES password instead. This could happen when started a new database. Current Password
			// is encrypted in triple DES and is not going to verify with plain password hash.
			if (!oldPasswordIsCorrect && oldPassword.Equals(DefaultWebAPIPassword))
			{
				var smartAuthRepo = authRepo as ISmartAuthRepository;
				var smartAuth = smartAuthRepo != null ? smartAuthRepo.GetSmartUserAuth(user.UserName) : null;

				if (smartAuth != null)
				{
					// For user admin with old password pw, this gives the base64 of "admin:pw",
					// which is compared with the key built from the stored record.
					string expectedKey = Convert.ToBase64String(Encoding.ASCII.GetBytes(user.UserName + ":" + oldPassword));
					oldPasswordIsCorrect = expectedKey.Equals(smartAuthRepo.GetBasicAuthKey(smartAuth));
				}
			}
			
			if (!oldPasswordIsCorrect)
			{
				throw new UnauthorizedAccessException("Password is incorrect.");
			}

			// The same object is passed as both the existing and the new user, so the record keeps
			// its fields and only gets the new password.
			return authRepo.UpdateUserAuth(user, user, newPassword);

		}

		public string GetBasicAuthKey(string username)
		{
			var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
			var user = authRepo.GetUserAuthByUserName(username);

			if (user == null)
			{
				throw new NullReferenceException("User is old account. No auth key can be generated. Please create a new account.");
			}

			// This is a cast rather than as, so it throws InvalidCastException if the registered
			// repository lacks the extra record support.
			var smartAuthRepo = (ISmartAuthRepository) authRepo;

			var smartAuth = smartAuthRepo.GetSmartUserAuth(user.UserName);

			return smartAuthRepo.GetBasicAuthKey(smartAuth);
		}
	}
}
