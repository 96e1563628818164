// Stands in for the sign-in COM component (U8Login) and its login-context framework
// (SelsaRo.U8.Framework.Login.UI, SelsaRo.U8.Framework.LoginContext). The template guide pages import
// the namespaces only; the offline client service signs in with clsLogin.login and reads the account's
// connection string from GetLoginInfo. This stand-in signs in to the database server itself: the user
// and password are the SQL login, the account "001" is the account database HBBB_001; login fails when
// the date is not a date or the server refuses the login. Only the members the code calls.
using System;
using MySqlConnector;

namespace U8Login
{
	/// <summary>The login component: cSerial numbers a sign-in.</summary>
	public class clsLoginClass
	{
		public object cSerial
		{
			get { return Guid.NewGuid().ToString(); }
		}
	}
}

namespace SelsaRo.U8.Framework.LoginContext
{
	/// <summary>What a sign-in gives: the account database's connection string (OLE DB form).</summary>
	public class UserData
	{
		public string ConnString;
	}
}

namespace SelsaRo.U8.Framework.Login.UI
{
	using SelsaRo.U8.Framework.LoginContext;

	public class clsLogin
	{
		private UserData userData;

		/// <summary>Signs in user with password to server's account ("data source@account") on the given date; true when it succeeds.</summary>
		public bool login(string subSystem, string user, string password, string server, string date, string account, string serial)
		{
			userData = null;
			DateTime day;
			if (!DateTime.TryParse(date, out day))
			{
				return false;
			}
			string database = "HBBB_" + account.Substring(account.IndexOf('@') + 1);
			try
			{
				using (MySqlConnection connection = new MySqlConnection("server=" + server + "; User ID=" + user + "; Password=" + password + "; database=" + database))
				{
					connection.Open();
				}
			}
			catch (MySqlException)
			{
				return false;
			}
			userData = new UserData();
			userData.ConnString = "Provider=SQLOLEDB;Data Source=" + server + ";User ID=" + user + ";Password=" + password + ";Initial Catalog=" + database;
			return true;
		}

		/// <summary>The last successful sign-in; an error when there was none.</summary>
		public UserData GetLoginInfo()
		{
			if (userData == null)
			{
				throw new InvalidOperationException("not signed in");
			}
			return userData;
		}
	}
}
