/*
 * Shows the form for adding or editing one voucher template. Everything happens on the first load,
 * and no postback work is wired. With no TemplateID, only the add title is shown. With a
 * TemplateID, the template is loaded, exactly one header row is required, and its name, code and
 * date fill the text boxes. The template's items are serialized into the hidden
 * txtVoucherAndItemData field as XML. The ID, Stamp and creation time go into assistant data in
 * that case, and FirmCode and UserCode go in for both add and edit.
 */
namespace SELSARO.HBBB.Web.aspx.VoucherTemplate
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;

	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.SystemFramework.UserException;

	/// <summary>
	/// Summary description for EditVoucherTemplate.
	/// </summary>
	public class EditVoucherTemplate : PageBase
	{		
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.TextBox txtFirm;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.TextBox txtCreateDate;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Label lblModiTitle;
		protected System.Web.UI.WebControls.Label lblAddTitle;
		protected System.Web.UI.WebControls.TextBox txtFiller;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtVoucherAndItemData;

		/// <summary>
		/// Filled only on the edit path of the first load, and then passed to
		/// GetVoucherAndItemXmlData.
		/// </summary>
		private Common.Data.VoucherTemplateData voucherTemplateData;

		/// <summary>
		/// 父级的字符串类型的资源管理器,方便查询资源
		/// </summary>
		private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		private string strCnn="";

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
				strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				string firmCode = this.GetSessionStringValue( SESSION_FIRMCODE );
				// Request.Params looks in the query string, form, cookies and server variables, so
				// TemplateID and Stamp can come from any of these.
				string templateID = Common.Util.HBBBString.ToString( Request.Params["TemplateID"] );
				string modifyStamp = Common.Util.HBBBString.ToString( Request.Params["Stamp"] );
				string userCode = this.GetSessionStringValue( SESSION_USERCODE ) ;

				// A Stamp without a TemplateID is rejected with a CommonException whose cause is
				// the Error.ParaIsNull resource text. A TemplateID without a Stamp is still
				// allowed.
				if( templateID == "" && modifyStamp != "" )
				{
					SystemFramework.UserException.CommonException errorException = new SystemFramework.UserException.CommonException();
					errorException.ErrorCause = resMgr.GetString("Error.ParaIsNull");			
					throw errorException;
				}

				// The filler and firm boxes always show the current session user and firm, even
				// when an existing template is edited.
				this.txtFiller.Text = this.GetSessionStringValue( SESSION_USERNAME ) ;
				this.txtFirm.Text = this.GetSessionStringValue( SESSION_FIRMNAME ) ;

				if( templateID == "" || templateID.Equals(null) )
				{
					lblModiTitle.Visible = false;
				}
				else
				{	
					this.lblAddTitle.Visible = false;
					VoucherTemplateSystem system = new VoucherTemplateSystem( strCnn );
					voucherTemplateData = 
						system.GetVoucherTemplateByVoucherID( SELSARO.HBBB.Common.Util.HBBBString.ToInt( templateID ) , firmCode );

					// Any row count other than one, including zero when the template is no longer
					// found for this firm, throws with the Error.VoucherTemplateHasModified text.
					// The fields below then read Rows[0] of the first table.
					if( voucherTemplateData.Tables["VoucherTemplate"].Rows.Count != 1 )
					{
						SystemFramework.UserException.CommonException systemException = new SystemFramework.UserException.CommonException();
						systemException.ErrorCause = resMgr.GetString("Error.VoucherTemplateHasModified");					
						throw systemException;
					}

					this.txtName.Text = SELSARO.HBBB.Common.Util.HBBBString.ToString( voucherTemplateData.Tables[0].Rows[0]["VoucherName"] );
					this.txtCode.Text = SELSARO.HBBB.Common.Util.HBBBString.ToString( voucherTemplateData.Tables[0].Rows[0]["VoucherCode"] );
					this.txtCreateDate.Text = SELSARO.HBBB.Common.Util.HBBBString.ToString( voucherTemplateData.Tables[0].Rows[0]["DateFill"] );
					this.txtVoucherAndItemData.Value = GetVoucherAndItemXmlData( voucherTemplateData );

					// The edit key, stamp and displayed creation time are kept in assistant data
					// for later requests. They are only set when a template was loaded.
					this.SetAssistantData( "VoucherTemplate" , "TemplateID" , templateID );	
					this.SetAssistantData( "VoucherTemplate" , "Stamp" , modifyStamp );
					this.SetAssistantData( "VoucherTemplate" , "CreateTime" , this.txtCreateDate.Text );
				}

				this.SetAssistantData( "VoucherTemplate" , "FirmCode" , firmCode );	
				this.SetAssistantData( "VoucherTemplate" , "UserCode" , userCode );	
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


		/// <summary>
		/// 取得抵消分录对应的一凭证对多明细XML
		/// </summary>
		/// <param name="voucherData">VoucherTemplateData对象</param>
		/// <returns>一凭证对多明细XML</returns>
		private string  GetVoucherAndItemXmlData( VoucherTemplateData voucherData )
		{
			#region 模版信息初始化

			// Seven column names, separated by semicolons, tell ConvertDataTableToXml which item
			// fields to write.
			string xmlTempLateKeyAndType = "ItemID;VoucherID;ConsolidateItemCode;ConsolidateItemName;Summary;DebtorMoney;LenderMoney";

			#endregion

			string xmlResult = null;
			// Only the VoucherItemTemplate table is converted, with VoucherTemplateData as the
			// root name and VoucherItem as the element name. Page_Load has already required one
			// header row, so the empty-string branch is reached only when this method is called
			// from elsewhere.
			if( voucherData != null && voucherData.Tables["VoucherTemplate"].Rows.Count == 1  )
			{
				xmlResult = CommonFunction.ConvertDataTableToXml(voucherData.Tables["VoucherItemTemplate"],"VoucherTemplateData","VoucherItem", xmlTempLateKeyAndType);
			}
			else
			{
				xmlResult = "";
			}

			return xmlResult;
		}
	}
}
