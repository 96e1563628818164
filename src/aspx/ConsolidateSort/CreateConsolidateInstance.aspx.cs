/*
 * Adds a consolidation instance; the entry form and the save itself live in the hosted
 * ConsolidateInstanceModule. Page_Load hands the module this page on every request and sets Add
 * mode on first load. btnSave_Click calls CreateInstance and reports success or failure in
 * MessageLabel.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Resources;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Web.modules.control;
	using SELSARO.HBBB.Common.Exceptions;
    using SELSARO.HBBB.Common.Resources;

	public class CreateConsolidateInstance : PageBase
	{
		#region 控件声明

		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.Button btnSave;
		protected SELSARO.HBBB.Web.modules.control.ConsolidateInstanceModule ConsolidateInstanceModule1;
		protected System.Web.UI.WebControls.Label lblCreateConsoInstance;

		#endregion

        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#region 页面加载处理

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Assigned before the postback check so the module has its parent page on every
			// request, including the save click.
			ConsolidateInstanceModule1.ParentPage = this;
			if (!IsPostBack)
			{
				ConsolidateInstanceModule1.ConsolidateInstanceMode = ConsolidateInstanceModule.Mode.Add;
			}
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Uses the list page's function code rather than one of its own.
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
			// The mode is set again before saving instead of relying on the value assigned on
			// first load.
			ConsolidateInstanceModule1.ConsolidateInstanceMode = ConsolidateInstanceModule.Mode.Add;
			// The return value only chooses which resource message is shown; the page does not
			// redirect either way.
			Boolean operatorResult = ConsolidateInstanceModule1.CreateInstance();
			if (operatorResult) 
				MessageLabel.Text = resMgr.GetString("Sort.SaveSuccess");
			else
				MessageLabel.Text = resMgr.GetString("Sort.SaveFaild");
		}
	}
}
