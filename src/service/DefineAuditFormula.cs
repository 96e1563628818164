/*
 * Exposes one session-enabled web method that creates or updates audit formula definitions from
 * dataset XML through AuditFormulaDefineSystem. A state flag chooses between the two operations.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.Services;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;

namespace U8HBBB_860.HBBB.service
{
	/// <summary>
	/// 定义审核关系公式的Web服务类
	/// </summary>
	public class DefineAuditFormula : WebServiceBase
	{
		private System.ComponentModel.IContainer components = null;

		public DefineAuditFormula()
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
		/// 修改审核公式定义的值
		/// </summary>
		/// <param name="auditDataXml">数据集XML</param>
		/// <param name="state">c--创建，其他--修改</param>
		/// <returns>处理结果，
		///			 捕获异常--exception, 没有连接字符串--null</returns>
		#region Code - file path [HBBBSolution\U8GDPWeb\service\DefineAuditFormula.asmx.cs]
		[WebMethod(EnableSession=true)]
		public string UpdateDefineAuditData(string auditDataXml, string state)
		{
			string strCnn = GetSessionStringValue(WebServiceBase.SESSION_ACCCONNSTR);

			// 没有账套连接字符串，直接退出
			if (strCnn == null)
			{
				// Unlike the consolidated-report service, a missing connection string yields null
				// here, not an empty string.
				return null;
			}
			string succeed = "";
			try
			{
				// "c" in any case, such as "C", creates; any other value updates. A null state
				// throws inside the try block and so returns "exception".
				if(state.ToLower().Equals("c"))
				{
					// 创建数据
					succeed = new AuditFormulaDefineSystem(strCnn)
						.CreateAuditFormulaData(auditDataXml);
				}
				else
				{
					// 修改数据
					succeed = new AuditFormulaDefineSystem(strCnn)
						.UpdateAuditFormulaData(auditDataXml);
				}
			}
			catch(Exception)
			{
				return "exception";
			}

			// The facade's result string is returned unchanged, or an empty string if it returned
			// that.
			return succeed;
		}
		#endregion
	}
}
