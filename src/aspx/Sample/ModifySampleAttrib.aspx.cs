/*
 * Hosts the sample attribute editor module in modify mode and reports the outcome of a save.
 * Page_Load passes the SampleAttribID query value to the module. The save button sets modify mode
 * again, checks page validation, and shows a localized success or failure message depending on
 * what the module's SaveSampleAttrib returns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.OtherTools;
using SELSARO.HBBB.Web.common;
namespace SELSARO.HBBB.Web.aspx.Sample
{
	public class ModifySampleAttrib : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button BtnSave;
		protected SELSARO.HBBB.Web.modules.control.SampleAttribEditModule ModuleSampleAttrib;
		private int sampleAttribID = 0;
		private const int IDExceptionNo = 1;

		protected System.Web.UI.WebControls.Label lblMessage;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This runs on every request, postbacks included, so the module already has the ID
			// when the save click handler runs.
			sampleAttribID = HBBBString.GetInt(Request["SampleAttribID"]);
			ModuleSampleAttrib.ParentPage=this;
			ModuleSampleAttrib.SampleAttribMode = SELSARO.HBBB.Web.modules.control.SampleAttribEditModule.Mode.Modify;
			ModuleSampleAttrib.SampleAttirbID = sampleAttribID;
		}
        private System.Resources.ResourceManager resMgr= HBBBResources.HBBBRes().HBBBResMgr; 
		protected override void OnInit(EventArgs e)
		{
			this.InitializeComponent();
			this.FunctionCode = "SampleAttribList";
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#region Web Control Button OnClick Event
		private void BtnSave_Click(object sender, System.EventArgs e)
		{
            // Modify mode is set again here. An invalid page skips the save and shows the same
            // failure text as a save that returned false.
            ModuleSampleAttrib.SampleAttribMode = SELSARO.HBBB.Web.modules.control.SampleAttribEditModule.Mode.Modify;
            if (IsValid)
			{
                if( ModuleSampleAttrib.SaveSampleAttrib()==true)
                {
                    this.lblMessage.Text = resMgr.GetString("Info.SampleAddSuccess");
                }
                else
                {
                    this.lblMessage.Text = resMgr.GetString("Info.SampleAddFail");
                }
			}
			else
			{
				this.lblMessage.Text = resMgr.GetString("Info.SampleAddFail");
			}
		}
		#endregion
	}
}
