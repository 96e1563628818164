/*
 * Lists every queue time span in a DataGrid and lets the user delete one per row, or go to
 * QueueAdd.aspx or TaskList.aspx. Page_Load creates the TaskManageSystem on each request, so the
 * delete handler, which runs after Load on postback, can use it. The grid is bound only on the
 * first request. After a delete the page redirects to itself, so the list is rebuilt by a fresh
 * first request. Item events add a delete confirmation and reformat two time columns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.BusinessFacade ;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Resources;
using System.Resources;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.TaskManage
{
	/// <summary>
	/// QueueManage 的摘要说明。
	/// </summary>
	public class QueueManage : PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.DataGrid dgrTimeSpans;
		protected System.Web.UI.WebControls.Label lblOperation;
		protected System.Web.UI.WebControls.Button btnReturn;
		/// <summary>
		/// Created in Page_Load on every request from the session's system connection string, and
		/// not kept between requests.
		/// </summary>
		private SELSARO.HBBB.BusinessFacade.TaskManageSystem taskSystem;
		private System.Web.UI.WebControls.Style lblMsgStyleError;
		private System.Web.UI.WebControls.Style lblMsgStyleInfo;
		//资源
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			taskSystem = new SELSARO.HBBB.BusinessFacade.TaskManageSystem(this.GetSessionStringValue(PageBase.SESSION_SYSCONNSTR));
			if(!this.Page.IsPostBack)
			{
				try
				{
					System.Data.DataSet dsTimeSpans = taskSystem.GetAllTimeSpan();
					this.dgrTimeSpans.DataSource = dsTimeSpans;
					// The grid binds to the "AllTimeSpan" table of the returned data set.
					this.dgrTimeSpans.DataMember = "AllTimeSpan";
					this.dgrTimeSpans.DataBind();
				}
				catch(Exception ex)
				{
					this.lblMessage.ApplyStyle(this.lblMsgStyleError);
					this.lblMessage.Text = ex.Message;
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
			this.lblMsgStyleError = new Style();
			this.lblMsgStyleError.CssClass = "LabelMessageError";
			this.lblMsgStyleInfo = new Style();
			this.lblMsgStyleInfo.CssClass = "LabelMessageInfo";
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.dgrTimeSpans.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrTimeSpans_ItemCreated);
			this.dgrTimeSpans.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrTimeSpans_ItemCommand);
			this.dgrTimeSpans.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrTimeSpans_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// 添加时间段。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{            
			try
			{
				this.Response.Redirect("QueueAdd.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = ex.Message;
			}            
		}
		/// <summary>
		/// 返回上一页。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnReturn_Click(object sender, System.EventArgs e)
		{            
			try
			{
				this.Response.Redirect("TaskList.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = ex.Message;
			}            
		}

		/// <summary>
		/// 删除。
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void dgrTimeSpans_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			try
			{
				this.lblMessage.Text = "";
				if(this.dgrTimeSpans.DataKeys != null)
				{
					// The row's ID is the grid's data key at the row's index, cast to int, so the
					// key field must hold an int.
					int  intTimeSpanID = (int)this.dgrTimeSpans.DataKeys[e.Item.ItemIndex];
					try
					{
						// A failed delete is caught here, so the redirect below still runs.
						bool blnState = taskSystem.DeleteTimeSpan(intTimeSpanID);
						if (blnState == true)
						{
							this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
							this.lblMessage.Text = resMgr.GetString("Info.PrivateDbParaDeleteSuccess");
						}
					}
					catch (Exception ex)
					{
						this.lblMessage.ApplyStyle(this.lblMsgStyleError);
						this.lblMessage.Text = ex.Message;
					}
					// Passing false keeps the request running instead of ending it. The redirect
					// reloads the list without the deleted row.
					this.Response.Redirect("QueueManage.aspx", false);
				}
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = ex.Message;
			}
		}

		/// <summary>
		/// 设置删除的确认消息。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dgrTimeSpans_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// DataItem is set only while the grid is being data-bound, so the confirmation is
			// attached when rows are built from data.
			if(e.Item.DataItem !=null)
			{
				if((e.Item.ItemType == ListItemType.Item)||(e.Item.ItemType == ListItemType.AlternatingItem)||
					(e.Item.ItemType == ListItemType.EditItem))
				{
					// The delete LinkButton is taken to be the first control in the second cell. A
					// false result from confirm cancels its postback.
					System.Web.UI.WebControls.TableCell tc = e.Item.Cells[1];
					if(tc.Controls.Count > 0)
					{
						System.Web.UI.WebControls.LinkButton btn = (System.Web.UI.WebControls.LinkButton)tc.Controls[0];
						btn.Attributes.Add("onclick", "return confirm('" + resMgr.GetString("Info.ConfirmDeleteTimeSpan") + "');");
					}
				}
			}
		}

		/// <summary>
		/// 设置显示的状态。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dgrTimeSpans_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{
				if(e.Item.DataItem !=null)
				{
					//为项绑定鼠标的属性。
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
					// Cells 2 and 3 hold times. Each is parsed with Convert.ToDateTime under the
					// current culture and rewritten with ToLongTimeString, which drops the date
					// part. A value that fails to parse is caught below, and its message is shown.
					if(e.Item.Cells[2].Text != string.Empty)
					{
						e.Item.Cells[2].Text = (Convert.ToDateTime(e.Item.Cells[2].Text)).ToLongTimeString();
					}
					if(e.Item.Cells[3].Text != string.Empty)
					{
						e.Item.Cells[3].Text = (Convert.ToDateTime(e.Item.Cells[3].Text)).ToLongTimeString();
					}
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
