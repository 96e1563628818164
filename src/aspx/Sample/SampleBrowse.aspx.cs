/*
 * Checks that a sample ID was passed and stores it for the browse view. On the first request
 * Page_Load reads SampleAttribID. An empty value throws a CommonException with the localized
 * missing-parameter cause; otherwise the value is saved with SetAssistantData under SampleAttrib
 * and SampleID. Postbacks skip all of this.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Const;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.modules;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.Web.common;
namespace SELSARO.HBBB.Web.aspx.Sample
{
	public class SampleBrowse : SELSARO.HBBB.Web.common.PageBase
	{
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
                string sampleID = HBBBString.ToString( Request.Params["SampleAttribID"]);

                // An empty ID stops the request before anything is stored.
                if(sampleID== "" || sampleID.Equals(null))
                    {
                        SELSARO.HBBB.SystemFramework.UserException.CommonException exceptionInfo=new SELSARO.HBBB.SystemFramework.UserException.CommonException();
                        exceptionInfo.ErrorCause= rm.GetString("Error.ParaIsNull");
                        throw exceptionInfo;
                    }
                SetAssistantData("SampleAttrib", "SampleID", sampleID);
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
            FunctionCode = "SampleAttribList";
			// FunctionCode is set before InitializeComponent and base.OnInit, sharing the
			// SampleAttribList code with the list page.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
