/*
 * Defines a SampleTemplate table holding one template per row, with its file content in a byte[]
 * column and CreateTime and TemplateStamp as strings.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表模板（表 HB_SampleTemplate）：表 SampleTemplate。Type 为 S 系统模板、T 用户模板。
	/// </summary>
	public class SampleTemplateData : DataSet
	{
		public SampleTemplateData()
		{
			DataSetName = "SampleTemplateData";
			DataTable table = Tables.Add("SampleTemplate");
			table.Columns.Add("SampleTemplateID", typeof(int));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("TName", typeof(string));
			table.Columns.Add("CellContent", typeof(byte[]));
			table.Columns.Add("Type", typeof(string));
			table.Columns.Add("CreateTime", typeof(string));
			table.Columns.Add("TemplateStamp", typeof(string));
		}
	}
}
