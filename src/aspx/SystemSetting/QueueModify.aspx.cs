/*
 * Loads one queue time span, chosen by the TimeSpanId query value, into the shared QueueOperation
 * control for editing, and saves the edited values back through TaskManageSystem. On the first
 * request Page_Load fills the control's setters, and the control copies them into its text boxes
 * during its own Load, which runs after the page's Load. On the Save postback the control's
 * getters parse the text boxes. The outcome is shown in lblMessage with the info or error style
 * built in OnInit.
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
	using System.ServiceProcess;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.BusinessFacade;


	/// <summary>
	/// QueueModify 的摘要说明。
	/// </summary>
	public class QueueModify : SELSARO.HBBB.Web.common.PageBase
	{
		// 资源文件
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 控件定义
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnReturn;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected SELSARO.HBBB.Web.aspx.SystemSetting.QueueOperation operModify;
		#endregion

		#region 公共函数
		private Style lblMsgStyleInfo;
		private Style lblMsgStyleError;

		/// <summary>
		/// 页面加载时执行。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				try
				{
					// Set before the control's Load runs, so on this request the control picks its
					// editing caption and makes its boxes editable.
					this.operModify.OperType = QueueOperationType.QueueModify;
					TaskManageSystem taskMgr=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR));
					// A missing TimeSpanId gives null, which Convert.ToInt32 turns into 0; a
					// non-numeric value throws, and its message is shown below.
					int timeSpanId=Convert.ToInt32(Request["TimeSpanId"]);
					DataSet queue=taskMgr.GetQueueInfo(timeSpanId);
					// Only the first row is used; with no row the control keeps default values, so
					// its boxes show midnight and an empty description.
					if(queue!=null && queue.Tables["QueueInfo"].Rows.Count>0)
					{
						DataRow queueInfo=queue.Tables["QueueInfo"].Rows[0];
						this.operModify.StartTime=Convert.ToDateTime(queueInfo["StartTime"]);
						this.operModify.EndTime=Convert.ToDateTime(queueInfo["EndTime"]);
						this.operModify.QueueDescription=queueInfo["QueueDescription"].ToString();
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
			// Built after base.OnInit so both styles exist before Page_Load or any click handler
			// applies them to lblMessage.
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		private void btnReturn_Click(object sender, EventArgs e)
		{
			try
			{
				// With endResponse true the redirect aborts the thread; that abort is raised again
				// after the catch block, so the browser is still redirected.
				Response.Redirect("QueueManage.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=ex.Message;
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				TaskManageSystem taskMgr=new TaskManageSystem(GetSessionStringValue(SESSION_SYSCONNSTR));
				int timeSpanId=Convert.ToInt32(Request["timeSpanId"]);
				// The getters parse the current text, so a time that does not parse throws and
				// lands in the failure message; a false result leaves the label as it was.
				if(taskMgr.UpdateQueueInfo(timeSpanId,operModify.StartTime,operModify.EndTime,operModify.QueueDescription))
				{
					this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
					this.lblMessage.Text=resMgr.GetString("Info.ModifyTimeSpanSuccess");
				}
			}
			catch(Exception)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text=resMgr.GetString("Error.ModifyTimeSpanFailure");
			}
			
		}
		#endregion
	}
}
