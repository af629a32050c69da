/*
 * Extends the OrmLite auth repository with a second table that holds each username and an
 * encrypted copy of the password, kept in step on create, update and delete. The base repository
 * writes its own records first and the extra record follows. GetBasicAuthKey later decrypts that
 * copy to build a base64 "username:password" key. Construction ensures the table exists; when it
 * first creates the table, it seeds a record for the configured default user, but only if that
 * user already exists and the configured password verifies.
 */
using ServiceStack.Auth;
using SelreVik.ServiceModel.Types.UserDB;
using System;
using System.Data;
using System.Text;
using ServiceStack;
using ServiceStack.Configuration;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using System.Linq;
using SmartAccLibrary;
using SmartAccLibrary.SmartAcc.Security;

namespace SelreVik.lib
{

	/**
	 * Use to create SmartUserAuth table which stores additional smart user auth data
	 */
	public class SmartOrmLiteAuthRepository : OrmLiteAuthRepository, ISmartAuthRepository
	{

		// Constructor
		public SmartOrmLiteAuthRepository(IDbConnectionFactory dbFactory) : base(dbFactory)
		{
			CreateSmartUserAuthTableIfNotExist();
		}

		public SmartOrmLiteAuthRepository(IDbConnectionFactory dbFactory, string namedConnection = null) : base(dbFactory, namedConnection)
		{
			CreateSmartUserAuthTableIfNotExist();
		}

		//Override method
		public override IUserAuth CreateUserAuth(IUserAuth newUser, string password)
		{
			// The base call runs first, so validation failures throw before the extra record is
			// written.
			IUserAuth createdUser = base.CreateUserAuth(newUser, password);
			string encryptedPassword = EncryptPassword(password);
			SmartUserAuth smartUser = new SmartUserAuth(newUser.UserName, encryptedPassword);

			Exec(db =>
			{
				return db.Insert(smartUser);
			});

			return createdUser;
		}

		public override IUserAuth UpdateUserAuth(IUserAuth existingUser, IUserAuth newUser, string password)
		{
			//Store origial to override data stored by OrmLiteAuthRepository
			IUserAuth finalUser = base.UpdateUserAuth(existingUser, newUser, password);

			string encryptedPassword = EncryptPassword(password);
			SmartUserAuth smartUser = new SmartUserAuth(newUser.UserName, encryptedPassword);
			smartUser.CreateDate = existingUser.CreatedDate;
			// Save inserts or updates by the record's primary key, and the creation date is
			// carried over from the existing user.
			smartUser.EditDate = DateTime.Now;

			Exec(db =>
			{
				return db.Save(smartUser);
			});

			return finalUser;
		}

		public override void DeleteUserAuth(string userAuthId)
		{
			// The user is read before the base deletion because its username is needed afterwards
			// to remove the extra record.
			IUserAuth existingUser = GetUserAuth(userAuthId);
			base.DeleteUserAuth(userAuthId);

			var username = existingUser.UserName;
			Exec(db =>
			{
				db.Delete<SmartUserAuth>(user => user.Username.Equals(username));
			});
		}

		public virtual SmartUserAuth GetSmartUserAuth(string username)
		{
			return Exec(db =>
			{
				return db.Select<SmartUserAuth>().Where(smartUser => smartUser.Username.Equals(username)).FirstOrDefault();
			});
		}

		public virtual string GetBasicAuthKey(SmartUserAuth smartAuth)
		{
			if (smartAuth == null)
			{
				throw new ArgumentException("smartAuth can not be null.");
			}
			string username = smartAuth.Username;
			// A stored record for admin that decrypts to pw gives the base64 of "admin:pw".
			string hash = DecryptPassword(smartAuth.Password);
			string basicAuthKey = username + ":" + hash;

			return EncodeBase64(basicAuthKey);
		}

		private string EncryptPassword(string password)
		{
			SmartAccSecurity security = new SmartAccSecurity(SmartAccSecureKey.SmartTripleDesKey(), SmartAccSecureKey.SmartTripleDesIV());
			return security.Encrypt(password);
		}

		private string DecryptPassword(string encryptedPassword)
		{
			SmartAccSecurity security = new SmartAccSecurity(SmartAccSecureKey.SmartTripleDesKey(), SmartAccSecureKey.SmartTripleDesIV());
			return security.Decrypt(encryptedPassword);
		}

		private string EncodeBase64(string plainText)
		{
			return Convert.ToBase64String(Encoding.ASCII.GetBytes(plainText));
		}

		//Action
		private void CreateSmartUserAuthTableIfNotExist()
		{
			InitSchema();
			// CreateTableIfNotExists returns true only when it created the table, so seeding runs
			// once per database.
			if (Exec(db => db.CreateTableIfNotExists<SmartUserAuth>()))
			{
				//Eneter existing login details to current table.
				var appSetting = ServiceStackHost.Instance.AppSettings;
				var username = appSetting.GetString("WebAPIUsername");
				var password = appSetting.GetString("WebAPIPassword");

				Funq.Container container = HostContext.AppHost.Container;

				// A new repository is registered, replacing the earlier registration; its
				// constructor finds the table already present, so it does not seed again.
				var authRepository = new SmartOrmLiteAuthRepository(container.Resolve<IDbConnectionFactory>());
				container.Register<IAuthRepository>(authRepository);

				var entryCheck = HostContext.AppHost.Container.Resolve<IAuthRepository>();
				var existingUser = entryCheck.GetUserAuthByUserName(username);

				if (existingUser == null)
				{
					return;
				}

				bool needsRehash;
				Boolean isPasswordCorrect = existingUser.VerifyPassword(password, out needsRehash);
				
				if (needsRehash)
				{
					existingUser.PopulatePasswordHashes(password);
				}

				// Only a verified default password is copied, encrypted; otherwise the table stays
				// empty.
				if (isPasswordCorrect)
				{
					Exec(db =>
					{
						return db.Insert(new SmartUserAuth
						{
							Username = username,
							Password = EncryptPassword(password)
						});
					});
				}
			}
		}
	}
}
