/*
 * Hosts the template attribute editor module in Add mode so a user can create a new template.
 * Page_Load puts the module in Add mode and gives it a reference to this page. BtnSave_Click sets
 * Add mode again and runs page validation. It then lets the module save and shows a success or
 * failure text from the resource manager.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// AddSampleAttrib 的摘要说明。
	/// </summary>
	public class AddSampleAttrib : SELSARO.HBBB.Web.common.PageBase
	{
		

        protected System.Web.UI.WebControls.Button BtnSave;
        protected SELSARO.HBBB.Web.modules.control.SampleAttribEditModule ModuleSampleAttrib;
        protected System.Web.UI.WebControls.Label lblMessage;
        //资源管理对象
        private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Page_Load
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Set on every load, including postbacks, so the module always works in Add mode on
            // this page.
            this.ModuleSampleAttrib.SampleAttribMode = SELSARO.HBBB.Web.modules.control.SampleAttribEditModule.Mode.Add;
            // The module receives this page as its parent.
            this.ModuleSampleAttrib.ParentPage = this;
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.InitializeComponent();

            // Set after InitializeComponent and before base.OnInit.
            this.FunctionCode = "SampleAttribList";
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// BtnSave_Click
        /// </summary>
        private void BtnSave_Click(object sender, System.EventArgs e)
        {
            this.ModuleSampleAttrib.SampleAttribMode = SELSARO.HBBB.Web.modules.control.SampleAttribEditModule.Mode.Add;
            if (Page.IsValid)
            {
                // The module reports through a boolean whether the record was saved.
                if( this.ModuleSampleAttrib.SaveSampleAttrib() )
                {
                    this.lblMessage.Text = this.resMgr.GetString("Info.SampleAddSuccess");
                }
                else 
                {
                    this.lblMessage.Text = this.resMgr.GetString("Info.SampleAddFail");
                }
            }
            else 
            {
                // Failed validation shows the same failure text as a failed save, and nothing is
                // written.
                this.lblMessage.Text = this.resMgr.GetString("Info.SampleAddFail");
            }
        }
	}
}
