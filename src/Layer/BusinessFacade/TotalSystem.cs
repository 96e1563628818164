using System;
using System.Data;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 汇总。这里只有 ReportService.GetTotalString 所用的方法：汇总方案由汇总部分定义，它还没有时没有汇总数据，
	/// 结果为空的 DataSet。
	/// </summary>
	public class TotalSystem
	{
		private string strConn;

		public TotalSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>汇总方案一期的汇总数据的 XML</summary>
		public string GetTotalDataByTotalID(string totalSortID, string period)
		{
			return new DataSet("NewDataSet").GetXml();
		}
	}
}
