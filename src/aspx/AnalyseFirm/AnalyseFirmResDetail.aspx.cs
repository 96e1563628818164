/*
 * Shows one firm's resource details. Page_Load reads FirmID from the request and, on the first
 * request, fetches details through AnalyseFirmSystem. It fills three text boxes from the first
 * FirmDB row and binds the FirmResDetails table to the grid. The return button goes back to
 * AnalyseFirmResList.aspx.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using System.Resources;
using Resources = SELSARO.HBBB.Common.Resources;
using RES = SELSARO.HBBB.Common.Resources.CommonRes;

namespace SELSARO.HBBB.Web.aspx.AnalyseFirm
{
	/// <summary>
	/// AnalyseFirmResDetail 的摘要说明。
	/// </summary>
	public class AnalyseFirmResDetail : PageBase
	{
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		protected System.Web.UI.WebControls.Label lblCaption;
		protected System.Web.UI.WebControls.Button btnReturn;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblFirmCode;
		protected System.Web.UI.WebControls.Label lblFirmName;
		protected System.Web.UI.WebControls.Label lblDbCode;

		private AnalyseFirmSystem firmSystem;
		protected System.Web.UI.WebControls.DataGrid dgrFirmResDetail;
		protected System.Web.UI.WebControls.TextBox txtFirmCode;
		protected System.Web.UI.WebControls.TextBox txtFirmName;
		protected System.Web.UI.WebControls.TextBox txtDbCode;
		private System.Data.DataSet dbData;

		private Style lblMsgStyleError; //错误提示信息的样式
		private Style lblMsgStyleInfo; //一般提示信息的样式

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			firmSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			try
			{
				// Request[...] searches the query string, form, cookies and server variables in
				// turn, and yields null when the key is absent. The value is passed on unchanged.
				string firmID = Request["FirmID"];
				//如果不是回发，绑定
				if (!this.Page.IsPostBack) 
				{
					dbData = firmSystem.GetFirmResDetails(firmID);
					// The check looks at Tables[0] while the reads use FirmDB and FirmResDetails,
					// so FirmDB must hold a row whenever the first table does.
					if(dbData!=null && dbData.Tables[0].Rows.Count>0)
					{
						this.txtFirmCode.Text=dbData.Tables["FirmDB"].Rows[0]["FirmCode"].ToString();
						this.txtFirmName.Text=dbData.Tables["FirmDB"].Rows[0]["FirmName"].ToString();
						this.txtDbCode.Text=dbData.Tables["FirmDB"].Rows[0]["DbRegisterCode"].ToString();
						dgrFirmResDetail.DataSource = dbData;
						dgrFirmResDetail.DataMember = "FirmResDetails";
						dgrFirmResDetail.DataBind();
					}
					else
					{
						// No details found is reported in the info style, even though the text
						// comes from an Error resource key.
						lblMessage.ApplyStyle(lblMsgStyleInfo);
						this.lblMessage.Text=resMgr.GetString("Error.AnalyseFirmResDetailError");	
					}
				}
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				// The exception text is shown in the error style.
				lblMessage.Text = ex.Message;
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);

			//定义提示信息样式
			lblMsgStyleError = new Style();
			lblMsgStyleError.CssClass = "LabelMessageError";

			lblMsgStyleInfo = new Style();
			lblMsgStyleInfo.CssClass = "LabelMessageInfo";

		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.txtFirmName.TextChanged += new System.EventHandler(this.txtFirmName_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnReturn_Click(object sender, System.EventArgs e)
		{
			try
			{
				//返回
				Response.Redirect("AnalyseFirmResList.aspx",false);
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}

		private void txtFirmName_TextChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
