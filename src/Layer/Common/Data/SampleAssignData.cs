using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样本的下发（分配给报告单位）：表 SampleOperate。这里只有单位选择所用的列（reportFirmCode、reportFirmName），
	/// 样本下发的部分再增加其他列。
	/// </summary>
	public class SampleAssignData : DataSet
	{
		public SampleAssignData()
		{
			DataTable table = Tables.Add("SampleOperate");
			table.Columns.Add("reportFirmCode", typeof(string));
			table.Columns.Add("reportFirmName", typeof(string));
		}
	}
}
