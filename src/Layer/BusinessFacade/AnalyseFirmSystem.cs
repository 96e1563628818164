using System;
using System.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 分析账套：账套与数据库的关联（HB_FirmDB，Status 为 O 时在用）。
	/// </summary>
	public class AnalyseFirmSystem
	{
		private string strConn;

		public AnalyseFirmSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>表 FirmDB：账套的数据库关联，在用的在前</summary>
		public DataSet GetFirmResDetails(string firmCode)
		{
			DataSet data = new DataSet();
			SqlHelper.Fill(strConn, data.Tables.Add("FirmDB"),
				"select d.FirmCode, f.FirmName, d.DbRegisterCode, d.Status from HB_FirmDB d join HB_Firm f on f.FirmCode = d.FirmCode where d.FirmCode = @p0 order by d.Status desc",
				firmCode);
			return data;
		}
	}
}
