/*
 * Lists analysis firm resources in a grid. Page_Load binds the AnalyseFirmResList table from
 * AnalyseFirmSystem on the first request. ItemDataBound turns each row's status code into display
 * text and adds a double-click handler that passes the row's FirmID to ShowDetails. FirmID is the
 * key AnalyseFirmResDetail reads from the request.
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
	/// AnalyseFirmResList 的摘要说明。
	/// </summary>
	public class AnalyseFirmResList : PageBase
	{
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		protected System.Web.UI.WebControls.Label lblResList;
		protected System.Web.UI.WebControls.DataGrid dgrFirmResList;

		private AnalyseFirmSystem firmSystem;
		/// <summary>
		/// Filled only on a first request. ItemDataBound indexes Tables[0] by ItemIndex, so that
		/// table must be the bound AnalyseFirmResList table in the same row order.
		/// </summary>
		private DataSet dbData;
		protected System.Web.UI.WebControls.Label lblMessage;

		private Style lblMsgStyleError; //错误提示信息的样式
		private Style lblMsgStyleInfo; //一般提示信息的样式

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			firmSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			try
			{
				//如果不是回发，绑定
				if (!this.Page.IsPostBack) 
				{
					dbData = firmSystem.GetAnalyseFirmResList();
					// A null result or zero rows shows the no-data message, and a DataSet with no
					// tables throws into the catch.
					if(dbData!=null && dbData.Tables[0].Rows.Count>0)
					{
                        this.dgrFirmResList.DataSource = dbData;
                        this.dgrFirmResList.DataMember = "AnalyseFirmResList";
                        this.dgrFirmResList.DataBind();
					}
					else
					{
						// The no-data message keeps the label's default style.
						lblMessage.Text=resMgr.GetString("Info.NoAnalyseFirmList");	
					}
				}
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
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
			this.dgrFirmResList.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrFirmResList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		private void dgrFirmResList_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{
				#region 绑定具体数据行

				// Header and footer items have no DataItem and are skipped.
				if (e.Item.DataItem != null)
				{
					//显示方案启用状态
					if (dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "O")
					{
						e.Item.Cells[5].Text=this.resMgr.GetString("Content.PrivateDbOnUse");
					}
					else if (dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "F")
					{
						e.Item.Cells[5].Text=this.resMgr.GetString("Content.PrivateDbOnStop");
					}
					//设置查看详细的URL
					string firmid = dbData.Tables[0].Rows[e.Item.ItemIndex]["FirmID"].ToString();
					
					e.Item.Attributes.Add("OnDblClick", "javascript:ShowDetails('?FirmID=" + firmid + "');");
					// MouseOver and MouseLeave are page script functions that receive the row
					// element.
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
				}
				#endregion
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}
	}
}
