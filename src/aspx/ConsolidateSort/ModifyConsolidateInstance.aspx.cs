/*
 * Edits an existing consolidation instance through the hosted ConsolidateInstanceModule, which
 * holds the form and performs the update. Page_Load gives the module this page on every request
 * and sets Modify mode on first load. btnSave_Click calls UpdateInstance and shows success or
 * failure in MessageLabel.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	using System;
	using System.Data;
	using System.Web;
    using System.Resources;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Web.modules.control;
	using SELSARO.HBBB.Common.Exceptions;
    using SELSARO.HBBB.Common.Resources;


	public class ModifyConsolidateInstance : PageBase
	{
		#region 控件声明

		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.Button btnSave;
		protected SELSARO.HBBB.Web.modules.control.ConsolidateInstanceModule ConsolidateInstanceModule1;
		protected System.Web.UI.WebControls.Label lblModifyConsoInstance;

		#endregion

        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#region 页面加载处理

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set before the postback check so the module has its parent page during the save
			// postback as well.
			ConsolidateInstanceModule1.ParentPage = this;
			if (!IsPostBack)
			{
				ConsolidateInstanceModule1.ConsolidateInstanceMode = ConsolidateInstanceModule.Mode.Modify;
			}
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Shares the function code of the sort list page.
			FunctionCode = "ConsolidateSortList";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Modify mode is set again before the update rather than relying on the first-load
			// assignment.
			ConsolidateInstanceModule1.ConsolidateInstanceMode = ConsolidateInstanceModule.Mode.Modify;
			Boolean operatorResult = ConsolidateInstanceModule1.UpdateInstance();
			if (operatorResult) 
				MessageLabel.Text = resMgr.GetString("Sort.SaveSuccess");
			else
				MessageLabel.Text = resMgr.GetString("Sort.SaveFaild");
		}
	}
}
