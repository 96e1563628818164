/*
 * Defines a PurchaseInfo table with four decimal amount columns per firm and purchase.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 采购记录（表 HB_Purchase）。State 为 True 时已应用；TimeStamp 每次修改都会更新。
	/// </summary>
	public class PurchaseData : DataSet
	{
		public PurchaseData()
		{
			DataTable table = Tables.Add("PurchaseInfo");
			table.Columns.Add("PurchaseID", typeof(int));
			table.Columns.Add("FirmCode", typeof(string));
			// PurchaseDate is a real DateTime column, unlike the string dates in the other data
			// sets, so DataTable sorting and filtering on it compare by time.
			table.Columns.Add("PurchaseDate", typeof(DateTime));
			table.Columns.Add("mCapitalization", typeof(decimal));
			table.Columns.Add("mCapital", typeof(decimal));
			table.Columns.Add("mSurplus", typeof(decimal));
			table.Columns.Add("mAllot", typeof(decimal));
			table.Columns.Add("State", typeof(bool));
			table.Columns.Add("TimeStamp", typeof(string));
		}
	}
}
