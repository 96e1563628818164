/*
 * Checks that a template ID was passed and stores it for the template editor. On the first request
 * Page_Load reads TemplateID. An empty value throws a CommonException with the localized
 * missing-parameter cause; otherwise the value is stored with SetAssistantData under
 * SampleTemplate. The session connection string is also read into strCnn at that point, and
 * postbacks skip all of this.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Util;
using System.Resources;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.SystemFramework.UserException;
namespace SELSARO.HBBB.Web.aspx.SampleTemplate
{
	public class EditSampleTemplate : SELSARO.HBBB.Web.common.PageBase
	{
         private ResourceManager rm= HBBBResources.HBBBRes().HBBBResMgr;

        string strCnn="";
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
                string templateID = HBBBString.ToString(Request.Params["TemplateID"]);
                if (templateID == "" || templateID.Equals(null))
                {
                    CommonException exceptionInfo = new CommonException();
                    exceptionInfo.ErrorCause= rm.GetString("Error.ParaIsNull");
                    throw exceptionInfo;
                }
             
                SetAssistantData("SampleTemplate","TemplateID",templateID);
            }
        }
		#region Web Form Designer generated code
	
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "SampleTemplate";
			// FunctionCode SampleTemplate is set before base.OnInit, the same code
			// AddSampleTemplate uses.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.ID="PageBase";

		}
		#endregion
	}
}
