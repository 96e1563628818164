/*
 * Keeps the register of private databases in HB_DbRegister. It lists them with how many firms use
 * each one, looks one up by ID or code, tests a connection, and creates, updates and deletes
 * entries. Create and update both go through CheckRepeated before writing. Delete first counts
 * HB_FirmDB links, so an entry still in use is not removed. TestConnString builds its own MySQL
 * connection string from the arguments, not from strConn.
 */
using System;
using System.Data;
using System.Resources;
using MySqlConnector;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 私有库注册（表 HB_DbRegister）：分析账套使用的数据库的服务器、实例（端口）、库名、用户和口令。
	/// </summary>
	public class PrivateDbSystem
	{
		private const string SELECT_SQL = "select DbRegisterID, DbRegisterCode, Computer, Instance, DBName, DbUser, Pwd, Memo from HB_DbRegister ";

		private string strConn;
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		public PrivateDbSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>全部私有库及使用它的账套数</summary>
		public PrivateDbData GetPrivateDbList()
		{
			PrivateDbData data = new PrivateDbData();
			// The list leaves out Pwd. FirmCount is a correlated count of HB_FirmDB rows with the
			// same code, and is 0 for an unused database.
			SqlHelper.Fill(strConn, data.Tables["DbRegister"],
				"select r.DbRegisterID, r.DbRegisterCode, r.Computer, r.Instance, r.DBName, r.DbUser, r.Memo, " +
				"(select count(*) from HB_FirmDB d where d.DbRegisterCode = r.DbRegisterCode) as FirmCount from HB_DbRegister r order by r.DbRegisterCode");
			return data;
		}

		/// <summary>表 DbRegister：一个私有库的注册信息</summary>
		public DataSet GetPrivateDbByID(int dbRegisterID)
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("DbRegister"), SELECT_SQL + "where DbRegisterID = @p0", dbRegisterID);
			return data;
		}

		/// <summary>表 DbFirmsDetail：私有库和使用它的账套</summary>
		public DataSet GetDBFirmsByDBCode(string dbRegisterCode)
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("DbFirmsDetail"),
				"select r.DbRegisterCode, r.Computer, r.Instance, r.DBName, d.FirmCode, f.FirmName, d.Status from HB_DbRegister r " +
				"join HB_FirmDB d on d.DbRegisterCode = r.DbRegisterCode join HB_Firm f on f.FirmCode = d.FirmCode where r.DbRegisterCode = @p0 order by d.FirmCode",
				dbRegisterCode);
			return data;
		}

		/// <summary>
		/// 用这些参数连接私有库，连不上时抛出 DbConnectionException；checkTables 为 true 时还要求库中有合并报表的表
		/// （ConsolidateItem）。实例不空时是服务器的端口。
		/// </summary>
		public bool TestConnString(string computer, string instance, string dbName, string user, string pwd, bool checkTables)
		{
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
			builder.Server = computer;
			// A blank instance keeps the builder's default port. Text that is not a number throws
			// from Convert before any connection is tried, and that exception is not turned into
			// DbConnectionException.
			if (instance != null && instance.Trim() != "")
			{
				builder.Port = Convert.ToUInt32(instance.Trim());
			}
			builder.Database = dbName;
			builder.UserID = user;
			builder.Password = pwd;
			// Five seconds limits how long an unreachable server holds up the test.
			builder.ConnectionTimeout = 5;
			try
			{
				// The table check runs first, inside the target database itself (database() is the
				// schema named by dbName). A database that connects but has no ConsolidateItem
				// table is rejected.
				if (checkTables && Convert.ToInt32(SqlHelper.Scalar(builder.ConnectionString, "select count(*) from information_schema.tables where table_schema = database() and table_name = 'ConsolidateItem'")) == 0)
				{
					// This exception passes straight out, because only MySqlException is caught
					// below.
					throw new DbConnectionException(resMgr.GetString("Error.NotPrivateDb"));
				}
				// A plain round trip, and the only check made when checkTables is false.
				SqlHelper.Scalar(builder.ConnectionString, "select 1");
			}
			catch (MySqlException ex)
			{
				// Driver errors from connecting or querying become DbConnectionException, with the
				// driver's message appended to the localized text.
				throw new DbConnectionException(resMgr.GetString("Info.TestConnectionFailure") + ex.Message);
			}
			return true;
		}

		/// <summary>注册私有库；编码或同一服务器上的库已注册时抛出 PrivateDbAlreadyHaveException</summary>
		public bool CreatePrivateDb(string code, string computer, string instance, string dbName, string user, string pwd, string memo)
		{
			CheckRepeated(0, code, computer, instance, dbName);
			return SqlHelper.Execute(strConn,
				"insert into HB_DbRegister (DbRegisterCode, Computer, Instance, DBName, DbUser, Pwd, Memo) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
				code, computer, instance, dbName, user, pwd, memo) == 1;
		}

		public bool UpdatePrivateDb(int dbRegisterID, string code, string computer, string instance, string dbName, string user, string pwd, string memo)
		{
			CheckRepeated(dbRegisterID, code, computer, instance, dbName);
			return SqlHelper.Execute(strConn,
				"update HB_DbRegister set DbRegisterCode = @p1, Computer = @p2, Instance = @p3, DBName = @p4, DbUser = @p5, Pwd = @p6, Memo = @p7 where DbRegisterID = @p0",
				dbRegisterID, code, computer, instance, dbName, user, pwd, memo) == 1;
		}

		private void CheckRepeated(int dbRegisterID, string code, string computer, string instance, string dbName)
		{
			// A conflict is another row with the same code, or one matching Computer, Instance and
			// DBName together. Update passes its own ID so the edited row does not count against
			// itself, while create passes 0. With a null instance the three-part comparison is
			// never true in SQL, so only the code can collide.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn,
				"select count(*) from HB_DbRegister where DbRegisterID <> @p0 and (DbRegisterCode = @p1 or (Computer = @p2 and Instance = @p3 and DBName = @p4))",
				dbRegisterID, code, computer, instance, dbName)) > 0)
			{
				throw new PrivateDbAlreadyHaveException(resMgr.GetString("Error.PrivateDbAlreadyHave"));
			}
		}

		/// <summary>取消私有库的注册；还有账套使用时抛出 PrivateDbDeleteException</summary>
		public bool DeletePrivateDb(int dbRegisterID)
		{
			// Links are found through the code, so the code of the row with this ID must have no
			// HB_FirmDB rows.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn,
				"select count(*) from HB_FirmDB d join HB_DbRegister r on r.DbRegisterCode = d.DbRegisterCode where r.DbRegisterID = @p0", dbRegisterID)) > 0)
			{
				throw new PrivateDbDeleteException(resMgr.GetString("Error.PrivateDbInUse"));
			}
			// Returns false when no row has this ID.
			return SqlHelper.Execute(strConn, "delete from HB_DbRegister where DbRegisterID = @p0", dbRegisterID) == 1;
		}
	}
}
