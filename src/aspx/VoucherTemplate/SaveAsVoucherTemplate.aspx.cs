namespace SELSARO.HBBB.Web.aspx.VoucherTemplate
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;

	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.SystemFramework.UserException;

	/// <summary>
	/// Summary description for SaveAsVoucherTemplate.
	/// </summary>
	public class SaveAsVoucherTemplate : PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblModiTitle;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.ListBox lstAllTemplate;

		/// <summary>
		/// 父级的字符串类型的资源管理器,方便查询资源
		/// </summary>
		private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		private string strCnn="";

		private Common.Data.VoucherTemplateData voucherTemplateData;

		/// <summary>
		/// Runs on every request, postbacks included, and adds the items on the first load only. Any items
		/// the list box restored from view state come before this code runs.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			VoucherTemplateSystem system = new VoucherTemplateSystem( strCnn );
			string firmCode = this.GetSessionStringValue( SESSION_FIRMCODE );
			voucherTemplateData = system.GetAllVoucherTemplateList( firmCode );

			int templateCount = voucherTemplateData.Tables[0].Rows.Count ;
			string strTemplateName = "";
			string templateCode = "";
			for( int i = 0 ; i < templateCount ; i ++ )
			{
				strTemplateName = Common.Util.HBBBString.ToString( voucherTemplateData.Tables[0].Rows[i]["VoucherName"] );
				templateCode = Common.Util.HBBBString.ToString( voucherTemplateData.Tables[0].Rows[i]["VoucherCode"] );
				// Each entry shows "code name" separated by a single space, for example "001
				// Sales".
				if( !this.IsPostBack )
					this.lstAllTemplate.Items.Add( templateCode + " " + strTemplateName);
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "VoucherTemplate";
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
	}
}
