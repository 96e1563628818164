/*
 * A picker page that lists the usable voucher templates for the session firm, with a choose button
 * on each row. The list is bound only on the first load, while the columns and the item command
 * handler are rebuilt in OnInit on every request so that the button click can be handled on
 * postback. Choosing a row writes a script that puts that row's VoucherID into window.returnValue
 * and closes the window, which hands the ID back to whoever opened the page as a dialog.
 */
namespace SELSARO.HBBB.Web.aspx.VoucherTemplate
{
	using System;
	using System.Data;
	using System.Drawing;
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
	/// Summary description for SelectVoucherTemplate.
	/// </summary>
	public class SelectVoucherTemplate : PageBase
	{
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label lblFirmList;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtFirmID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtFirmName;
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi VoucherTemplateTable;

		/// <summary>
		/// 父级的字符串类型的资源管理器,方便查询资源
		/// </summary>
		private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

		private string strCnn="";
		private VoucherTemplateData voucherTemplateData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			if( ! IsPostBack )
			{
				VoucherTemplateSystem system = new VoucherTemplateSystem( strCnn );
				string firmCode = this.GetSessionStringValue( SESSION_FIRMCODE );
				// Same query as the batch page: only templates that GetAllCanUsedVoucherTemplate
				// returns for this firm are offered.
				voucherTemplateData = system.GetAllCanUsedVoucherTemplate( firmCode );
				this.VoucherTemplateTable.DataSource = voucherTemplateData;
				this.VoucherTemplateTable.DataMember = "VoucherTemplate";
				this.VoucherTemplateTable.DataBind();
			}
		}

		/// <summary>
		/// 初始化分录模板列表
		/// 设置各列内容等属性
		/// </summary>
		private void InitializeTable()
		{
			// The handler is attached before the columns are added, and OnInit runs on every
			// request. The choose button's command therefore reaches ItemCommand on postback.
			this.VoucherTemplateTable.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler( this.ItemCommand );
			// The image button column sends the command name "Choose", which is the only name
			// ItemCommand acts on.
			TemplateColumn tempCol = this.VoucherTemplateTable.AddImageButtonColumn( "../../../Image/hbbb/Table/share.gif"  , resMgr.GetString( "Sort.Choose" ) , "Choose" );
			tempCol = VoucherTemplateTable.AddDataColumn( "" );
			tempCol.Visible = false;
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherID";
			tempCol = this.VoucherTemplateTable.AddDataColumn(resMgr.GetString("Content.VoucherTemplateCode"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherCode";
			tempCol = this.VoucherTemplateTable.AddDataColumn(resMgr.GetString("Content.VoucherTemplateName"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherName";
			tempCol = this.VoucherTemplateTable.AddDataColumn(resMgr.GetString("Content.ConsolidateSortCreater")); 
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "Filler";
			tempCol = this.VoucherTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "DateFill";
			this.VoucherTemplateTable.IdentityColumnCaption = "VoucherID";			
		}

		/// <summary>
		/// Other command names are ignored.
		/// </summary>
		private void ItemCommand(object source , DataGridCommandEventArgs e )
		{
			if( e.CommandName == "Choose" )
			{
				// If no control named VoucherID is found in the clicked row, idIDLabel is null and
				// reading Text throws.
				Label idIDLabel = (Label)e.Item.FindControl("VoucherID");
				string strIDLabelValue = idIDLabel.Text;
				
				// The ID is written into the script as a quoted string. For example, ID 12 gives
				// returnValue '12', and the window then closes.
				Response.Write("<script language='javascript'>var MyReturnValue= '"+strIDLabelValue + "';window.returnValue = MyReturnValue;window.close();</script>");
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "VoucherTemplate";
			InitializeComponent();
			// Columns are added after InitializeComponent and before base.OnInit, matching the
			// batch page's order.
			this.InitializeTable();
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
