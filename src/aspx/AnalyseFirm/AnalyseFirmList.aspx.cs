/*
 * Lists analysis firm records and lets the user switch each record between status O and F, delete
 * it, or open the add page. Page_Load builds an AnalyseFirmSystem from the session connection
 * string on every request, but binds the grid only on the first request. ItemDataBound then
 * decorates each row from that same dbData by row index. ItemCommand chooses its action from the
 * toggle link's current text, calls the business layer, and redirects back here so the grid is
 * rebound from fresh data. Exceptions are shown in lblMessage with the error style.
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
	/// AnalyseFirmList 的摘要说明。
	/// </summary>
	public class AnalyseFirmList : PageBase
	{
		protected System.Web.UI.WebControls.Label lblFirmList;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.DataGrid dgrFirmList;

		private AnalyseFirmSystem firmSystem;
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		/// <summary>
		/// Filled only on a first request. ItemDataBound reads Tables[0] by ItemIndex while the
		/// grid binds the FirmPrivateDbList member, so both must be the same table with rows in the
		/// same order.
		/// </summary>
		private DataSet dbData = new DataSet();

		private Style lblMsgStyleError; //错误提示信息的样式
		private Style lblMsgStyleInfo; //一般提示信息的样式

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			firmSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			// On postback the grid rebuilds its rows from view state without DataBind, so
			// ItemDataBound is not raised again and the texts set there are kept.
			if (!this.Page.IsPostBack)
			{
				try
				{
					dbData = firmSystem.GetAnalyseFirmList();
					// A null result or zero rows shows the no-data message, while a DataSet with
					// no tables throws on Tables[0] and lands in the catch.
					if(dbData!=null && dbData.Tables[0].Rows.Count>0)
					{
                        this.dgrFirmList.DataSource = dbData;
                        this.dgrFirmList.DataMember = "FirmPrivateDbList";
                        this.dgrFirmList.DataBind();
					}
					else
					{
						this.lblMessage.Text = resMgr.GetString("Info.NoAnalyseFirmList");
					}
					this.btnAdd.Enabled = false;
					this.btnAdd.Enabled = true;
				}
                catch (Exception ex)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = ex.Message;
				}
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
			this.btnAdd.Click += new System.EventHandler(btnAdd_Click);
			this.dgrFirmList.ItemCommand += new DataGridCommandEventHandler(dgrFirmList_ItemCommand);
			this.dgrFirmList.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrFirmList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
                // Passing false lets the response continue instead of aborting the thread, so no
                // ThreadAbortException reaches this catch.
                Response.Redirect("AnalyseFirmAdd.aspx", false);
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}

		/// <summary>
		/// Also raised for header and footer items, whose DataItem is null, so only data rows get
		/// status text and script handlers.
		/// </summary>
		private void dgrFirmList_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{
				#region 绑定具体数据行

				if (e.Item.DataItem != null)
				{
					//显示方案启用状态、启用/停用按钮上的文字和删除按钮的可用性
					if (dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "O")
					{
						e.Item.Cells[5].Text=this.resMgr.GetString("Content.PrivateDbOnUse");
						((LinkButton)e.Item.Cells[0].Controls[0]).Text = resMgr.GetString("Content.PrivateDbOnStop");
						((LinkButton)e.Item.Cells[1].Controls[0]).Enabled = false;
						((LinkButton)e.Item.Cells[1].Controls[0]).Text = String.Empty;
					}
					else if (dbData.Tables[0].Rows[e.Item.ItemIndex]["Status"].ToString().ToUpper() == "F")
					{
						e.Item.Cells[5].Text=this.resMgr.GetString("Content.PrivateDbOnStop");
						((LinkButton)e.Item.Cells[0].Controls[0]).Text = resMgr.GetString("Content.PrivateDbStart");
					}
					//设置查看详细的URL
					string firmid = dbData.Tables[0].Rows[e.Item.ItemIndex]["FirmCode"].ToString();
					
					// FirmCode is escaped for a script string before it goes into the script text.
					e.Item.Attributes.Add("OnDblClick", "javascript:ShowDetails('?FirmCode=" + HttpUtility.JavaScriptStringEncode(firmid) + "');");
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
				}
				#endregion

				#region 增加删除交互信息

				if(e.Item!=null)
				{
					// Only item, alternating and edit rows get a delete confirmation, and every
					// other item type falls through the switch.
					switch(e.Item.ItemType)
					{
						case ListItemType.AlternatingItem:
						case ListItemType.Item:
						case ListItemType.EditItem:
							TableCell cell=e.Item.Cells[1];   //删除按钮单元格
							if (cell.Controls.Count >0)
							{
								LinkButton btn=(LinkButton)cell.Controls[0];
								// The resource text is a format with one placeholder for the
								// encoded firm code. If confirm returns false the postback is
								// cancelled, so Delete is raised only after the user agrees.
								string strMessage=string.Format(this.resMgr.GetString("Info.ConfirmDeleteAnalyseFirm"), HttpUtility.JavaScriptStringEncode(((DataRowView)e.Item.DataItem).Row["FirmCode"].ToString()));
								btn.Attributes.Add("onclick","return confirm('" + strMessage + "');");
							}
							break;
					}
				}
				#endregion
			}
			catch (Exception ex)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}


		private void dgrFirmList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			try
			{
				#region 数据行中的启用按钮的处理

				if (e.CommandName=="StartOrStop")
				{
					// The link text set in ItemDataBound and kept in view state is the only state
					// used here. For example, a row with status F shows the start text, so a click
					// writes O, and the stop text writes F.
					if (((LinkButton)e.Item.Cells[0].Controls[0]).Text == this.resMgr.GetString("Content.PrivateDbStart"))
					{
						//修改显示标志为启用
						string firmID=dgrFirmList.DataKeys[e.Item.ItemIndex].ToString();
						// The firm ID comes from the grid's data keys at this row index, and the
						// database code comes from the bound text of cell 4.
						string dbRegCode=e.Item.Cells[4].Text;
						firmSystem.UpdateAnalyseFirm(firmID,dbRegCode,"O");

						//设置为禁用
						((LinkButton)e.Item.Cells[1].Controls[0]).Enabled = false;
						((LinkButton)e.Item.Cells[1].Controls[0]).Text = String.Empty;
					}
					else if (((LinkButton)e.Item.Cells[0].Controls[0]).Text == this.resMgr.GetString("Content.PrivateDbOnStop"))
					{
						//修改显示标志为禁用
						string firmID=dgrFirmList.DataKeys[e.Item.ItemIndex].ToString();
						string dbRegCode=e.Item.Cells[4].Text;
						firmSystem.UpdateAnalyseFirm(firmID,dbRegCode,"F");
                        //设置为启用
						((LinkButton)e.Item.Cells[1].Controls[0]).Enabled = true;
						((LinkButton)e.Item.Cells[1].Controls[0]).Text = this.resMgr.GetString("Content.Delete");
					}
					//重新绑定
					Response.Redirect("AnalyseFirmList.aspx",false);
					return;
				}
				#endregion

				#region 数据行中的删除按钮的处理

				else if (e.CommandName=="Delete")
				{
          try
          {
            // Delete failures are caught by this inner block, so the redirect below still runs. A
            // false return shows the failure text in the error style.
            if (firmSystem.DeleteAnalyseFirm(dgrFirmList.DataKeys[e.Item.ItemIndex].ToString()))
            {
              lblMessage.ApplyStyle(lblMsgStyleInfo);
              lblMessage.Text = resMgr.GetString("Info.DeleteAnalyseFirmSuccess");
            }
            else
            {
              lblMessage.ApplyStyle(lblMsgStyleError);
              lblMessage.Text = resMgr.GetString("Error.DeleteAnalyseFirmFailure");
            }
          }
          catch(Exception ex)
          {
            lblMessage.ApplyStyle(lblMsgStyleError);
            lblMessage.Text = ex.Message;
          }
					
					//重新绑定
          this.Response.Redirect("AnalyseFirmList.aspx",false);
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
