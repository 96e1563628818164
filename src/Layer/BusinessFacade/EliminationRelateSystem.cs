/*
 * Maintains one firm's elimination relations. A top-level relation may have a single child row
 * (linked by ParentID) that holds its substitute. Every read goes through Select, which puts the
 * firm code in as @p0 and copies rows into the typed EliminationRelate table. Writes compare the
 * stored TimeStamp, so an edit based on an old stamp matches no row. Parent and child are handled
 * together: update rewrites the child, and delete removes it along with the parent's vouchers,
 * voucher lines and balance rules.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位的抵销关系（HB_EliminationRelate）：抵销分录借方、贷方的合并科目，可带一个替代关系（差额记入它的科目）。新关系为 0 未应用，
	/// 科目都已启用时可应用（1），可停用（2）再启用。删除关系连同它生成的抵销分录和差额处理规则；分录所在实例已合并时关系在用，不能删除。
	/// 每次修改都换新的时间戳，带旧时间戳的修改不做。
	/// </summary>
	public class EliminationRelateSystem
	{
		/// <summary>
		/// The self-join on ParentID yields IsInclude (0 or 1) and ChildID for each parent. State
		/// '1' and '2' get display names, and any other value shows as not applied.
		/// </summary>
		private const string SELECT_SQL = "select r.EliminationRelateID, r.EliminationRelateName, r.DebtorItemCode, r.LenderItemCode, " +
			"coalesce(d.ConsolidateItemName, '') as DebtorItemName, coalesce(l.ConsolidateItemName, '') as LenderItemName, " +
			"case r.State when '1' then '已应用' when '2' then '已停用' else '未应用' end as StateName, r.State, r.TimeStamp, r.BanlanceDeal, " +
			"c.EliminationRelateID is not null as IsInclude, c.EliminationRelateID as ChildID from HB_EliminationRelate r " +
			"left join HB_ConsolidateItem d on d.FirmCode = r.FirmCode and d.ConsolidateItemCode = r.DebtorItemCode " +
			"left join HB_ConsolidateItem l on l.FirmCode = r.FirmCode and l.ConsolidateItemCode = r.LenderItemCode " +
			"left join HB_EliminationRelate c on c.ParentID = r.EliminationRelateID where r.FirmCode = @p0 ";

		/// <summary>
		/// Firm code that scopes every query and write in this class.
		/// </summary>
		private string firmCode;
		private string strConn;

		public EliminationRelateSystem(string firmCode, string accConnStr)
		{
			this.firmCode = firmCode;
			strConn = accConnStr;
		}

		private EliminationRelateData Select(string where, params object[] values)
		{
			// firmCode is always @p0, so callers number their own parameters from @p1.
			object[] all = new object[values.Length + 1];
			all[0] = firmCode;
			values.CopyTo(all, 1);
			EliminationRelateData data = new EliminationRelateData();
			// Rows are first filled into a plain table and then copied by column name, so every
			// column of the typed table must appear in SELECT_SQL. Bool columns get the 0/1 result
			// converted; for example, IsInclude 1 becomes true.
			DataTable table = new DataTable();
			SqlHelper.Fill(strConn, table, SELECT_SQL + where, all);
			foreach (DataRow row in table.Rows)
			{
				DataRow target = data.EliminationRelate.NewRow();
				foreach (DataColumn column in data.EliminationRelate.Columns)
				{
					target[column.ColumnName] = column.DataType == typeof(bool) ? (object)(Convert.ToInt32(row[column.ColumnName]) == 1) : row[column.ColumnName];
				}
				data.EliminationRelate.Rows.Add(target);
			}
			return data;
		}

		/// <summary>
		/// 单位的抵销关系（不含替代关系），按名称：pageIndex 从 0 起的一页；-1 为全部已应用的（生成分录、对账用）；-3 为全部（导出）
		/// </summary>
		public EliminationRelateData RetrieveEliminationRelateList(int pageIndex)
		{
			// -1 returns applied relations only. Any other negative value, such as -3, returns all
			// of them, and a non-negative value returns one page.
			if (pageIndex == -1)
			{
				return Select("and r.ParentID is null and r.State = '1' order by r.EliminationRelateName");
			}
			if (pageIndex < 0)
			{
				return Select("and r.ParentID is null order by r.EliminationRelateName");
			}
			int perPage = new HBBBSysParaSystem(strConn).LineNumPerPage;
			// For example, pageIndex 2 with 20 lines per page gives limit 40, 20, which is rows 41
			// to 60.
			return Select("and r.ParentID is null order by r.EliminationRelateName limit @p1, @p2", pageIndex * perPage, perPage);
		}

		/// <summary>导出用的全部抵销关系</summary>
		public EliminationRelateData RetrieveERListForExport()
		{
			return RetrieveEliminationRelateList(-3);
		}

		/// <summary>关系的个数（不含替代关系）</summary>
		public int GetCount()
		{
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_EliminationRelate where FirmCode = @p0 and ParentID is null", firmCode));
		}

		/// <summary>关系：第 0 行为关系本身，有替代关系时第 1 行为替代关系；没有这个关系时为空表</summary>
		public EliminationRelateData RetrieveEliminationRelateByID(int id)
		{
			EliminationRelateData data = Select("and r.EliminationRelateID = @p1", id);
			// Only when exactly one row is found and it has a child is the child's own row loaded
			// by ID and appended as row 1.
			if (data.EliminationRelate.Rows.Count == 1 && data.EliminationRelate.Rows[0]["ChildID"] != DBNull.Value)
			{
				data.EliminationRelate.ImportRow(Select("and r.EliminationRelateID = @p1", data.EliminationRelate.Rows[0]["ChildID"]).EliminationRelate.Rows[0]);
			}
			return data;
		}

		/// <summary>名称已被本单位的另一个关系（id 以外，不含替代关系）用了</summary>
		public bool IsRepeatName(string id, string name)
		{
			// A null id becomes 0 so that every relation is counted, as when checking a new name.
			// The name is trimmed before it is compared.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_EliminationRelate where FirmCode = @p0 and EliminationRelateName = @p1 " +
				"and EliminationRelateID <> @p2 and ParentID is null", firmCode, name.Trim(), id == null ? 0 : Convert.ToInt32(id))) > 0;
		}

		/// <summary>
		/// 新建关系（状态 0）。list 依次为：名称、借方科目、贷方科目、"0"、替代标志（"1" 无替代，"0" 有），有替代时再加替代的名称、借方、贷方科目
		/// </summary>
		public bool CreateEliminationRelate(ArrayList list)
		{
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SqlHelper.Execute(transaction, "insert into HB_EliminationRelate (FirmCode, EliminationRelateName, DebtorItemCode, LenderItemCode, State, TimeStamp) " +
					"values (@p0, @p1, @p2, @p3, '0', @p4)", firmCode, list[0], list[1], list[2], SampleEditSystem.NewStamp());
				// Flag "0" means a substitute exists. last_insert_id is read on the same
				// transaction, so it returns the parent's new ID.
				if (Convert.ToString(list[4]) == "0")
				{
					long id = Convert.ToInt64(SqlHelper.Scalar(transaction, "select last_insert_id()"));
					InsertSubstitute(transaction, id, list, 5);
				}
			});
			return true;
		}

		/// <summary>
		/// start is the list index of the substitute's name: 5 on create and 7 on update.
		/// </summary>
		private void InsertSubstitute(MySqlTransaction transaction, long id, ArrayList list, int start)
		{
			SqlHelper.Execute(transaction, "insert into HB_EliminationRelate (FirmCode, EliminationRelateName, DebtorItemCode, LenderItemCode, State, ParentID, TimeStamp) " +
				"values (@p0, @p1, @p2, @p3, '0', @p4, @p5)", firmCode, list[start], list[start + 1], list[start + 2], id, SampleEditSystem.NewStamp());
		}

		/// <summary>
		/// 修改关系。list 依次为：号、名称、借方科目、贷方科目、"0"、替代标志、时间戳，有替代时再加替代的名称、借方、贷方科目；
		/// 时间戳不符时不改，返回 false
		/// </summary>
		public bool UpdateEliminationRelate(ArrayList list)
		{
			int id = Convert.ToInt32(list[0]);
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// list[6] holds the caller's old stamp. If no row matches, the delegate returns
				// false before the child is touched.
				if (SqlHelper.Execute(transaction, "update HB_EliminationRelate set EliminationRelateName = @p2, DebtorItemCode = @p3, LenderItemCode = @p4, TimeStamp = @p5 " +
					"where FirmCode = @p0 and EliminationRelateID = @p1 and TimeStamp = @p6", firmCode, id, list[1], list[2], list[3], SampleEditSystem.NewStamp(), list[6]) != 1)
				{
					return false;
				}
				// The child is always deleted and re-inserted only under flag "0", so switching
				// the flag to "1" removes the substitute.
				SqlHelper.Execute(transaction, "delete from HB_EliminationRelate where ParentID = @p0", id);
				if (Convert.ToString(list[5]) == "0")
				{
					InsertSubstitute(transaction, id, list, 7);
				}
				return true;
			});
		}

		/// <summary>关系及其替代关系的科目都已启用</summary>
		public bool AllIsApplyingInER(int id)
		{
			// The join on sides 1 and 2 checks both the debtor and lender codes of the relation
			// and of its child. For example, a relation with a substitute checks 4 codes, and the
			// result is true only when none of them lacks an enabled item (Status '1').
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_EliminationRelate r join HB_EliminationRelate c on c.EliminationRelateID = r.EliminationRelateID " +
				"or c.ParentID = r.EliminationRelateID join (select 1 as Side union select 2) s where r.FirmCode = @p0 and r.EliminationRelateID = @p1 and not exists (select 1 " +
				"from HB_ConsolidateItem i where i.FirmCode = r.FirmCode and i.Status = '1' and i.ConsolidateItemCode = if(s.Side = 1, c.DebtorItemCode, c.LenderItemCode))", firmCode, id)) == 0;
		}

		/// <summary>改变关系的状态：1 应用，2 停用；时间戳不符时不改</summary>
		public bool SetState(int id, int state, string stamp)
		{
			// The state is stored as text ("1" or "2"). The row changes only while the stamp still
			// matches.
			return SqlHelper.Execute(strConn, "update HB_EliminationRelate set State = @p2, TimeStamp = @p3 where FirmCode = @p0 and EliminationRelateID = @p1 and TimeStamp = @p4",
				firmCode, id, state.ToString(), SampleEditSystem.NewStamp(), stamp) == 1;
		}

		/// <summary>
		/// 删除关系、它的替代关系、它生成的抵销分录和差额处理规则。时间戳不符，或它的分录所在的实例已合并（在用）时不删，返回 false
		/// </summary>
		public bool Delete(int id, string stamp)
		{
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// The in-use test comes first, so even a current stamp cannot delete a relation
				// whose voucher belongs to a consolidated instance.
				if (Convert.ToInt32(SqlHelper.Scalar(transaction, "select count(*) from HB_EliminationVoucher v join HB_ConsolidateInstance i on i.ID = v.ConsolidateInstanceID " +
					"where v.EliminationRelateID = @p0 and i.IfConsolidated = 'Y'", id)) > 0)
				{
					return false;
				}
				// If the stamp is stale or the relation belongs to another firm, no row matches
				// and nothing is deleted.
				if (SqlHelper.Execute(transaction, "delete from HB_EliminationRelate where FirmCode = @p0 and EliminationRelateID = @p1 and TimeStamp = @p2", firmCode, id, stamp) != 1)
				{
					return false;
				}
				SqlHelper.Execute(transaction, "delete from HB_EliminationRelate where ParentID = @p0", id);
				// Voucher lines are deleted before their vouchers because this join needs the
				// voucher rows.
				SqlHelper.Execute(transaction, "delete i from HB_EliminationVoucherItem i join HB_EliminationVoucher v on v.EliminationVoucherID = i.EliminationVoucherID " +
					"where v.EliminationRelateID = @p0", id);
				SqlHelper.Execute(transaction, "delete from HB_EliminationVoucher where EliminationRelateID = @p0", id);
				SqlHelper.Execute(transaction, "delete from HB_BalanceDealRule where EliminationRelateID = @p0", id);
				return true;
			});
		}

		/// <summary>本单位合并科目的名称</summary>
		public string GetCodeName(string code)
		{
			return Convert.ToString(SqlHelper.Scalar(strConn, "select ConsolidateItemName from HB_ConsolidateItem where FirmCode = @p0 and ConsolidateItemCode = @p1", firmCode, code));
		}

		/// <summary>科目 debtorCode 的折抵汇总表名（关系 id 的替代关系应以它为名）</summary>
		public string GetRateName(int id, string debtorCode)
		{
			return Convert.ToString(SqlHelper.Scalar(strConn, "select coalesce(RateName, '') from HB_ConsolidateItem where FirmCode = @p0 and ConsolidateItemCode = @p1", firmCode, debtorCode));
		}
	}
}
