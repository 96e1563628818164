/*
 * Defines a ReportState table of nine columns in which SurfaceID, State and TypeValue are strings.
 * Codes such as State 7 are therefore held as the text "7" and compared as text.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 报表状态（表 HB_Report）：表 ReportState，每行一个单位一期的报表。State 0 未填报 … 7 已封账；
	/// TypeName 为期间的名称（如“2024年03月”），TypeValue 为报表的来源（3 正常填报）；未填报的单位没有 SurfaceID。
	/// </summary>
	public class ReportStateData : DataSet
	{
		public ReportStateData()
		{
			DataSetName = "ReportStateData";
			DataTable table = Tables.Add("ReportState");
			// For firms without a filled report this column holds DBNull, so code reading it must
			// check for DBNull first.
			table.Columns.Add("SurfaceID", typeof(string));
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("ReportFirmCode", typeof(string));
			table.Columns.Add("ReportFirmName", typeof(string));
			table.Columns.Add("Period", typeof(string));
			table.Columns.Add("TypeName", typeof(string));
			table.Columns.Add("TypeValue", typeof(string));
			table.Columns.Add("State", typeof(string));
			table.Columns.Add("STimeStamp", typeof(string));
		}
	}
}
