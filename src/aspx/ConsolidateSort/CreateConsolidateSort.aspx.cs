/*
 * Adds a consolidation sort through the hosted ConsolidateSortModule, which holds the form and
 * performs the save. Page_Load gives the module this page on every request and sets Add mode on
 * first load. The HTML button's ServerClick handler calls CreateSort and shows the outcome in
 * MessageLabel.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	using System;
	using System.Data;
    using System.Resources;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Web.modules.control;
	using SELSARO.HBBB.Common.Exceptions;
    using SELSARO.HBBB.Common.Resources;

	public class CreateConsolidateSort : PageBase
	{
		#region 控件声明

		protected System.Web.UI.WebControls.Label MessageLabel;
		protected SELSARO.HBBB.Web.modules.control.ConsolidateSortModule ConsolidateSortModule1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;

		#endregion

        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#region 页面加载处理


		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set outside the postback check so the module has its parent page during the save
			// postback too.
			ConsolidateSortModule1.ParentPage = this;
			if (!IsPostBack)
			{
				ConsolidateSortModule1.ConsolidateSortMode = ConsolidateSortModule.Mode.Add;
			}
		}

		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Shares the list page's function code.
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
			this.btnSave.ServerClick +=new System.EventHandler(this.btnSave_ServerClick);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_ServerClick(object sender, System.EventArgs e)
		{
			// The mode is assigned again here rather than relying on the first-load assignment.
			ConsolidateSortModule1.ConsolidateSortMode = ConsolidateSortModule.Mode.Add;
			Boolean operatorResult = ConsolidateSortModule1.CreateSort();
			if (operatorResult) 
				MessageLabel.Text = resMgr.GetString("Sort.SaveSuccess");
			else
				MessageLabel.Text = resMgr.GetString("Sort.SaveFaild");

		}
	}
}
