/*
 * Shows one sample's attributes by handing the SampleAttribID query value to a
 * SampleAttribEditModule in its default mode, on every request including postbacks.
 */
using System;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util.FormulaDesigner;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.SystemFramework.UserException;
namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// DetailSampleAttrib 的摘要说明。
	/// </summary>
	public class DetailSampleAttrib : SELSARO.HBBB.Web.common.PageBase
	{
        const int IDExceptionNo = 1; 

        protected SELSARO.HBBB.Web.modules.control.SampleAttribEditModule ModuleSampleAttrib;

        private int sampleAttribID;

        protected System.Web.UI.WebControls.Label lblMessage;

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
			{
                // Any parse failure, whether the parameter is missing, not a number or outside the
                // Int32 range, is caught and rethrown as a CommonException looked up by error
                // number 1.
                sampleAttribID = System.Int32.Parse(Request["SampleAttribID"]);
			}
			catch
			{
                CommonException ex = new CommonException();
				ex.FindErrorByNumber( IDExceptionNo );
				throw (ex);
			}

            // The module is configured only after parsing succeeds, so it always receives a
            // numeric ID.
            ModuleSampleAttrib.ParentPage = this;
            ModuleSampleAttrib.SampleAttribMode = SELSARO.HBBB.Web.modules.control.SampleAttribEditModule.Mode.Default;
            ModuleSampleAttrib.SampleAttirbID = sampleAttribID;
           
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			this.FunctionCode = "SampleAttribList";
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
