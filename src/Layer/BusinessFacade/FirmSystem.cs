/*
 * Reads firms from HB_Firm into the Company table of FirmData, renaming FirmCode and FirmName to
 * cComCode and cComAbbName. The three queries differ only in whether sealed firms are left out and
 * whether the result is limited to one code.
 */
using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位。
	/// </summary>
	public class FirmSystem
	{
		private string strConn;

		public FirmSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>未封存的单位</summary>
		public FirmData GetAllFirms()
		{
			FirmData data = new FirmData();
			SqlHelper.Fill(strConn, data.Tables["Company"], "select FirmCode as cComCode, FirmName as cComAbbName from HB_Firm where IsSealed = '0' order by FirmCode");
			return data;
		}

		/// <summary>全部单位，封存的也在内</summary>
		public FirmData GetAllFirmsIncludeSealed()
		{
			FirmData data = new FirmData();
			SqlHelper.Fill(strConn, data.Tables["Company"], "select FirmCode as cComCode, FirmName as cComAbbName from HB_Firm order by FirmCode");
			return data;
		}

		/// <summary>一个单位（封存的也在内）</summary>
		public FirmData GetFirmByCode(string firmCode)
		{
			FirmData data = new FirmData();
			// An unknown code leaves the Company table empty rather than throwing.
			SqlHelper.Fill(strConn, data.Tables["Company"], "select FirmCode as cComCode, FirmName as cComAbbName from HB_Firm where FirmCode = @p0", firmCode);
			return data;
		}
	}
}
