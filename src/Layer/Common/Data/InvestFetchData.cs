/*
 * Defines an InvestFetch table that links a sample's item to a consolidation item code and to a
 * cell given by AliasName and CellCoor. Type is a free string, and the class adds no rows or
 * constraints.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的投资取数定义（表 HB_InvestFetch）：表 InvestFetch。
	/// </summary>
	public class InvestFetchData : DataSet
	{
		public InvestFetchData()
		{
			DataSetName = "InvestFetchData";
			DataTable table = Tables.Add("InvestFetch");
			table.Columns.Add("ItemID", typeof(int));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("ConsolidateItemCode", typeof(string));
			table.Columns.Add("ConsolidateItemName", typeof(string));
			table.Columns.Add("AliasName", typeof(string));
			table.Columns.Add("CellCoor", typeof(string));
			table.Columns.Add("Type", typeof(string));
		}
	}
}
