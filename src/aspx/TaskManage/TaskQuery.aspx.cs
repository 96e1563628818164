/*
 * Lets the user filter submitted tasks by submitter, category and status, shows the matches in a
 * grid and allows deleting a task from it. The first request fills the submitter and category
 * lists from one DataSet and adds fixed status choices; later postbacks restore them from view
 * state. Clicking Query runs GetQueryResult with the chosen values and binds the grid. Deleting a
 * row removes the task and then runs the same query again.
 */
namespace SELSARO.HBBB.Web.aspx.TaskManage
{
	using System;
	using System.Data;
	using System.ComponentModel;
	using System.Resources;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using SELSARO.HBBB.Common.Enum;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.BusinessFacade;

	/// <summary>
	///		TaskQuery 的摘要说明。
	/// </summary>
	public class TaskQuery : SELSARO.HBBB.Web.common.PageBase
	{
		// 资源文件
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 控件定义
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblQuery;
		protected System.Web.UI.WebControls.Label lblCondition;
		protected System.Web.UI.WebControls.Label lblSubmittedBy;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblResult;
		protected System.Web.UI.WebControls.Button btnReturn;
		protected System.Web.UI.WebControls.DropDownList drpStatus;
		protected System.Web.UI.WebControls.Button btnQuery;
		protected System.Web.UI.WebControls.DataGrid dgrJobList;
		#endregion

		#region 公共函数
		/// <summary>
		/// Created in every Page_Load because the delete handler, which runs on postback after
		/// Page_Load, uses it.
		/// </summary>
		SELSARO.HBBB.BusinessFacade.TaskManageSystem taskSystem;
		private Style lblMsgStyleInfo;
		protected System.Web.UI.WebControls.DropDownList drpSubmittedBy;
		protected System.Web.UI.WebControls.DropDownList drpCategory;
		private Style lblMsgStyleError;

		/// <summary>
		/// 页面加载时执行。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.taskSystem=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR));
			if(!IsPostBack)
			{
				try
				{
					// One call returns both tables; each list binds its own table by DataMember,
					// and its text and value come from the same column.
					DataSet  submittorAndCategory=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR)).GetSubmitorAndCategory();
					this.drpSubmittedBy.DataSource=submittorAndCategory;
					this.drpSubmittedBy.DataMember="SubmittedBy";
					this.drpSubmittedBy.DataTextField="SubmittedBy";
					this.drpSubmittedBy.DataValueField="SubmittedBy";
					this.drpSubmittedBy.DataBind();
					this.drpCategory.DataSource=submittorAndCategory;
					this.drpCategory.DataMember="Category";
					this.drpCategory.DataTextField="Category";
					this.drpCategory.DataValueField="Category";
					this.drpCategory.DataBind();
					// The item values are the numeric strings that btnQuery_Click turns into
					// StatusQueryCondition with Enum.Parse.
					this.drpStatus.Items.Add(new ListItem("等待","0"));
					this.drpStatus.Items.Add(new ListItem("正在执行","1"));
					this.drpStatus.Items.Add(new ListItem("已执行","2"));
					this.drpStatus.Items.Add(new ListItem("所有","-1"));
					// Index 3 is the last item added, with value -1, so the status filter starts
					// on it.
					this.drpStatus.SelectedIndex=3;
					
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
			this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.dgrJobList.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrJobList_ItemCommand);
			this.dgrJobList.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgrJobList_ItemDataBound);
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
		private void btnQuery_Click(object sender, EventArgs e)
		{
			try
			{
				// Empty submitter or category lists leave no selection, and the query is skipped
				// without a message.
				if(this.drpCategory.SelectedItem==null ||this.drpSubmittedBy.SelectedItem==null)
				{
					return;
				}
				// Enum.Parse accepts a numeric string, so a value of 2 yields the
				// StatusQueryCondition member with value 2; submitter and category are passed by
				// their display text.
				DataSet result=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR)).GetQueryResult(this.drpSubmittedBy.SelectedItem.Text,this.drpCategory.SelectedItem.Text,(StatusQueryCondition)Enum.Parse(typeof(StatusQueryCondition),this.drpStatus.SelectedItem.Value.ToString()));
				
				// The grid is filled only here, so it stays empty until Query is clicked.
				this.dgrJobList.DataSource=result;
				this.dgrJobList.DataMember="QueryResult";
				this.dgrJobList.DataBind();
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
						// The row key comes from the grid's DataKeys, kept from the last query
						// bind.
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
						// Exceptions from the removal show their own message rather than the
						// failure text.
						this.lblMessage.ApplyStyle(this.lblMsgStyleError);
						this.lblMessage.Text=ex.Message;
					}
					// Re-running the query refreshes the result grid with the current choices;
					// the message set above is kept.
					this.btnQuery_Click(source,EventArgs.Empty);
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
					// Only rows with a data item call the client-side MouseOver and MouseLeave
					// functions with the row element.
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
