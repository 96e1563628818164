/*
 * Exposes one session-enabled web method that passes consolidated-report XML, with the account
 * connection string and firm code from the session, to ReportFirstConsolidateDataSystem. It
 * reports the outcome as a string instead of a bool.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.Services;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.service
{
	/// <summary>
	/// 合并报表模块的Web服务类
	/// </summary>
	public class ConsolidateReportService : WebServiceBase
	{
		private System.ComponentModel.IContainer components = null;

		public ConsolidateReportService()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 修改合并报表类型的值
		/// </summary>
		/// <param name="xmlDataSet">格式样本XML数据</param>
		/// <param name="categoryId">表类ID</param>
		/// <param name="sampleID">样表ID</param>
		/// <param name="period">报表日期</param>
		/// <returns>修改成功--true，修改失败--false，
		///			 捕获异常--exception, 没有连接字符串--empty string</returns>
		#region Code - file path [HBBBSolution\U8GDPWeb\service\ConsolidateReportService.asmx.cs]
		[WebMethod(EnableSession=true)]
		public string UpDateConsolidateReportData(string xmlDataSet, string categoryId, string sampleID, string period)
		{
			string strCnn = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);
			string strFirmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

			// 没有账套连接字符串，直接退出
			if (strCnn == null)
			{
				// With no connection string in the session, an empty string comes back before any
				// data access.
				return "";
			}
			bool succeeded = false;
			try
			{
				succeeded = new ReportFirstConsolidateDataSystem(strCnn)
					.UpdateConsolidateReportData(xmlDataSet, categoryId, sampleID,period, strFirmCode);
			}
			catch(Exception)
			{
				// Any exception from the update becomes the plain string "exception", and its
				// details are dropped.
				return "exception";
			}

			// The bool result is returned as the text "true" or "false".
			if (succeeded == true)
			{
				return "true";
			}
			else
			{
				return "false";
			}
		}
		#endregion
	}
}
