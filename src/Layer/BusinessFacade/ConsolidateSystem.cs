using System;
using System.Data;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并。这里只有 ReportService.GetConsolidateString 所用的方法：合并结果由合并部分（执行合并）生成，
	/// 它还没有时没有合并数据，结果为空的 DataSet。
	/// </summary>
	public class ConsolidateSystem
	{
		private string strConn;

		public ConsolidateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表一期的合并数据（表页 sheetIDString、别名 aliaString、版本 version）的 XML</summary>
		public string GetConsolidateString(string period, string sampleID, string sheetIDString, string aliaString, string version)
		{
			return new DataSet("NewDataSet").GetXml();
		}
	}
}
