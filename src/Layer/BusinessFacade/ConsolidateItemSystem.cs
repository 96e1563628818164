/*
 * Maintains one firm's consolidation items. The firm code fixed at construction is always bound as
 * @p0. Select prepends it to the caller's values, so callers number their own parameters from @p1.
 * Create checks whether the code exists and throws if it does. Update, delete and state changes
 * return whether exactly one row was affected. Every write stores a fresh stamp, so any stamp a
 * caller holds becomes stale after another write.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并科目：一个单位的科目（HB_ConsolidateItem），编码 4、7、10 位分级。新科目状态为 0，可启用（1）、停用（2）；
	/// 有下级的科目不能删除。每次修改都换新的时间戳，带旧时间戳的修改不做。
	/// </summary>
	public class ConsolidateItemSystem
	{
		/// <summary>
		/// This is the error number given to CommonException when a new item's code already exists
		/// for the firm.
		/// </summary>
		private const long ERROR_ITEMEXIST = 108;

		/// <summary>
		/// coalesce turns a null RateName into an empty string, so callers never see DBNull in that
		/// column.
		/// </summary>
		private const string SELECT_SQL = "select ConsolidateItemID, ConsolidateItemCode, ConsolidateItemName, FatherCode, ConsolidateItemType, TypeName, SystemName, " +
			"coalesce(RateName, '') as RateName, IsInclude, Status, Stamp from HB_ConsolidateItem where FirmCode = @p0 ";

		private string strFirmCode;
		private string strConn;

		public ConsolidateItemSystem(string firmCode, string accConnStr)
		{
			strFirmCode = firmCode;
			strConn = accConnStr;
		}

		private ConsolidateItemData Select(string where, params object[] values)
		{
			// For example, Select("and ConsolidateItemCode = @p1", "1001") binds {firmCode,
			// "1001"}, with the firm in slot 0.
			object[] all = new object[values.Length + 1];
			all[0] = strFirmCode;
			values.CopyTo(all, 1);
			ConsolidateItemData data = new ConsolidateItemData();
			// Ordering by code as text puts a code before every longer code it prefixes, for
			// example 1001 before 1001001.
			SqlHelper.Fill(strConn, data.Tables["ConsolidateItem"], SELECT_SQL + where + " order by ConsolidateItemCode", all);
			return data;
		}

		/// <summary>某类（"A" 为各类）某状态（"A" 为各状态）的科目</summary>
		public ConsolidateItemData RetrieveConsolidateItemByType(string type, string status)
		{
			// Comparing a parameter with 'A' switches that filter off. For example, type "A" with
			// status "1" returns the firm's enabled items of every type.
			return Select("and (@p1 = 'A' or ConsolidateItemType = @p1) and (@p2 = 'A' or Status = @p2)", type, status);
		}

		/// <summary>某类的科目，各状态</summary>
		public ConsolidateItemData RetrieveConsolidateItemByType(string type)
		{
			return RetrieveConsolidateItemByType(type, "A");
		}

		public ConsolidateItemData RetrieveAllConsolidateItemList()
		{
			return RetrieveConsolidateItemByType("A", "A");
		}

		public ConsolidateItemData RetrieveConsolidateItemByCode(string code)
		{
			return Select("and ConsolidateItemCode = @p1", code);
		}

		/// <summary>科目没有下级</summary>
		public bool IsConsolidateItemEndLevelByCode(string code)
		{
			// An item is a leaf when no item of the same firm names its code as FatherCode.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_ConsolidateItem where FirmCode = @p0 and FatherCode = @p1", strFirmCode, code)) == 0;
		}

		/// <summary>新建科目（状态 0，系统名称为此时的名称）；编码已有时抛出 CommonException(108)</summary>
		public bool CreateConsolidateItem(string code, string fatherCode, string name, string type, string typeName, string isInclude, string rateName)
		{
			// The existence check is a separate query made before the insert. A code already
			// present for this firm throws before anything is written.
			if (RetrieveConsolidateItemByCode(code).Tables["ConsolidateItem"].Rows.Count > 0)
			{
				throw new CommonException(ERROR_ITEMEXIST);
			}
			// @p3 appears twice, so the name is stored as both ConsolidateItemName and SystemName.
			// Status starts at '0', and @p8 is a fresh stamp.
			return SqlHelper.Execute(strConn, "insert into HB_ConsolidateItem (FirmCode, ConsolidateItemCode, FatherCode, ConsolidateItemName, ConsolidateItemType, TypeName, " +
				"SystemName, RateName, IsInclude, Status, Stamp) values (@p0, @p1, @p2, @p3, @p4, @p5, @p3, @p6, @p7, '0', @p8)",
				strFirmCode, code, fatherCode, name, type, typeName, rateName, isInclude, SampleEditSystem.NewStamp()) == 1;
		}

		/// <summary>修改科目的名称、类型和折抵汇总；时间戳不符时不改，返回 false</summary>
		public bool UpdateConsolidateItem(string code, string name, string type, string typeName, string isInclude, string rateName, string stamp)
		{
			// SystemName, FatherCode and Status are left unchanged. A stale stamp or an unknown
			// code affects no row and returns false.
			return SqlHelper.Execute(strConn, "update HB_ConsolidateItem set ConsolidateItemName = @p3, ConsolidateItemType = @p4, TypeName = @p5, IsInclude = @p6, RateName = @p7, " +
				"Stamp = @p8 where FirmCode = @p0 and ConsolidateItemCode = @p1 and Stamp = @p2",
				strFirmCode, code, stamp, name, type, typeName, isInclude, rateName, SampleEditSystem.NewStamp()) == 1;
		}

		/// <summary>删除科目（按科目号）；有下级时不删，返回 false</summary>
		public bool DeleteConsolidateItem(string consolidateItemID)
		{
			// The child check reads FatherCode through a derived table, because MySQL does not let
			// a delete's subquery read the target table directly. An item with any child of the
			// same firm matches no row, so the method returns false.
			return SqlHelper.Execute(strConn, "delete i from HB_ConsolidateItem i where i.FirmCode = @p0 and i.ConsolidateItemID = @p1 " +
				"and not exists (select 1 from (select FatherCode from HB_ConsolidateItem where FirmCode = @p0) c where c.FatherCode = i.ConsolidateItemCode)",
				strFirmCode, HBBBString.GetInt(consolidateItemID)) == 1;
		}

		/// <summary>改变科目（按科目号）的状态：1 启用，2 停用</summary>
		public bool SetState(string consolidateItemID, int state)
		{
			// No stamp is checked here, but a new one is written. Any stamp an editor is still
			// holding therefore fails in a later UpdateConsolidateItem. The state is stored as its
			// decimal text, for example 2 becomes "2".
			return SqlHelper.Execute(strConn, "update HB_ConsolidateItem set Status = @p2, Stamp = @p3 where FirmCode = @p0 and ConsolidateItemID = @p1",
				strFirmCode, HBBBString.GetInt(consolidateItemID), state.ToString(), SampleEditSystem.NewStamp()) == 1;
		}
	}
}
