/*
 * Lists every pending task as a line of text and lets the user move the selected task one place up
 * or down in priority. Page_Load opens a TaskManageSystem on every request, because the arrow
 * handlers run on postback and use it. It fills the list box only on the first request; view state
 * carries the list after that. Each arrow click asks TaskManageSystem to change the priority,
 * clears and reloads the list from GetAllUndoTasks, and reselects the moved task at its new index.
 */
namespace SELSARO.HBBB.Web.aspx.SystemSetting
{
	using System;
	using System.Data;
	using System.Resources;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common;


	/// <summary>
	/// TaskAdjust 的摘要说明。
	/// </summary>
	public class TaskAdjust : SELSARO.HBBB.Web.common.PageBase
	{
		// 资源文件
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 控件定义
		protected System.Web.UI.WebControls.Button btnReturn;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.ListBox lstQueueMembers;
		protected System.Web.UI.WebControls.ImageButton imgDown;
		protected System.Web.UI.WebControls.ImageButton imgUp;
		protected System.Web.UI.WebControls.Label lblQueueJustify;
		#endregion

		#region 公共函数
		/// <summary>
		/// Created anew in each Page_Load, which runs before the postback click handlers that use
		/// it.
		/// </summary>
		private SELSARO.HBBB.BusinessFacade.TaskManageSystem taskMgr;
		private Style lblMsgStyleInfo;
		protected System.Web.UI.WebControls.Label lblNote;
		private Style lblMsgStyleError;
		/// <summary>
		/// 页面加载时执行。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.taskMgr=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR));
			try
			{
				if(!IsPostBack)
				{
					DataSet tasksToAdjust=taskMgr.GetAllUndoTasks();
					// A null DataSet or an empty AllUndoTasks table leaves the list empty.
					if(tasksToAdjust!=null &&tasksToAdjust.Tables["AllUndoTasks"].Rows.Count>0)
					{
						for(int i=0;i<tasksToAdjust.Tables["AllUndoTasks"].Rows.Count;i++)
						{
							DataRow task=tasksToAdjust.Tables["AllUndoTasks"].Rows[i];
							// The text joins submitting firm, submitter, submit date and time, and
							// task name; the item value holds TaskId, which the arrow handlers
							// pass on.
							string taskInfo= task["SubmitFirm"].ToString()+" 公司 "
								+task["SubmittedBy"].ToString()
								+" 于 "
								+Convert.ToDateTime(task["SubmitTime"]).ToLongDateString()
								+Convert.ToDateTime(task["SubmitTime"]).ToLongTimeString()
								+" 提交的 "
								+task["TaskName"].ToString()
								+" 任务";
							this.lstQueueMembers.Items.Add(new ListItem(taskInfo,task["TaskId"].ToString()));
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
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.imgUp.Click += new System.Web.UI.ImageClickEventHandler(this.imgUp_Click);
			this.imgDown.Click += new System.Web.UI.ImageClickEventHandler(this.imgDown_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		private void btnReturn_Click(object sender, EventArgs e)
		{
			try
			{
				Response.Redirect("TaskList.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}

		private void imgUp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				if(this.lstQueueMembers.SelectedItem!=null)
				{
					int selectedIndex=this.lstQueueMembers.SelectedIndex;
					// The top item, index 0, cannot move up, so the click does nothing.
					if(selectedIndex>0)
					{
						// Passes the zero-based index itself, one less than the item's one-based
						// place: for index 3, the fourth item, it passes 3 and then reselects
						// index 2.
						this.taskMgr.AdjustTaskPriority(this.lstQueueMembers.SelectedItem.Value.ToString(),selectedIndex);
						// Cleared first so the reload does not append duplicates after the old
						// items.
						this.lstQueueMembers.Items.Clear();
						DataSet tasksToAdjust=this.taskMgr.GetAllUndoTasks();
						if(tasksToAdjust!=null &&tasksToAdjust.Tables["AllUndoTasks"].Rows.Count>0)
						{
							for(int i=0;i<tasksToAdjust.Tables["AllUndoTasks"].Rows.Count;i++)
							{
								DataRow task=tasksToAdjust.Tables["AllUndoTasks"].Rows[i];
								string taskInfo= task["SubmitFirm"].ToString()+" 公司 "
									+task["SubmittedBy"].ToString()
									+" 于 "
									+Convert.ToDateTime(task["SubmitTime"]).ToLongDateString()
									+Convert.ToDateTime(task["SubmitTime"]).ToLongTimeString()
									+" 提交的 "
									+task["TaskName"].ToString()
									+" 任务";
								this.lstQueueMembers.Items.Add(new ListItem(taskInfo,task["TaskId"].ToString()));
							}
						}
						// Relies on the reloaded list coming back in the new priority order, so
						// the moved task sits one row higher.
						this.lstQueueMembers.SelectedIndex=selectedIndex-1;
					}
				}
			}
			catch(Exception)
			{
				// Any failure, including one during the reload, shows a fixed resource message
				// instead of the exception text.
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=resMgr.GetString("Error.AdjustTaskPriorityFailure");
			}
		}

		private void imgDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				if(this.lstQueueMembers.SelectedItem!=null)
				{
					int selectedIndex=this.lstQueueMembers.SelectedIndex;
					// The last item cannot move down, so the click does nothing.
					if(selectedIndex<this.lstQueueMembers.Items.Count-1)
					{
						// Passes the index plus two: for index 1, the second item, it passes 3 and
						// then reselects index 2.
						this.taskMgr.AdjustTaskPriority(this.lstQueueMembers.SelectedItem.Value.ToString(),selectedIndex+2);
						this.lstQueueMembers.Items.Clear();
						DataSet tasksToAdjust=this.taskMgr.GetAllUndoTasks();
						if(tasksToAdjust!=null &&tasksToAdjust.Tables["AllUndoTasks"].Rows.Count>0)
						{
							for(int i=0;i<tasksToAdjust.Tables["AllUndoTasks"].Rows.Count;i++)
							{
								DataRow task=tasksToAdjust.Tables["AllUndoTasks"].Rows[i];
								string taskInfo= task["SubmitFirm"].ToString()+" 公司 "
									+task["SubmittedBy"].ToString()
									+" 于 "
									+Convert.ToDateTime(task["SubmitTime"]).ToLongDateString()
									+Convert.ToDateTime(task["SubmitTime"]).ToLongTimeString()
									+" 提交的 "
									+task["TaskName"].ToString()
									+" 任务";
								this.lstQueueMembers.Items.Add(new ListItem(taskInfo,task["TaskId"].ToString()));
							}
						}
						this.lstQueueMembers.SelectedIndex=selectedIndex+1;
					}
				}
			}
			catch(Exception ex)
			{
				// Unlike the up arrow, this shows the exception's own message.
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}
		#endregion
	}
}
