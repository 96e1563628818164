/*
 * Lists the firms a user may operate on, picks the user's default firm, validates a firm and
 * stores a new default. The list, default and validation queries are all built from the one shared
 * SELECT, so the admin rule, IsAnalyse and IsDefault are decided the same way in each.
 * SaveUserFirm runs JudgeFirmValid before it writes, so a firm the user may not use throws before
 * any row changes.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 操作账套的选择。管理员（IsAdmin 为 -1）可用全部账套，其他用户只能用 HB_UserFirm 中关联的账套。
	/// IsAnalyse 与会话的账套状态同义：账套有营运数据库（HB_FirmDB.Status 为 O）时为 1，否则为 0。
	/// </summary>
	public class OperateFirmSelectSystem
	{
		private const long ERROR_UNFIRM = 120;
		private const string FIRM_LIST_SQL =
			"select f.FirmCode, f.FirmName, " +
			"case when exists (select 1 from HB_FirmDB d where d.FirmCode = f.FirmCode and d.Status = 'O') then '1' else '0' end as IsAnalyse, " +
			"coalesce(u.IsDefault, '0') as IsDefault " +
			"from HB_Firm f left join HB_UserFirm u on u.FirmCode = f.FirmCode and u.UserCode = @p0 " +
			"where (@p1 = '-1' or u.UserCode is not null) ";

		private string strConn;

		public OperateFirmSelectSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>用户可用的全部账套</summary>
		public OperateFirmSelectData GetFirmListByUserCode(string userCode, string isAdmin)
		{
			OperateFirmSelectData data = new OperateFirmSelectData();
			SqlHelper.Fill(strConn, data.Tables["UserFirmTable"], FIRM_LIST_SQL + "order by f.FirmCode", userCode, isAdmin);
			return data;
		}

		/// <summary>用户的默认账套，没有默认时为第一个可用账套</summary>
		public OperateFirmSelectData GetFirmByUserCode(string userCode, string isAdmin)
		{
			OperateFirmSelectData data = new OperateFirmSelectData();
			// Rows with IsDefault '1' sort first, then the lowest FirmCode. A user with no usable
			// firm gets an empty table.
			SqlHelper.Fill(strConn, data.Tables["UserFirmTable"], FIRM_LIST_SQL + "order by IsDefault desc, f.FirmCode limit 1", userCode, isAdmin);
			return data;
		}

		/// <summary>用户不能使用此账套时抛出 CommonException</summary>
		public void JudgeFirmValid(string userCode, string firmCode, string isAdmin)
		{
			// Wrapping the shared query in a count makes the firm pass exactly the same admin and
			// link rule as the list.
			object found = SqlHelper.Scalar(strConn, "select count(*) from (" + FIRM_LIST_SQL + "and f.FirmCode = @p2) t", userCode, isAdmin, firmCode);
			if (Convert.ToInt32(found) == 0)
			{
				throw new CommonException(ERROR_UNFIRM);
			}
		}

		/// <summary>把账套存为用户的默认账套</summary>
		public bool SaveUserFirm(string userCode, string firmCode, string isAdmin)
		{
			JudgeFirmValid(userCode, firmCode, isAdmin);
			// Sets '1' on this firm's link and '0' on every other link of the user. The insert
			// ignore that follows adds a default link for a firm the user was not yet linked to,
			// such as an admin's firm.
			SqlHelper.Execute(strConn, "update HB_UserFirm set IsDefault = case when FirmCode = @p1 then '1' else '0' end where UserCode = @p0", userCode, firmCode);
			SqlHelper.Execute(strConn, "insert ignore into HB_UserFirm (UserCode, FirmCode, IsDefault) values (@p0, @p1, '1')", userCode, firmCode);
			return true;
		}
	}
}
