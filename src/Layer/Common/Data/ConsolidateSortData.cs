using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 合并分类（表 HB_ConsolidateSort）：表 ConsolidateSort，一个单位一个样表的一种合并方案。SampleName、SampleType
	/// 取自样表；HasReportFirstData 为是否已录入期初合并数据；SortStamp 每次修改都会更新。
	/// </summary>
	public class ConsolidateSortData : DataSet
	{
		/// <summary>
		/// Defines one ConsolidateSort table. The constants cover the table name and some of the
		/// column names, while FirmCode, SampleName, SampleType and Memo are added as literals.
		/// </summary>
		public const string CONSOLIDATESORT = "ConsolidateSort";
		public const string C_ID = "ID";
		public const string C_SampleID = "SampleID";
		public const string C_SortName = "SortName";
		public const string C_HasReportFirstData = "HasReportFirstData";
		public const string C_Creater = "Creater";
		public const string C_CreateTime = "CreateTime";
		public const string C_SortStamp = "SortStamp";

		public ConsolidateSortData()
		{
			DataSetName = "ConsolidateSortData";
			DataTable table = Tables.Add(CONSOLIDATESORT);
			table.Columns.Add(C_ID, typeof(int));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add(C_SampleID, typeof(int));
			table.Columns.Add("SampleName", typeof(string));
			table.Columns.Add("SampleType", typeof(string));
			table.Columns.Add(C_SortName, typeof(string));
			table.Columns.Add(C_Creater, typeof(string));
			// CreateTime is stored as a string, so its format is whatever the code that fills it
			// writes.
			table.Columns.Add(C_CreateTime, typeof(string));
			table.Columns.Add("Memo", typeof(string));
			// Unlike the Y/N string flags elsewhere, this flag is a bool column. A row added
			// without a value holds DBNull, so code reading it needs a null check before casting.
			table.Columns.Add(C_HasReportFirstData, typeof(bool));
			table.Columns.Add(C_SortStamp, typeof(string));
		}
	}
}
