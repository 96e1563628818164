/*
 * Shows all submitted tasks in a grid, lets the user delete one after a browser confirm, and links
 * to the task query, task adjust and queue manage pages. Each request first checks whether the
 * Windows service named TaskService is stopped and warns if so. It then opens a TaskManageSystem
 * that the grid's delete command uses on postback. The grid is bound only on the first request; on
 * postbacks its rows and keys come back from view state.
 */
namespace SELSARO.HBBB.Web.aspx.TaskManage
{
	using System;
	using System.Data;
	using System.Resources;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common;
	using SELSARO.HBBB.Common.Resources;
	using System.ServiceProcess;

	/// <summary>
	/// TaskList 的摘要说明。
	/// </summary>
	public class TaskList : SELSARO.HBBB.Web.common.PageBase
	{
		// 资源文件
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 控件定义
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.DataGrid dgrJobList;
		protected System.Web.UI.WebControls.Button btnTaskAdjust;
		protected System.Web.UI.WebControls.Button btnTaskQuery;
		protected System.Web.UI.WebControls.Label lblJobList;
		#endregion

		#region 公共函数
		private Style lblMsgStyleInfo;
		private Style lblMsgStyleError;
		protected System.Web.UI.WebControls.Button btnQueueManage;
		private SELSARO.HBBB.BusinessFacade.TaskManageSystem taskSystem;

		/// <summary>
		/// 页面加载时执行。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
            try
            {
                // Any failure here, such as the service not being installed or its status not
                // being readable, is ignored so the page still loads; the warning is set without
                // applying a style.
                ServiceController taskSv = new ServiceController("TaskService");
                if (taskSv.Status.Equals(ServiceControllerStatus.Stopped))
                {
                    this.lblMessage.Text = "提示：合并报表队列服务没有启动，若想启动服务请和系统管理员联系！";
                }
            }
            catch (Exception)
            { }

			// Built on every request because the delete handler runs on postback, after Page_Load.
			this.taskSystem=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR));
			
			if(!IsPostBack)
			{
				try
				{
					DataSet myTaskList= taskSystem.GetAllSubmittedTasks();
					this.dgrJobList.DataSource=myTaskList;
					// The grid reads the GetAllSubmittedTasks table of the returned DataSet.
					this.dgrJobList.DataMember="GetAllSubmittedTasks";
					this.dgrJobList.DataBind();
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
			this.lblMsgStyleError = new Style();
			this.lblMsgStyleInfo = new Style();
			this.btnTaskQuery.Click += new System.EventHandler(this.btnTaskQuery_Click);
			this.btnTaskAdjust.Click += new System.EventHandler(this.btnTaskAdjust_Click);
			this.btnQueueManage.Click += new System.EventHandler(this.btnQueueManage_Click);
			this.dgrJobList.ItemCreated += new DataGridItemEventHandler(dgrJobList_ItemCreated);
			this.dgrJobList.ItemCommand += new DataGridCommandEventHandler(dgrJobList_ItemCommand);
			this.dgrJobList.ItemDataBound += new DataGridItemEventHandler(dgrJobList_ItemDataBound);
			this.lblMsgStyleError.CssClass = "LabelMessageError";
			this.lblMsgStyleInfo.CssClass = "LabelMessageInfo";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnTaskAdjust_Click(object sender, EventArgs e)
		{
			try
			{
				// With endResponse true the redirect aborts the thread; that abort is raised again
				// after the catch block, so the browser is still redirected.
				Response.Redirect("TaskAdjust.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}


		private void btnTaskQuery_Click(object sender, EventArgs e)
		{
			try
			{
				Response.Redirect("TaskQuery.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}

		}


		private void dgrJobList_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			try
			{
				if(e.CommandName=="Delete")
				{
					try
					{
						 // The key of the clicked row comes from the grid's DataKeys, kept in view
						 // state since the first-request bind.
						 if(this.taskSystem.RemoveTask(this.dgrJobList.DataKeys[e.Item.ItemIndex].ToString()))
						{
							this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
							lblMessage.Text=resMgr.GetString("Info.DeleteTaskSuccess");
						}
						else
						{
							this.lblMessage.ApplyStyle(this.lblMsgStyleError);
							lblMessage.Text=resMgr.GetString("Error.DeleteTaskFailure");
						}
					}
					catch(Exception ex)
					{
						this.lblMessage.ApplyStyle(this.lblMsgStyleError);
						this.lblMessage.Text=ex.Message;
					}
					// Redirects back to this page whatever the delete outcome; endResponse false
					// lets this request finish without aborting the thread. The new request
					// rebinds the grid from the current task list and starts with an empty message
					// label.
					Response.Redirect("TaskList.aspx",false);
				}
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}

		private void btnQueueManage_Click(object sender, EventArgs e)
		{
			try
			{
				Response.Redirect("QueueManage.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}

		private void btnQueueAdd_Click(object sender, EventArgs e)
		{
			try
			{
				Response.Redirect("QueueAdd.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}
		
		/// <summary>
		/// Runs whenever rows are created, including when they are rebuilt from view state on
		/// postback, so the confirm prompt is added on every request.
		/// </summary>
		private void dgrJobList_ItemCreated(object sender, DataGridItemEventArgs e)
		{
			try
			{
				if(e.Item!=null)
				{
					if(e.Item.ItemType==ListItemType.Item || e.Item.ItemType==ListItemType.AlternatingItem || e.Item.ItemType==ListItemType.EditItem)
					{
						TableCell tabCell=(TableCell)e.Item.Cells[0];
						if(tabCell.Controls.Count>0)
						{
							// Takes the first control of the first cell as the delete LinkButton;
							// choosing Cancel in the confirm returns false and stops the postback.
							LinkButton lbButton=(LinkButton)tabCell.Controls[0];
							lbButton.Attributes.Add("onclick","return confirm('"+resMgr.GetString("Info.ConfirmDeleteTask")+"');");
						}

					}
				}
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}

		private void dgrJobList_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			try
			{
				if(e.Item.DataItem!=null)
				{
					// Only rows with a data item, not header or footer rows, call the client-side
					// MouseOver and MouseLeave functions with the row element.
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
				}
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}
		#endregion
	}
}
