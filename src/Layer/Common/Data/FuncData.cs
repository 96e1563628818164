/*
 * Defines a FuncInfo table whose FatherId is a string, like FuncID, and whose funcOrder is an
 * integer. DataSetName is left at the DataSet default.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 功能菜单（表 HB_FuncInfo）。
	/// </summary>
	public class FuncData : DataSet
	{
		public FuncData()
		{
			DataTable table = Tables.Add("FuncInfo");
			table.Columns.Add("FuncID", typeof(string));
			table.Columns.Add("FuncName", typeof(string));
			table.Columns.Add("FuncUrl", typeof(string));
			table.Columns.Add("FatherId", typeof(string));
			table.Columns.Add("FuncTarget", typeof(string));
			table.Columns.Add("funcOrder", typeof(int));
		}
	}
}
