using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 查询中心。这里只有单位选择（aspx/Ref/FirmSortRef.aspx 的 INDEX 方式）所用的方法；它读取样本下发的表
	/// HB_SampleOperate 和 HB_SampleOperateFirm，这两张表由样本下发的部分建立。
	/// </summary>
	public class IndexSearchesSystem
	{
		private string strConn;

		public IndexSearchesSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>账套把样本下发到的报告单位（表 Company）</summary>
		public FirmData GetFirmExactDataBySampleID(int sampleID, string firmCode)
		{
			FirmData data = new FirmData();
			SqlHelper.Fill(strConn, data.Tables["Company"],
				"select distinct f.FirmCode as cComCode, f.FirmName as cComAbbName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and o.AssignFirmCode = @p1 order by f.FirmCode", sampleID, firmCode);
			return data;
		}
	}
}
