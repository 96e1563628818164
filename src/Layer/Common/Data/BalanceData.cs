/*
 * Builds an empty DataSet named BalanceData with one Balance table of nine typed columns
 * describing a pair of firms, the amount each side reported, the gap between them and the amounts
 * after dealing with it. The class only defines the schema, so callers fill the rows, including
 * Difference.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 对账结果：表 Balance，一对单位一行。借方单位（DebtorFirm）在抵销关系借方科目下报的对贷方单位的金额 DebtorMoney，
	/// 贷方单位（LenderFirm）在贷方科目下报的对借方单位的金额 LenderMoney，差额 Difference = DebtorMoney - LenderMoney；
	/// 按差额处理规则后两方的抵销金额 DealDebtorMoney、DealLenderMoney。
	/// </summary>
	public class BalanceData : DataSet
	{
		public BalanceData()
		{
			DataSetName = "BalanceData";
			DataTable table = Tables.Add("Balance");
			table.Columns.Add("DebtorFirmCode", typeof(string));
			table.Columns.Add("DebtorFirmName", typeof(string));
			table.Columns.Add("DebtorMoney", typeof(decimal));
			table.Columns.Add("LenderFirmCode", typeof(string));
			table.Columns.Add("LenderFirmName", typeof(string));
			table.Columns.Add("LenderMoney", typeof(decimal));
			table.Columns.Add("Difference", typeof(decimal));
			table.Columns.Add("DealDebtorMoney", typeof(decimal));
			table.Columns.Add("DealLenderMoney", typeof(decimal));
		}
	}
}
