/*
 * Stores each firm's voucher templates, with headers in HB_VoucherTemplate and entry lines in
 * HB_VoucherItemTemplate. Every read goes through Select, whose SQL fixes FirmCode = @p0. Lines
 * are loaded only when asked for, with one query per header. Insert and update first check that
 * the code is unique within the firm, then write the header and rebuild the lines through
 * InsertItems inside a transaction. VoucherTimeStamp gets a new value on each change and must
 * match on update and delete.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位的抵销分录模板（HB_VoucherTemplate、HB_VoucherItemTemplate）：编码在单位内不重复；保存时分录行的科目名称取单位合并科目的名称。
	/// 模板可作为手工抵销分录导入合并实例。每次修改都换新的时间戳，带旧时间戳的修改和删除不做。
	/// </summary>
	public class VoucherTemplateSystem
	{
		/// <summary>
		/// Error codes given to CommonException: one for a code already used in the firm, one for
		/// an update whose stamp or template does not match.
		/// </summary>
		private const long ERROR_CODEREPEATED = 3520;
		private const long ERROR_MODIFIED = 3521;

		private const string SELECT_SQL = "select VoucherID, VoucherCode, VoucherName, FirmCode, Type, DateFill, Filler, VoucherTimeStamp from HB_VoucherTemplate where FirmCode = @p0 ";

		private string strConn;

		public VoucherTemplateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private VoucherTemplateData Select(bool items, string where, params object[] values)
		{
			VoucherTemplateData data = new VoucherTemplateData();
			SqlHelper.Fill(strConn, data.Tables["VoucherTemplate"], SELECT_SQL + where, values);
			if (items)
			{
				// Lines are loaded per header row into one table, with each header's lines ordered
				// by ItemID.
				foreach (DataRow row in data.Tables["VoucherTemplate"].Rows)
				{
					SqlHelper.Fill(strConn, data.Tables["VoucherItemTemplate"], "select ItemID, VoucherID, Summary, ConsolidateItemCode, ConsolidateItemName, LenderMoney, DebtorMoney " +
						"from HB_VoucherItemTemplate where VoucherID = @p0 order by ItemID", row["VoucherID"]);
				}
			}
			return data;
		}

		/// <summary>单位的模板的一页（从 0 起），totalRows 为模板个数</summary>
		public VoucherTemplateData GetVoucherTemplateList(string firmCode, out int totalRows, int pageIndex)
		{
			totalRows = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_VoucherTemplate where FirmCode = @p0", firmCode));
			int perPage = new HBBBSysParaSystem(strConn).LineNumPerPage;
			// A negative page counts as 0; with 15 per page, page 3 starts at offset 45.
			return Select(false, "order by VoucherCode limit @p1, @p2", firmCode, Math.Max(pageIndex, 0) * perPage, perPage);
		}

		/// <summary>单位的全部模板</summary>
		public VoucherTemplateData GetAllVoucherTemplateList(string firmCode)
		{
			return Select(false, "order by VoucherCode", firmCode);
		}

		/// <summary>单位可导入的模板：有分录行的全部模板</summary>
		public VoucherTemplateData GetAllCanUsedVoucherTemplate(string firmCode)
		{
			// The exists test leaves out templates that have no lines.
			return Select(false, "and exists (select 1 from HB_VoucherItemTemplate i where i.VoucherID = HB_VoucherTemplate.VoucherID) order by VoucherCode", firmCode);
		}

		/// <summary>一个模板及其分录行；不是单位的模板时两表为空</summary>
		public VoucherTemplateData GetVoucherTemplateByVoucherID(int voucherID, string firmCode)
		{
			// A template of another firm returns no header, and since lines load per header, no
			// lines either.
			return Select(true, "and VoucherID = @p1", firmCode, voucherID);
		}

		/// <summary>号以逗号分隔的几个模板及其分录行</summary>
		public VoucherTemplateData GetVoucherTemplateByVoucherIDList(string voucherIDList, string firmCode)
		{
			VoucherTemplateData data = new VoucherTemplateData();
			// Blank pieces are skipped, so "3, ,7," loads 3 and 7, merged into one DataSet.
			foreach (string id in voucherIDList.Split(','))
			{
				if (id.Trim() != "")
				{
					data.Merge(GetVoucherTemplateByVoucherID(HBBBString.GetInt(id.Trim()), firmCode));
				}
			}
			return data;
		}

		/// <summary>删除模板及其分录行；时间戳不符时不删，返回 false</summary>
		public bool DeleteSingleVoucherTemplate(string firmCode, int voucherID, string stamp)
		{
			return SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Lines are removed only when exactly one header matched the firm, ID and stamp.
				// Otherwise false is returned and nothing else is deleted.
				if (SqlHelper.Execute(transaction, "delete from HB_VoucherTemplate where FirmCode = @p0 and VoucherID = @p1 and VoucherTimeStamp = @p2", firmCode, voucherID, stamp) != 1)
				{
					return false;
				}
				SqlHelper.Execute(transaction, "delete from HB_VoucherItemTemplate where VoucherID = @p0", voucherID);
				return true;
			});
		}

		/// <summary>新建模板（表 VoucherTemplate 一行及其分录行）；填回 VoucherID、DateFill、VoucherTimeStamp。编码已有时抛出 CommonException(3520)</summary>
		public bool InsertSingleVoucherTemplate(string firmCode, VoucherTemplateData data)
		{
			DataRow row = data.Tables["VoucherTemplate"].Rows[0];
			// The duplicate check runs before the write transaction, not inside it.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_VoucherTemplate where FirmCode = @p0 and VoucherCode = @p1", firmCode, row["VoucherCode"])) > 0)
			{
				throw new CommonException(ERROR_CODEREPEATED);
			}
			// DateFill and the stamp are set on the row before the insert, so the caller's row
			// holds the stored values.
			row["DateFill"] = HBBBDate.Now().Substring(0, 10);
			row["VoucherTimeStamp"] = SampleEditSystem.NewStamp();
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				SqlHelper.Execute(transaction, "insert into HB_VoucherTemplate (FirmCode, VoucherCode, VoucherName, Type, DateFill, Filler, VoucherTimeStamp) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
					firmCode, row["VoucherCode"], row["VoucherName"], row["Type"], row["DateFill"], row["Filler"], row["VoucherTimeStamp"]);
				// The new ID is written to the row before InsertItems, which reads it from there.
				row["VoucherID"] = Convert.ToInt32(SqlHelper.Scalar(transaction, "select last_insert_id()"));
				InsertItems(transaction, firmCode, data);
			});
			return true;
		}

		/// <summary>修改模板（行号 VoucherID、时间戳 VoucherTimeStamp）的编码、名称并换掉分录行；填回新的时间戳。时间戳不符时抛出 CommonException(3521)</summary>
		public bool UpdateSingleVoucherTemplate(string firmCode, VoucherTemplateData data)
		{
			DataRow row = data.Tables["VoucherTemplate"].Rows[0];
			string stamp = SampleEditSystem.NewStamp();
			// Excluding the template's own ID lets an unchanged code pass.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_VoucherTemplate where FirmCode = @p0 and VoucherCode = @p1 and VoucherID <> @p2",
				firmCode, row["VoucherCode"], row["VoucherID"])) > 0)
			{
				throw new CommonException(ERROR_CODEREPEATED);
			}
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Zero matched rows means a stale stamp or another firm's template. The lines are
				// then left untouched and the caller gets error 3521.
				if (SqlHelper.Execute(transaction, "update HB_VoucherTemplate set VoucherCode = @p2, VoucherName = @p3, VoucherTimeStamp = @p4 where FirmCode = @p0 and VoucherID = @p1 " +
					"and VoucherTimeStamp = @p5", firmCode, row["VoucherID"], row["VoucherCode"], row["VoucherName"], stamp, row["VoucherTimeStamp"]) != 1)
				{
					return false;
				}
				// Lines are replaced wholesale: all are deleted and the table's lines are inserted
				// again, so they get new ItemIDs.
				SqlHelper.Execute(transaction, "delete from HB_VoucherItemTemplate where VoucherID = @p0", row["VoucherID"]);
				InsertItems(transaction, firmCode, data);
				return true;
			});
			if (!done)
			{
				throw new CommonException(ERROR_MODIFIED);
			}
			// The new stamp is kept on the row only after the transaction reports success.
			row["VoucherTimeStamp"] = stamp;
			return true;
		}

		private void InsertItems(MySqlTransaction transaction, string firmCode, VoucherTemplateData data)
		{
			// Every line is stored under the first header row's VoucherID, whatever VoucherID the
			// line rows hold.
			object voucherID = data.Tables["VoucherTemplate"].Rows[0]["VoucherID"];
			foreach (DataRow item in data.Tables["VoucherItemTemplate"].Rows)
			{
				// The stored item name comes from the firm's HB_ConsolidateItem row with the same
				// code, not from the line. With no such row, the subquery gives null.
				SqlHelper.Execute(transaction, "insert into HB_VoucherItemTemplate (VoucherID, Summary, ConsolidateItemCode, ConsolidateItemName, DebtorMoney, LenderMoney) " +
					"values (@p0, @p1, @p2, (select ConsolidateItemName from HB_ConsolidateItem where FirmCode = @p5 and ConsolidateItemCode = @p2), @p3, @p4)",
					voucherID, item["Summary"], item["ConsolidateItemCode"], Money(item["DebtorMoney"]), Money(item["LenderMoney"]), firmCode);
			}
		}

		/// <summary>
		/// Null and DBNull become 0; other values go through Convert.ToDecimal.
		/// </summary>
		internal static decimal Money(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToDecimal(value);
		}

		/// <summary>把按模板做的手工抵销分录（表 EliminationVoucher、EliminationVoucherItem）加入样表 sampleID 的合并实例 instanceID</summary>
		public bool BatchImportVoucherTemplateAsManualData(int sampleID, int instanceID, string firmCode, EliminationVoucherData data)
		{
			// Passes sampleID and the vouchers to EliminationVoucherSystem.InsertManualVouchers
			// and returns its result.
			return new EliminationVoucherSystem(strConn).InsertManualVouchers(sampleID, data);
		}
	}
}
