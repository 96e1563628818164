/*
 * Defines a FetchTemplete table keyed by SampleID that stores one template text and its stamp per
 * row; the class only creates the schema.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表的取数模板（表 HB_FetchTemplete）：表 FetchTemplete，TempleteData 为取数公式（客户端送来的原样）。
	/// </summary>
	public class FetchTempleteData : DataSet
	{
		public FetchTempleteData()
		{
			DataSetName = "FetchTempleteData";
			DataTable table = Tables.Add("FetchTemplete");
			table.Columns.Add("SampleID", typeof(int));
			table.Columns.Add("TempleteData", typeof(string));
			table.Columns.Add("TempleteStamp", typeof(string));
		}
	}
}
