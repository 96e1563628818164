/*
 * Edits the start time, end time and description of a queue time span for a hosting page. Values
 * assigned through the properties are held in private fields and written into the text boxes only
 * on the first request. The getters always read back from the text boxes. So the page sets values
 * before this control's Load, and reads them on a later postback.
 */
namespace SELSARO.HBBB.Web.aspx.SystemSetting
{
	using System;
	using System.Data;
	using System.Resources;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Common;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.BusinessFacade;

	
	/// <summary>
	///		QueueOperation 的摘要说明。
	/// </summary>
	public abstract class QueueOperation : System.Web.UI.UserControl
	{
		// 资源文件
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 其他控件定义
		protected System.Web.UI.WebControls.Label lblOperation;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtQueueId;
		protected System.Web.UI.WebControls.Label lblStartTime;
		protected System.Web.UI.WebControls.TextBox txtStartTime;
		protected System.Web.UI.WebControls.Label lblEndTime;
		protected System.Web.UI.WebControls.TextBox txtEndTime;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		#endregion
		#region 私有变量
		private DateTime startTime;
		private DateTime endTime;
		private string queueDescription;
		#endregion
		#region 属性
		/// <summary>
		/// Read in Page_Load on the first request only, so the hosting page must set it before this
		/// control's Load.
		/// </summary>
		public QueueOperationType OperType;
		

		public DateTime StartTime
		{
			// Parses whatever the user typed; text that is not a date or time throws
			// FormatException to the caller.
			get{return Convert.ToDateTime(txtStartTime.Text);}
			set{startTime=value;}
		}

		public DateTime EndTime
		{
			get
			{
				return Convert.ToDateTime(txtEndTime.Text);
			}
			set{endTime=value;}
		}

		public string QueueDescription
		{
			get{return txtDescription.Text;}
			set{queueDescription=value;}
		}

		#endregion
		/// <summary>
		/// 页面加载时执行。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
				try
				{
					// Only the time of day is shown, so parsing it back through the getters yields
					// that time on the current date.
					txtStartTime.Text=startTime.ToLongTimeString();
					txtEndTime.Text=endTime.ToLongTimeString();
					txtDescription.Text=queueDescription;
					// Both operation types currently set the same caption and make all three boxes
					// editable.
					if(OperType==QueueOperationType.QueueModify)
					{
						this.lblOperation.Text=resMgr.GetString("Content.PrivateDbParaModify");
						txtStartTime.ReadOnly=false;
						txtEndTime.ReadOnly=false;
						txtDescription.ReadOnly=false;
					}
					else if(OperType==QueueOperationType.QueueAdd)
					{
						this.lblOperation.Text=resMgr.GetString("Content.PrivateDbParaModify");
						txtStartTime.ReadOnly=false;
						txtEndTime.ReadOnly=false;
						txtDescription.ReadOnly=false;
					}
				}
				catch(Exception ex)
				{
					// Errors are passed on to the hosting page instead of being shown in this
					// control.
					throw ex;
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
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
