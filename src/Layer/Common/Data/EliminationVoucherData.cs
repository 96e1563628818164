/*
 * Defines a voucher header table and an item table, joined only by the EliminationVoucherID value
 * both carry. No DataRelation exists, so deleting a header does not remove its items.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 抵销分录（表 HB_EliminationVoucher、HB_EliminationVoucherItem）：表 EliminationVoucher（VoucherSort A 自动生成、M 手工；
	/// Status T 有效、F 作废）和 EliminationVoucherItem（每行一个科目的借方或贷方金额）。汇总表 EliminationVoucherSum 与明细表
	/// EliminationVoucherSchedule 由页面按列的位置读取。
	/// </summary>
	public class EliminationVoucherData : DataSet
	{
		public EliminationVoucherData()
		{
			DataSetName = "EliminationVoucherData";
			DataTable table = Tables.Add("EliminationVoucher");
			table.Columns.Add("EliminationVoucherID", typeof(int));
			table.Columns.Add("ConsolidateInstanceID", typeof(int));
			table.Columns.Add("VoucherCode", typeof(string));
			table.Columns.Add("VoucherSort", typeof(string));
			table.Columns.Add("EliminationRelateID", typeof(int));
			table.Columns.Add("Status", typeof(string));
			table.Columns.Add("DateFill", typeof(string));
			table.Columns.Add("Filler", typeof(string));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("FirmName", typeof(string));
			table.Columns.Add("VoucherTimeStamp", typeof(string));
			// The table variable is reused for the second table, so every column added after this
			// line lands on EliminationVoucherItem.
			table = Tables.Add("EliminationVoucherItem");
			table.Columns.Add("VoucherItemID", typeof(int));
			table.Columns.Add("EliminationVoucherID", typeof(int));
			table.Columns.Add("VoucherSummary", typeof(string));
			table.Columns.Add("ConsolidateItemCode", typeof(string));
			table.Columns.Add("ConsolidateItemName", typeof(string));
			// The amounts are listed lender first, then debtor, the reverse of the
			// DebtorMoney-first order in BalanceData. Code that reads these columns by index must
			// follow this order.
			table.Columns.Add("LenderMoney", typeof(decimal));
			table.Columns.Add("DebtorMoney", typeof(decimal));
		}
	}
}
