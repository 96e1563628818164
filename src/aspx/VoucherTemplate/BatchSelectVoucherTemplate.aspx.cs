/*
 * Lets the user pick several usable voucher templates for the session firm and import them as
 * elimination vouchers for one consolidation instance. On the first load, Page_Load binds the
 * templates to a grid with a checkbox column and stores the SampleID, SortID and InstanceID query
 * values in assistant data. The import click then reads the selected IDs from the hidden
 * txtVoucherIDs field and loads those templates and their items. It copies them into a new
 * EliminationVoucherData, in which each voucher and its items share one sequence number, and
 * passes that to BatchImportVoucherTemplateAsManualData. The grid columns are built in OnInit on
 * every request, so they exist before the grid is bound on first load and before postbacks are
 * handled.
 */
namespace SELSARO.HBBB.Web.aspx.VoucherTemplate
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;
	using System.Text;
	using System.Xml;

	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.SystemFramework.UserException;
	/// <summary>
	/// Summary description for BatchSelectVoucherTemplate.
	/// </summary>
	public class BatchSelectVoucherTemplate : PageBase
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtVoucherList;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtVoucherIDs;
		protected System.Web.UI.WebControls.Button btnImport;
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi VoucherTemplateList;
		protected System.Web.UI.WebControls.Label lblMessage;

		/// <summary>
		/// 父级的字符串类型的资源管理器,方便查询资源
		/// </summary>
		private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Set in Page_Load and again in btnImport_Click. The page object is recreated for each
        /// request, so the value from the first load is not present on a postback.
        /// </summary>
        private string strCnn="";

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
				// The connection string and firm code come from the session, so the template list
				// is limited to the logged-in firm.
				strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				int sampleID = SELSARO.HBBB.Common.Util.HBBBString.ToInt( Request.QueryString["SampleID"] ) ;
				int sortID = SELSARO.HBBB.Common.Util.HBBBString.ToInt( Request.QueryString["SortID"] ) ;
				int instanceID = SELSARO.HBBB.Common.Util.HBBBString.ToInt( Request.QueryString["ID"] ) ;

				VoucherTemplateSystem system = new VoucherTemplateSystem( strCnn ) ;
				string firmCode = this.GetSessionStringValue( SESSION_FIRMCODE );
				Common.Data.VoucherTemplateData data = system.GetAllCanUsedVoucherTemplate( firmCode );

				// Holds the template count as text, read from the first table of the returned
				// data. For example, three templates give "3".
				this.txtVoucherList.Value = Common.Util.HBBBString.ToString( data.Tables[0].Rows.Count );
				this.VoucherTemplateList.DataSource = data;
				this.VoucherTemplateList.DataMember = "VoucherTemplate";
				this.VoucherTemplateList.DataBind();

				// These values are saved in assistant data so they can be read back on the import
				// postback, when the query string values are no longer read. btnImport_Click reads
				// SampleID and InstanceID.
				this.SetAssistantData( "VoucherTemplate" , "SampleID" ,SELSARO.HBBB.Common.Util.HBBBString.ToString( sampleID ) ) ;
				this.SetAssistantData( "VoucherTemplate" , "SortID" , SELSARO.HBBB.Common.Util.HBBBString.ToString( sortID ) ) ;
				this.SetAssistantData( "VoucherTemplate" , "InstanceID" , SELSARO.HBBB.Common.Util.HBBBString.ToString( instanceID ) ) ;
			}
		}

		private string GetVoucherTemplateXmlData( Common.Data.VoucherTemplateData data )
		{
			string voucherID;
			string voucherCode; 
			string voucherName;
			string dateFill;

			DataTable voucherTable = data.Tables["VoucherTemplate"];

			string strContent = "<root></root>";
			//循环设置显示的内容
			System.Xml.XmlDocument doc = new XmlDocument();
			doc.LoadXml( strContent );
			for( int i = voucherTable.Rows.Count , j = 0 ; j < i ; j ++ )
			{
				DataRow row = voucherTable.Rows[j];

				voucherID = Common.Util.HBBBString.ToString( row["VoucherID"] );
				voucherCode = Common.Util.HBBBString.ToString( row["VoucherCode"] );
				voucherName = Common.Util.HBBBString.ToString( row["VoucherName"] );
				dateFill = Common.Util.HBBBString.ToString( row["DateFill"] );

				//构造结点
				XmlNode node = doc.CreateElement("VoucherTemplate");
				XmlAttribute XmlAtt1 = doc.CreateAttribute("ID");
				XmlAtt1.Value = voucherID;
				node.Attributes.Append(XmlAtt1);

				XmlAttribute XmlAtt2 = doc.CreateAttribute("Code");
				XmlAtt2.Value = voucherCode;
				node.Attributes.Append(XmlAtt2);	

				XmlAttribute XmlAtt3 = doc.CreateAttribute("Name");
				XmlAtt3.Value = voucherName;
				node.Attributes.Append(XmlAtt3);

				XmlAttribute XmlAtt4 = doc.CreateAttribute("DateFill");
				XmlAtt4.Value = dateFill;
				node.Attributes.Append(XmlAtt4);
	
				//当前结点加在XML的DocumentElement最后
				doc.DocumentElement.AppendChild( node );
			}

			return doc.InnerXml;
		}

		/// <summary>
		/// 初始化抵消分录模板列表
		/// 设置各列内容等属性
		/// </summary>
		private void InitializeTable()
		{
            // A hidden column bound to VoucherID comes first, and the checkbox column uses
            // VoucherID as its identity. Each row's checkbox is therefore tied to the template's
            // ID and not to its position in the grid.
            TemplateColumn tempCol = this.VoucherTemplateList.AddDataColumn("");
            tempCol.Visible = false;
            ((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherID";

			tempCol = this.VoucherTemplateList.AddCheckBoxColumn();
			tempCol.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			((CheckBoxColumnTemplate)tempCol.ItemTemplate).IdentityColumnCaption = "VoucherID";
			tempCol = this.VoucherTemplateList.AddDataColumn(resMgr.GetString("Content.VoucherTemplateCode"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherCode";
			tempCol = this.VoucherTemplateList.AddDataColumn(resMgr.GetString("Content.VoucherTemplateName"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "VoucherName";
			tempCol = this.VoucherTemplateList.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
			((DataColumnTemplate)tempCol.ItemTemplate).BindColumnCaption = "DateFill";
			this.VoucherTemplateList.IdentityColumnCaption = "VoucherID";			
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "VoucherTemplate";
			// InitializeTable runs after InitializeComponent and before base.OnInit, so the
			// columns are in place on every request, postbacks included.
			InitializeComponent();
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void btnImport_Click(object sender, System.EventArgs e)
		{
			string firmCode = this.GetSessionStringValue( SESSION_FIRMCODE );
			string userName = this.GetSessionStringValue( SESSION_USERNAME );
			string firmName = this.GetSessionStringValue( SESSION_FIRMNAME );
	
			int sampleID = SELSARO.HBBB.Common.Util.HBBBString.ToInt( this.GetAssistantData("VoucherTemplate" , "SampleID" ) ) ;
			int instanceID = SELSARO.HBBB.Common.Util.HBBBString.ToInt( this.GetAssistantData("VoucherTemplate" , "InstanceID" ) ) ;

			string voucherListString = "";
			// Re-read here because strCnn was only filled in the first-load branch of an earlier
			// request.
			strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			voucherListString = Common.Util.HBBBString.ToString( txtVoucherIDs.Value );

			VoucherTemplateSystem system = new VoucherTemplateSystem( strCnn );
			// The ID list is passed as the raw string from the hidden field, together with the
			// firm code. The returned set holds a VoucherTemplate table and a VoucherItemTemplate
			// table.
			Common.Data.VoucherTemplateData data = system.GetVoucherTemplateByVoucherIDList( voucherListString , firmCode );
			DataTable voucherTemplateTable = data.Tables["VoucherTemplate"];
			DataTable voucherTemplateItemTable = data.Tables["VoucherItemTemplate"];

			//生成Data用于保存
			SELSARO.HBBB.Common.Data.EliminationVoucherData voucherData = new EliminationVoucherData();
			DataTable voucherTable = voucherData.Tables["EliminationVoucher"];
			DataTable voucherItemTable = voucherData.Tables["EliminationVoucherItem"];
			string voucherID , summary , consolidateCode , consolidateName , lenderMoney , debtorMoney;

			//添加凭证表中内容
			for( int i = 0 ; i < voucherTemplateTable.Rows.Count ; i ++ )
			{
				// Vouchers are numbered by their position in the loaded table, starting at 1. For
				// example, the third template becomes voucher "3", and each of its item rows gets
				// "3" in EliminationVoucherID. Within the dataset, that shared number is the only
				// thing linking items to their voucher.
				voucherID = Common.Util.HBBBString.ToString( i + 1 );
				DataRow row = CreateEliminationVoucherTableNewRow( voucherTable , voucherID , instanceID.ToString() ,
					userName , firmCode , firmName);
				voucherTable.Rows.Add( row );


				string templateVoucherID = Common.Util.HBBBString.ToString( voucherTemplateTable.Rows[i]["VoucherID"] );
				// FindRows needs the view sorted on the search column, so Sort is set to VoucherID
				// before looking up this template's item rows. If a template has no items,
				// rowViews is empty and the voucher is added without items.
				DataView foundView = voucherTemplateItemTable.DefaultView;
				foundView.Sort = "VoucherID";
				DataRowView[] rowViews = foundView.FindRows(templateVoucherID);
				for( int j = 0 ; j < rowViews.Length ; j ++ )
				{
					summary = Common.Util.HBBBString.ToString( rowViews[j].Row["Summary"] );
					consolidateCode = Common.Util.HBBBString.ToString( rowViews[j].Row["ConsolidateItemCode"] );
					consolidateName = Common.Util.HBBBString.ToString( rowViews[j].Row["ConsolidateItemName"] );
					lenderMoney = Common.Util.HBBBString.ToString( rowViews[j].Row["LenderMoney"] );
					debtorMoney = Common.Util.HBBBString.ToString( rowViews[j].Row["DebtorMoney"] );

					DataRow itemRow = CreateEliminationVoucherItemTableNewRow( voucherItemTable , voucherID , summary,consolidateCode , consolidateName , lenderMoney , debtorMoney );
					voucherItemTable.Rows.Add( itemRow );
				}
			}	


			// The sample, instance and firm go to the facade along with the built data. The
			// boolean result only selects which resource message is shown in lblMessage.
			bool bResult = system.BatchImportVoucherTemplateAsManualData( sampleID , instanceID , firmCode , voucherData);
			if( bResult )
				this.lblMessage.Text = resMgr.GetString("VoucherTemplate.ImportSuccess");
			else
				this.lblMessage.Text = resMgr.GetString("VoucherTemplate.ImportFailure");
		}

		/// <summary>
		/// Builds a voucher row from the table's schema but does not add it; the caller adds it.
		/// VoucherCode, VoucherSort, EliminationRelateID, Status and VoucherTimeStamp get fixed
		/// literal values here. Only the ID, instance, filler and firm fields and the current date
		/// vary.
		/// </summary>
		private DataRow CreateEliminationVoucherTableNewRow( DataTable voucherTable , string voucherID ,
			string instanceID , string userName , string firmCode , string firmName )
		{
			DataRow row = voucherTable.NewRow();
			row["EliminationVoucherID"] = voucherID;
			row["ConsolidateInstanceID"] = instanceID;
			row["VoucherCode"] = "0";
			row["VoucherSort"] = "M";
			row["EliminationRelateID"] = "0";
			row["Status"] = "T";
			row["DateFill"] = HBBBDate.Now();
			row["Filler"] = userName;
			row["FirmCode"] = firmCode;
			row["FirmName"] = firmName;
			row["VoucherTimeStamp"] = "";

			return row;
		}

		/// <summary>
		/// Builds an item row without adding it. VoucherItemID is always "0", and the link to the
		/// parent voucher is the EliminationVoucherID passed in. The template's Summary column is
		/// written to VoucherSummary, and the money values are copied as strings.
		/// </summary>
		private DataRow CreateEliminationVoucherItemTableNewRow( DataTable voucherItemTable , string voucherID , 
			string summary , 
			string consolidateCode , string consolidateName , 
			string lenderMoney , string debtorMoney )
		{
			DataRow row = voucherItemTable.NewRow();
			row["VoucherItemID"] = "0";
			row["EliminationVoucherID"] = voucherID;
			row["VoucherSummary"] = summary;
			row["ConsolidateItemCode"] = consolidateCode;
			row["ConsolidateItemName"] = consolidateName;
			row["LenderMoney"] = lenderMoney;
			row["DebtorMoney"] = debtorMoney;

			return row;
		}
	}
}
