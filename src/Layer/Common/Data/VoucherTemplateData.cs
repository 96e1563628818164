/*
 * Defines a voucher template header table and its item lines, joined only by the VoucherID value
 * both carry. The constructor reuses the table variable, so every column added after the second
 * Tables.Add goes to VoucherItemTemplate.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 抵销分录模板（表 HB_VoucherTemplate、HB_VoucherItemTemplate）：表 VoucherTemplate（单位的模板：编码、名称、填制人、
	/// 日期、时间戳）和 VoucherItemTemplate（模板的分录行）。
	/// </summary>
	public class VoucherTemplateData : DataSet
	{
		public VoucherTemplateData()
		{
			DataSetName = "VoucherTemplateData";
			DataTable table = Tables.Add("VoucherTemplate");
			table.Columns.Add("VoucherID", typeof(int));
			table.Columns.Add("VoucherCode", typeof(string));
			table.Columns.Add("VoucherName", typeof(string));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("Type", typeof(string));
			table.Columns.Add("DateFill", typeof(string));
			table.Columns.Add("Filler", typeof(string));
			table.Columns.Add("VoucherTimeStamp", typeof(string));
			table = Tables.Add("VoucherItemTemplate");
			table.Columns.Add("ItemID", typeof(int));
			table.Columns.Add("VoucherID", typeof(int));
			table.Columns.Add("Summary", typeof(string));
			table.Columns.Add("ConsolidateItemCode", typeof(string));
			table.Columns.Add("ConsolidateItemName", typeof(string));
			// This item table has the same column types and order as EliminationVoucherItem, with
			// LenderMoney before DebtorMoney. A row's ItemArray from one table therefore fits the
			// other.
			table.Columns.Add("LenderMoney", typeof(decimal));
			table.Columns.Add("DebtorMoney", typeof(decimal));
		}
	}
}
