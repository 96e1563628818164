/*
 * Reads and writes a consolidation instance's elimination vouchers and their lines. Reads go
 * through Select, which loads headers by sample, instance and sort and then each voucher's lines
 * into the same DataSet. The summary and schedule queries count only vouchers with Status 'T'.
 * Manual inserts and updates first require that debits equal credits per voucher, then write
 * inside a transaction. They also look up line item names from the firm that owns the sample, and
 * they copy new IDs, codes and stamps back into the caller's rows.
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
	/// 合并实例的抵销分录（HB_EliminationVoucher、HB_EliminationVoucherItem）：自动生成的（A，EliminationArithmatic）和手工的（M）。
	/// 手工分录借方合计须等于贷方合计，分录行的科目名称取样表所属单位的合并科目；编码为空或 "0" 时取实例中同类分录的下一个号。汇总和明细只计有效（Status T）的分录。
	/// 每次修改都换新的时间戳，带旧时间戳的修改不做。
	/// </summary>
	public class EliminationVoucherSystem
	{
		/// <summary>
		/// Codes passed to CommonException for an unbalanced voucher and for a stale stamp.
		/// </summary>
		private const long ERROR_UNBALANCED = 3522;
		private const long ERROR_MODIFIED = 3523;

		private const string SELECT_SQL = "select EliminationVoucherID, ConsolidateInstanceID, VoucherCode, VoucherSort, EliminationRelateID, Status, DateFill, Filler, FirmCode, FirmName, " +
			"VoucherTimeStamp from HB_EliminationVoucher where SampleID = @p0 and ConsolidateInstanceID = @p1 and VoucherSort = @p2 ";

		private string strConn;

		public EliminationVoucherSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private EliminationVoucherData Select(string where, params object[] values)
		{
			EliminationVoucherData data = new EliminationVoucherData();
			SqlHelper.Fill(strConn, data.Tables["EliminationVoucher"], SELECT_SQL + where, values);
			foreach (DataRow row in data.Tables["EliminationVoucher"].Rows)
			{
				// One query per voucher appends its lines to the shared item table, in voucher
				// order.
				SqlHelper.Fill(strConn, data.Tables["EliminationVoucherItem"], "select VoucherItemID, EliminationVoucherID, VoucherSummary, ConsolidateItemCode, ConsolidateItemName, " +
					"LenderMoney, DebtorMoney from HB_EliminationVoucherItem where EliminationVoucherID = @p0 order by VoucherItemID", row["EliminationVoucherID"]);
			}
			return data;
		}

		/// <summary>实例中某类（A/M）某编码的分录及其分录行（firmCode 为实例所属的单位，不作筛选）</summary>
		public EliminationVoucherData GetSingleEliminationVoucherBySortCodeAndInstance(int sampleID, int instanceID, string firmCode, string voucherSort, string voucherCode)
		{
			return Select("and VoucherCode = @p3", sampleID, instanceID, voucherSort, voucherCode);
		}

		/// <summary>实例中某类（A/M）的最后一张分录及其分录行</summary>
		public EliminationVoucherData GetBottomEliminationVoucherByInstanceAndSort(int sampleID, int instanceID, string firmCode, string voucherSort)
		{
			// Ordering by ID descending with limit 1 returns the voucher with the highest ID.
			return Select("order by EliminationVoucherID desc limit 1", sampleID, instanceID, voucherSort);
		}

		/// <summary>实例中某类（A/M）的全部分录及其分录行</summary>
		public EliminationVoucherData GetEliminationVoucherByInstanceAndSort(int sampleID, int instanceID, string voucherSort)
		{
			return Select("order by EliminationVoucherID", sampleID, instanceID, voucherSort);
		}

		/// <summary>借方合计等于贷方合计；否则抛出 CommonException(3522)</summary>
		private static void CheckBalance(DataRow[] items)
		{
			decimal debtor = 0, lender = 0;
			foreach (DataRow item in items)
			{
				debtor += VoucherTemplateSystem.Money(item["DebtorMoney"]);
				lender += VoucherTemplateSystem.Money(item["LenderMoney"]);
			}
			if (debtor != lender)
			{
				throw new CommonException(ERROR_UNBALANCED);
			}
		}

		private static DataRow[] Items(EliminationVoucherData data, object voucherID)
		{
			// Convert.ToInt32 makes the filter a plain numeric comparison.
			return data.Tables["EliminationVoucherItem"].Select("EliminationVoucherID = " + Convert.ToInt32(voucherID));
		}

		private static void InsertItems(MySqlTransaction transaction, int sampleID, DataRow[] items, object voucherID)
		{
			foreach (DataRow item in items)
			{
				// The outer select always returns one row, so an item code with no match under the
				// sample's owner firm yields null instead of no result.
				item["ConsolidateItemName"] = SqlHelper.Scalar(transaction, "select (select ConsolidateItemName from HB_ConsolidateItem where ConsolidateItemCode = @p0 and FirmCode = " +
					"(select FirmCode from HB_SampleAttrib where SampleAttribID = @p1))", item["ConsolidateItemCode"], sampleID);
				// Amounts go through Money again, so the stored values are the ones CheckBalance
				// summed.
				SqlHelper.Execute(transaction, "insert into HB_EliminationVoucherItem (EliminationVoucherID, VoucherSummary, ConsolidateItemCode, ConsolidateItemName, DebtorMoney, LenderMoney) " +
					"values (@p0, @p1, @p2, @p3, @p4, @p5)", voucherID, item["VoucherSummary"], item["ConsolidateItemCode"], item["ConsolidateItemName"],
					VoucherTemplateSystem.Money(item["DebtorMoney"]), VoucherTemplateSystem.Money(item["LenderMoney"]));
			}
		}

		/// <summary>
		/// 加入分录（表 EliminationVoucher 各行，其分录行以 EliminationVoucherID 对应）；填回新的号、编码、日期和时间戳。
		/// 借贷不平时抛出 CommonException(3522)，一张也不加
		/// </summary>
		internal bool InsertManualVouchers(int sampleID, EliminationVoucherData data)
		{
			DataTable vouchers = data.Tables["EliminationVoucher"];
			// Every voucher is checked before the transaction opens, so one unbalanced voucher
			// means none are inserted.
			DataRow[][] items = new DataRow[vouchers.Rows.Count][];
			for (int i = 0; i < vouchers.Rows.Count; i++)
			{
				items[i] = Items(data, vouchers.Rows[i]["EliminationVoucherID"]);
				CheckBalance(items[i]);
			}
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				for (int i = 0; i < vouchers.Rows.Count; i++)
				{
					DataRow row = vouchers.Rows[i];
					string code = HBBBString.ToString(row["VoucherCode"]);
					if (code == "" || code == "0")
					{
						// The next code is the highest numeric 'M' code in the instance plus 1;
						// for example, codes 1, 2 and 7 give 8, and no codes give 1. Each voucher
						// is inserted before the next one is numbered, so consecutive blank codes
						// get consecutive numbers.
						code = Convert.ToString(SqlHelper.Scalar(transaction, "select coalesce(max(cast(VoucherCode as unsigned)), 0) + 1 from HB_EliminationVoucher " +
							"where ConsolidateInstanceID = @p0 and VoucherSort = 'M'", row["ConsolidateInstanceID"]));
					}
					row["VoucherCode"] = code;
					row["VoucherSort"] = "M";
					// Keeps the first ten characters of HBBBDate.Now().
					row["DateFill"] = HBBBDate.Now().Substring(0, 10);
					row["VoucherTimeStamp"] = SampleEditSystem.NewStamp();
					if (HBBBString.ToString(row["Status"]) == "")
					{
						row["Status"] = "T";
					}
					// Manual vouchers are stored with sort 'M' and EliminationRelateID 0.
					SqlHelper.Execute(transaction, "insert into HB_EliminationVoucher (SampleID, ConsolidateInstanceID, VoucherCode, VoucherSort, EliminationRelateID, Status, DateFill, " +
						"Filler, FirmCode, FirmName, VoucherTimeStamp) values (@p0, @p1, @p2, 'M', 0, @p3, @p4, @p5, @p6, @p7, @p8)", sampleID, row["ConsolidateInstanceID"], code,
						row["Status"], row["DateFill"], row["Filler"], row["FirmCode"], row["FirmName"], row["VoucherTimeStamp"]);
					// Read right after the insert on the same transaction, so it returns this
					// voucher's ID.
					int id = Convert.ToInt32(SqlHelper.Scalar(transaction, "select last_insert_id()"));
					InsertItems(transaction, sampleID, items[i], id);
					// The caller's lines are relinked to the new ID so the DataSet stays
					// consistent after the save.
					foreach (DataRow item in items[i])
					{
						item["EliminationVoucherID"] = id;
					}
					row["EliminationVoucherID"] = id;
				}
			});
			return true;
		}

		/// <summary>加入一张手工分录（见 InsertManualVouchers）</summary>
		public bool InsertSingleManualEliminationVoucher(int sampleID, EliminationVoucherData data)
		{
			return InsertManualVouchers(sampleID, data);
		}

		/// <summary>
		/// 修改手工分录（号 EliminationVoucherID、时间戳 VoucherTimeStamp）的编码和状态并换掉分录行；填回新的时间戳。
		/// 借贷不平时抛出 CommonException(3522)，时间戳不符时抛出 CommonException(3523)
		/// </summary>
		public bool UpdateSingleManualEliminationVoucher(int sampleID, EliminationVoucherData data)
		{
			DataRow row = data.Tables["EliminationVoucher"].Rows[0];
			// Every line in the table is treated as belonging to this voucher, whatever its
			// EliminationVoucherID.
			DataRow[] items = data.Tables["EliminationVoucherItem"].Select();
			CheckBalance(items);
			string stamp = SampleEditSystem.NewStamp();
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// An empty code or status is sent as null, so coalesce keeps the stored value. The
				// stamp match limits the change to one current row.
				if (SqlHelper.Execute(transaction, "update HB_EliminationVoucher set VoucherCode = coalesce(@p2, VoucherCode), Status = coalesce(@p3, Status), VoucherTimeStamp = @p4 " +
					"where SampleID = @p0 and EliminationVoucherID = @p1 and VoucherSort = 'M' and VoucherTimeStamp = @p5", sampleID, row["EliminationVoucherID"],
					HBBBString.ToString(row["VoucherCode"]) == "" ? null : row["VoucherCode"], HBBBString.ToString(row["Status"]) == "" ? null : row["Status"], stamp, row["VoucherTimeStamp"]) != 1)
				{
					return false;
				}
				// The old lines are replaced wholesale by the caller's lines.
				SqlHelper.Execute(transaction, "delete from HB_EliminationVoucherItem where EliminationVoucherID = @p0", row["EliminationVoucherID"]);
				InsertItems(transaction, sampleID, items, row["EliminationVoucherID"]);
				return true;
			});
			// The delegate returns false only on a stamp mismatch, which becomes error 3523.
			if (!done)
			{
				throw new CommonException(ERROR_MODIFIED);
			}
			// The caller's row gets the new stamp only after a successful commit, so the next edit
			// passes the check.
			row["VoucherTimeStamp"] = stamp;
			foreach (DataRow item in items)
			{
				item["EliminationVoucherID"] = row["EliminationVoucherID"];
			}
			return true;
		}

		/// <summary>改变手工分录的状态（T 有效、F 作废），返回新的时间戳；时间戳不符时抛出 CommonException(3523)</summary>
		public string UpdateSingleManualEliminationVoucherStatus(int sampleID, int eliminationVoucherID, string status, string voucherTimeStamp)
		{
			string stamp = SampleEditSystem.NewStamp();
			if (SqlHelper.Execute(strConn, "update HB_EliminationVoucher set Status = @p2, VoucherTimeStamp = @p3 where SampleID = @p0 and EliminationVoucherID = @p1 " +
				"and VoucherSort = 'M' and VoucherTimeStamp = @p4", sampleID, eliminationVoucherID, status, stamp, voucherTimeStamp) != 1)
			{
				throw new CommonException(ERROR_MODIFIED);
			}
			return stamp;
		}

		/// <summary>
		/// 实例的有效分录按科目汇总（表 EliminationVoucherSum，按位置：科目编码、名称、贷方、借方、方向：借、贷或平）
		/// </summary>
		public EliminationVoucherData GetVoucherSumDataForBrowseByInstance(int sampleID, int instanceID, string firmCode)
		{
			EliminationVoucherData data = new EliminationVoucherData();
			// Direction compares the two sums; for example, debit 500 and credit 300 give 借, and
			// equal sums give 平.
			SqlHelper.Fill(strConn, data.Tables.Add("EliminationVoucherSum"), "select i.ConsolidateItemCode, max(i.ConsolidateItemName) as ConsolidateItemName, " +
				"sum(i.LenderMoney) as LenderMoney, sum(i.DebtorMoney) as DebtorMoney, case when sum(i.DebtorMoney) > sum(i.LenderMoney) then '借' " +
				"when sum(i.DebtorMoney) < sum(i.LenderMoney) then '贷' else '平' end as Direction from HB_EliminationVoucherItem i " +
				"join HB_EliminationVoucher v on v.EliminationVoucherID = i.EliminationVoucherID where v.SampleID = @p0 and v.ConsolidateInstanceID = @p1 and v.Status = 'T' " +
				"group by i.ConsolidateItemCode order by i.ConsolidateItemCode", sampleID, instanceID);
			return data;
		}

		/// <summary>
		/// 实例的有效分录行按科目排列（表 EliminationVoucherSchedule，按位置：样表号、科目编码、科目名称、方向、分录号、摘要、
		/// 金额（借方减贷方）、分录的单位）
		/// </summary>
		public EliminationVoucherData GetVoucherScheduleByInstance(int sampleID, int instanceID, string firmCode)
		{
			EliminationVoucherData data = new EliminationVoucherData();
			// Per-line direction treats equal amounts as 借. Money is debit minus credit, so a line
			// with 0 and 200 shows -200 under 贷.
			SqlHelper.Fill(strConn, data.Tables.Add("EliminationVoucherSchedule"), "select v.SampleID, i.ConsolidateItemCode, coalesce(i.ConsolidateItemName, '') as ConsolidateItemName, " +
				"case when i.DebtorMoney >= i.LenderMoney then '借' else '贷' end as Direction, v.EliminationVoucherID, coalesce(i.VoucherSummary, '') as VoucherSummary, " +
				"i.DebtorMoney - i.LenderMoney as Money, v.FirmCode from HB_EliminationVoucherItem i join HB_EliminationVoucher v on v.EliminationVoucherID = i.EliminationVoucherID " +
				"where v.SampleID = @p0 and v.ConsolidateInstanceID = @p1 and v.Status = 'T' order by i.ConsolidateItemCode, v.EliminationVoucherID, i.VoucherItemID", sampleID, instanceID);
			return data;
		}
	}
}
