/*
 * Checks and stores the parameters for editing one sample in a separate window. On the first
 * request Page_Load reads SampleAttribID and SampleType, the names the list page's edit link
 * sends. An empty ID throws a CommonException with the localized missing-parameter cause;
 * otherwise both values are saved with SetAssistantData under SampleAttrib.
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

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Const;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Resources;


namespace SELSARO.HBBB.Web.aspx.Sample
{
	public class SampleCell : SELSARO.HBBB.Web.common.PageBase
	{
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                string sampleID = HBBBString.ToString(Request.Params["SampleAttribID"]);
                // Only the ID is checked. The type is stored whatever its value.
                string type = HBBBString.ToString(Request.Params["SampleType"]);
               
                if (sampleID == "" || sampleID.Equals(null))
                {
                    SELSARO.HBBB.SystemFramework.UserException.CommonException exceptionInfo = new SELSARO.HBBB.SystemFramework.UserException.CommonException();
                    exceptionInfo.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw exceptionInfo;
                }
                // SampleID and SampleAttribType are the keys these values are stored under for
                // later reads.
                SetAssistantData("SampleAttrib", "SampleID", sampleID);
                SetAssistantData("SampleAttrib", "SampleAttribType", type);
            }
		}

		#region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "SampleAttribList";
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
