/*
 * User control that displays the current consolidation arguments: sample name, category, period
 * and parent firm in text boxes, and the member firm names in a drop-down list. The host page has
 * to assign CnsldArguments before this control's Load runs, because Page_Load reads it only on the
 * first request.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Consolidation
{
	/// <summary>
	/// ConsolidateParas 的摘要说明。
	/// </summary>
	public abstract class ConsolidateParas : System.Web.UI.UserControl
	{
		private Style lblMsgStyleInfo;
		private Style lblMsgStyleError;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.Label lblParentFirm;
		protected System.Web.UI.WebControls.TextBox txtParentFirm;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.TextBox txtCategory;
		protected System.Web.UI.WebControls.Label lblFisPeriod;
		protected System.Web.UI.WebControls.TextBox txtFisPeriod;
		protected System.Web.UI.WebControls.Label lblFirms;
		protected System.Web.UI.WebControls.DropDownList drpFirms;


		/// <summary>
		/// Holds an empty ConsolidateArguments until the host page replaces it through
		/// CnsldArguments.
		/// </summary>
		private ConsolidateArguments arg = new ConsolidateArguments();
		public ConsolidateArguments CnsldArguments
		{
			get { return arg;}
			set {arg = value;}
		}
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (! IsPostBack)
			{
				// NoWorkParamsException is passed up to the page; any other exception is dropped,
				// leaving the fields filled before it was raised.
				try
				{
					txtSampleName.Text = arg.SampleName;
					txtCategory.Text = arg.CategoryName;
					txtFisPeriod.Text = arg.ReportPeriod;
					txtParentFirm.Text = arg.ParentFirmName;
					// Each entry of FirmNameList becomes one item, with the name used as both text
					// and value.
					for(int i = 0; i < arg.FirmNameList.Length; i++)
					{
						drpFirms.Items.Add(arg.FirmNameList[i]);
					}
				}
				catch (NoWorkParamsException ex)
				{
					throw ex;
				}
				catch (Exception)
				{}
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
			lblMsgStyleError = new Style();
			lblMsgStyleError.CssClass = "LabelMessageError";
			lblMsgStyleInfo = new Style();
			lblMsgStyleInfo.CssClass = "LabelMessageInfo";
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
