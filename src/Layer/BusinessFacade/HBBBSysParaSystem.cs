/*
 * Reads the LineNumPerPage row of HB_SysPara on every property access, without caching, and
 * converts its value to int.
 */
using System;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 系统参数（表 HB_SysPara）。
	/// </summary>
	public class HBBBSysParaSystem
	{
		private string strConn;

		public HBBBSysParaSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>列表每页的行数</summary>
		public int LineNumPerPage
		{
			get
			{
				return Convert.ToInt32(SqlHelper.Scalar(strConn, "select ParaValue from HB_SysPara where ParaName = 'LineNumPerPage'"));
			}
		}
	}
}
