using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样本的下放。这里只有单位选择（aspx/Ref/FirmSortRef.aspx 的 D 方式）所用的方法；它读取样本下发的表
	/// HB_SampleOperate（一次下发）和 HB_SampleOperateFirm（下发到的报告单位），这两张表由样本下发的部分建立。
	/// </summary>
	public class DevolveSystem
	{
		private string strConn;

		public DevolveSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样本已下发到、还可以下放的报告单位</summary>
		public SampleAssignData GetAvailableDevolveFirmBySampleID(string sampleID)
		{
			SampleAssignData data = new SampleAssignData();
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"],
				"select distinct f.FirmCode as reportFirmCode, f.FirmName as reportFirmName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 order by f.FirmCode", sampleID);
			return data;
		}
	}
}
