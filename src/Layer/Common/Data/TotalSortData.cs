/*
 * Defines HB_TotalSort and HB_TotalSortSon, where each son row names its sort through TotalID. No
 * DataRelation exists, so changing a sort's ID does not update its son rows.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 汇总分类（表 HB_TotalSort：ID、TotalName、SampleID、OperFirmCode，读取时 SampleName、SampleType、SampleGuid 取自样表）
	/// 及其单位（HB_TotalSortSon：TotalID、FirmCode、FirmName）。
	/// </summary>
	public class TotalSortData : DataSet
	{
		public TotalSortData()
		{
			DataSetName = "TotalSortData";
			DataTable table = Tables.Add("HB_TotalSort");
			DataColumn id = table.Columns.Add("ID", typeof(int));
			// New rows get IDs -1, -2, -3 and so on, counting down from the seed by the step. This
			// keeps them apart from any non-negative ID loaded into the table.
			id.AutoIncrement = true;
			id.AutoIncrementSeed = -1;
			id.AutoIncrementStep = -1;
			table.Columns.Add("TotalName", typeof(string));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("OperFirmCode", typeof(string));
			table.Columns.Add("SampleName", typeof(string));
			table.Columns.Add("SampleType", typeof(string));
			table.Columns.Add("SampleGuid", typeof(string));
			DataTable son = Tables.Add("HB_TotalSortSon");
			son.Columns.Add("TotalID", typeof(int));
			son.Columns.Add("FirmCode", typeof(string));
			son.Columns.Add("FirmName", typeof(string));
		}
	}
}
