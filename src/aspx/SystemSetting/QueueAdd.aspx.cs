/*
 * Adds a queue time span. The QueueOperation control gathers the start time, end time and
 * description, and Save inserts them through TaskManageSystem on the system database. On the first
 * request the control is put in add mode, with both times set to now and an empty description.
 * Errors are shown in lblMessage with the error style, and success uses the info style. Return
 * goes back to QueueManage.aspx.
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

namespace SELSARO.HBBB.Web.aspx.SystemSetting
{
	/// <summary>
	/// QueueAdd 的摘要说明。
	/// </summary>
	public class QueueAdd : PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Button btnReturn;
		protected SELSARO.HBBB.Web.aspx.SystemSetting.QueueOperation operAdd;
		/// <summary>
		/// These styles are applied to lblMessage to switch it between the error and the info
		/// appearance.
		/// </summary>
		private System.Web.UI.WebControls.Style lblMsgStyleError;
		private System.Web.UI.WebControls.Style lblMsgStyleInfo;
		protected System.Web.UI.WebControls.Button btnSave;
		//资源
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
				try
				{
					this.operAdd.OperType = QueueOperationType.QueueAdd;
					this.operAdd.StartTime = System.DateTime.Now;
					this.operAdd.EndTime = System.DateTime.Now;
					this.operAdd.QueueDescription = string.Empty;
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
			// The styles are built after base.OnInit and before Load, so they exist for every
			// handler in the request.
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
			this.btnSave.Click += new EventHandler(this.btnSave_Click);
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
  
		/// <summary>
		/// 返回
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnReturn_Click(object sender, System.EventArgs e)
		{            
			try
			{
				this.Response.Redirect("QueueManage.aspx",true);
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = ex.Message;
			}            
		}

		/// <summary>
		/// 插入一条队列时间段。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				SELSARO.HBBB.BusinessFacade.TaskManageSystem daTask = new  SELSARO.HBBB.BusinessFacade.TaskManageSystem(this.GetSessionStringValue(PageBase.SESSION_SYSCONNSTR));
				// The times and description are read back from the control at click time. Only a
				// true result shows the success message; a false one leaves the label as it was.
				bool blnIns = daTask.InsertQueueInfo(this.operAdd.StartTime,this.operAdd.EndTime,this.operAdd.QueueDescription);
				if(blnIns == true)
				{
					this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
					this.lblMessage.Text = resMgr.GetString("Info.AddTimeSpanSuccess");
				}
			}
			catch(System.FormatException )
			{
				// A FormatException gets a fixed message saying the entered time format is wrong,
				// instead of the exception text.
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = "输入的时间格式不正确。";
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
				this.lblMessage.Text = ex.Message;
			}

		}


	}
}
