/*
 * Shows the details of one registered database, identified by the DbRegisterCode request value,
 * together with the firms attached to it. On first load, Page_Load fetches the data set, copies
 * the first row of its first table into text boxes and binds dgrDbFirms to the DbFirmsDetail
 * table. dgrDbFirms_ItemDataBound then turns each row's Status code into localized text. Errors
 * are shown in lblMessage using the error style built in OnInit.
 */
namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	using System;
	using System.Data; 
	using System.Web; 
	using System.Web.UI; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	using System.Web.Services.Protocols; 
	using SELSARO.HBBB.Web.common; 
	using SELSARO.HBBB.Common.Data; 
    using SELSARO.HBBB.Common.Resources;
    using System.Resources;

	/// <summary>
	/// DbFirmsDetails 的摘要说明。
	/// </summary>
	public class DbFirmsDetails : PageBase
	{
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Label lblDbFirm;
        protected System.Web.UI.WebControls.Label lblDbCode;
        protected System.Web.UI.WebControls.Label lblComputer;
        protected System.Web.UI.WebControls.Label lblInstance;
        protected System.Web.UI.WebControls.Label lblDbName;
        protected System.Web.UI.WebControls.TextBox txtDbCode;
        protected System.Web.UI.WebControls.TextBox txtComputer;
        protected System.Web.UI.WebControls.TextBox txtInstance;
        protected System.Web.UI.WebControls.TextBox txtDbName;
        protected System.Web.UI.WebControls.DataGrid dgrDbFirms;

        private SELSARO.HBBB.BusinessFacade.PrivateDbSystem pdbSystem;
        private System.Data.DataSet dbData;
        private System.Web.UI.WebControls.Style lblMsgStyleError ;
		private System.Web.UI.WebControls.Style lblMsgStyleInfo ;
    
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The business object is created on every request, while dbData is filled only on the
			// first one.
			pdbSystem=new SELSARO.HBBB.BusinessFacade.PrivateDbSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			this.lblMessage.Text=string.Empty;
			
			if (!Page.IsPostBack)
			{
				try
				{
					this.dbData = this.pdbSystem.GetDBFirmsByDBCode(this.Request["DbRegisterCode"]);
					if (this.dbData != null && this.dbData.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = dbData.Tables[0].Rows[0];
                        if (row != null)
                        {
                            // A direct cast throws InvalidCastException for a DBNull column; the
                            // catch below then shows the exception message instead of the details.
                            this.txtDbCode.Text = (string)row["DbRegisterCode"];
                            this.txtComputer.Text = (string)row["Computer"];
                            this.txtInstance.Text = (string)row["Instance"];
                            this.txtDbName.Text = (string)row["DBName"];
                        }
						this.dgrDbFirms.DataSource=this.dbData;
						this.dgrDbFirms.DataMember="DbFirmsDetail";
						this.dgrDbFirms.DataBind();
					}
				}
				catch(Exception ex)
				{
					this.lblMessage.ApplyStyle(this.lblMsgStyleError);
					this.lblMessage.Text=ex.Message;
				}
			}
				
		}

        #region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
            // The styles are built during init so that they exist before Page_Load or the grid
            // handler may apply them.
            lblMsgStyleError = new Style();
            this.lblMsgStyleError.CssClass = "LabelMessageError";
            lblMsgStyleInfo = new Style();
            this.lblMsgStyleInfo.CssClass = "LabelMessageInfo";		
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    			
			this.dgrDbFirms.ItemDataBound += new DataGridItemEventHandler(dgrDbFirms_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

		private void btnReturn_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Passing false means the response is not ended, so no ThreadAbortException
				// reaches the catch and the rest of the page lifecycle still runs.
				Response.Redirect("PrivateDBList.aspx", false);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}


		private void dgrDbFirms_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			try
			{
				// Header and footer items have no DataItem and are left alone.
				if (e.Item.DataItem != null)
				{
					// Status is read from the first table's row at this item's index and compared
					// case-insensitively. "O" and "F" replace the third cell with localized text,
					// and any other value keeps the bound text. dbData is set at this point
					// because this handler fires only during the DataBind in Page_Load.
					if (this.dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "O")
					{
                        e.Item.Cells[2].Text = resMgr.GetString("Content.PrivateDbOnUse");
					}
					else if (this.dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "F")
					{
                        e.Item.Cells[2].Text = resMgr.GetString("Content.PrivateDbOnStop");
					}	
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
				}
			}
			catch(Exception ex)
			{
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
			}
		}
	}
}
