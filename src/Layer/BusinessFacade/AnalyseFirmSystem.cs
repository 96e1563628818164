/*
 * Reads and changes the links between firms and registered private databases in HB_FirmDB, with
 * every query run against the account connection string given to the constructor. The read methods
 * return DataSets whose tables are named for the page that shows them. CreateAnalyseFirm checks
 * that neither the firm nor the database is already linked before it inserts a link.
 * UpdateAnalyseFirm switches a link's status and DeleteAnalyseFirm removes stopped links.
 * IsAnalyseFirm reports whether a firm has a link with Status O to a database that is still
 * registered.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 分析账套：账套与数据库的关联（HB_FirmDB，Status 为 O 时在用、F 停用）。分析账套是关联到
	/// 已注册私有库（HB_DbRegister）的账套，一个账套只关联一个私有库，一个私有库只供一个账套使用；
	/// TemplateID 为关联时上传的分析模板。
	/// </summary>
	public class AnalyseFirmSystem
	{
		/// <summary>
		/// Shared FROM clause that joins a link to its firm and its registered database. The inner
		/// joins drop links whose firm or database row is gone, so every query built on it shows
		/// only links with both ends present. It ends in a space so that a where or order by clause
		/// can follow directly.
		/// </summary>
		private const string LINK_SQL = "from HB_FirmDB d join HB_Firm f on f.FirmCode = d.FirmCode join HB_DbRegister r on r.DbRegisterCode = d.DbRegisterCode ";

		private string strConn;

		public AnalyseFirmSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>表 FirmDB：账套的数据库关联，在用的在前；表 FirmResDetails：账套的资源（私有库、分析模板）</summary>
		public DataSet GetFirmResDetails(string firmCode)
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("FirmDB"),
				"select d.FirmCode, f.FirmName, d.DbRegisterCode, d.Status from HB_FirmDB d join HB_Firm f on f.FirmCode = d.FirmCode where d.FirmCode = @p0 order by d.Status desc",
				firmCode);
			// Unions one private-database row per link with one template row for each link that
			// has a TemplateID. ResInfo is the computer name, followed by ':' and the instance
			// only when the instance is not empty; for example, SRV1 and SQL2 give SRV1:SQL2.
			SqlHelper.Fill(strConn, data.Tables.Add("FirmResDetails"),
				"select '私有数据库' as ResType, r.DBName as ResName, concat(r.Computer, if(r.Instance = '', '', concat(':', r.Instance))) as ResInfo, d.Status " + LINK_SQL + "where d.FirmCode = @p0 " +
				"union all select '分析模板', d.TemplateID, 'template.cll', d.Status " + LINK_SQL + "where d.FirmCode = @p0 and d.TemplateID is not null",
				firmCode);
			return data;
		}

		/// <summary>表 FirmPrivateDbList：分析账套及其私有库</summary>
		public DataSet GetAnalyseFirmList()
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("FirmPrivateDbList"),
				"select d.FirmCode, f.FirmName, d.DbRegisterCode, r.DBName, d.Status " + LINK_SQL + "order by d.FirmCode");
			return data;
		}

		/// <summary>表 AnalyseFirmResList：分析账套的资源一览，FirmID 为账套编码</summary>
		public DataSet GetAnalyseFirmResList()
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("AnalyseFirmResList"),
				"select d.FirmCode as FirmID, f.FirmName, d.DbRegisterCode, r.Computer, r.DBName, d.Status " + LINK_SQL + "order by d.FirmCode");
			return data;
		}

		/// <summary>启用（O）或停用（F）账套与私有库的关联</summary>
		public void UpdateAnalyseFirm(string firmCode, string dbRegisterCode, string status)
		{
			SqlHelper.Execute(strConn, "update HB_FirmDB set Status = @p2 where FirmCode = @p0 and DbRegisterCode = @p1", firmCode, dbRegisterCode, status);
		}

		/// <summary>删除账套停用的私有库关联</summary>
		public bool DeleteAnalyseFirm(string firmCode)
		{
			// Removes only links with Status F, and only where the database is still registered.
			// It returns true when at least one row was deleted and false when the firm has no
			// such link.
			return SqlHelper.Execute(strConn,
				"delete from HB_FirmDB where FirmCode = @p0 and Status = 'F' and DbRegisterCode in (select DbRegisterCode from HB_DbRegister)", firmCode) > 0;
		}

		/// <summary>表 Firms：还没有关联数据库的账套；表 PrivateDbs：还没有账套使用的私有库</summary>
		public DataSet GetFirmAndDbList()
		{
			DataSet data = new DataSet();
			// Sealed firms (IsSealed other than '0') are left out. Together with the next query,
			// this lists the firms and databases that CreateAnalyseFirm would accept.
			SqlHelper.Fill(strConn, data.Tables.Add("Firms"),
				"select FirmCode, FirmName from HB_Firm f where IsSealed = '0' and not exists (select 1 from HB_FirmDB d where d.FirmCode = f.FirmCode) order by FirmCode");
			SqlHelper.Fill(strConn, data.Tables.Add("PrivateDbs"),
				"select DbRegisterCode, DBName, Computer, Instance, DbUser, Pwd from HB_DbRegister r where not exists (select 1 from HB_FirmDB d where d.DbRegisterCode = r.DbRegisterCode) order by DbRegisterCode");
			return data;
		}

		/// <summary>把账套关联到私有库；templateID 为上传的分析模板</summary>
		public bool CreateAnalyseFirm(string dbRegisterCode, string firmCode, string status, string templateID)
		{
			// Both checks run before the insert, whatever the status of an existing link. They
			// keep one link per firm and one firm per database.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_FirmDB where FirmCode = @p0", firmCode)) > 0)
			{
				throw new FirmDbLinkExistException();
			}
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_FirmDB where DbRegisterCode = @p0", dbRegisterCode)) > 0)
			{
				throw new FirmDbAlreadyUsedException();
			}
			// Returns true only when exactly one row was inserted.
			return SqlHelper.Execute(strConn, "insert into HB_FirmDB (FirmCode, DbRegisterCode, Status, TemplateID) values (@p0, @p1, @p2, @p3)",
				firmCode, dbRegisterCode, status, templateID) == 1;
		}

		/// <summary>账套是否是在用的分析账套（关联到已注册的私有库）</summary>
		public bool IsAnalyseFirm(string firmCode)
		{
			// Goes through LINK_SQL, so a link whose database row has left HB_DbRegister does not
			// count.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) " + LINK_SQL + "where d.FirmCode = @p0 and d.Status = 'O'", firmCode)) > 0;
		}
	}
}
