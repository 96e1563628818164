/*
 * Lets the user pick which reporting firms to audit for a sample and period passed in the query
 * string from ExecAudit.aspx. InitTreeListSelect fills a list of the firms reporting for that
 * sample and period, plus a firm-category tree matched against those firms. btnAudit_Click then
 * runs the audit over the firms moved to the right-hand side.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Web.UI;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.WebControls;
using SELSARO.HBBB.Web.common;


namespace U8HBBB_860.HBBB.aspx.Audit
{
	public class SelectFirms : PageBase
	{
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeListSelect1;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Button btnAudit;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label Label2;
        
		#region 页面加载
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!Page.IsPostBack) 
			{
				InitTreeListSelect();
			}
		}
		#endregion

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			this.btnAudit.Click += new System.EventHandler(this.btnAudit_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void InitTreeListSelect()
		{
			string strID = Request["SampleID"];
			string period = Request["Period"];
			string connString = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
            
			ReportStateSystem reportState = new ReportStateSystem(connString);
			
			// The left list shows ReportFirmName and posts ReportFirmCode for each row of the
			// ReportFirmList table.
			ReportFirmListData reportFirmList = reportState.GetReportFirmList(strID,period);
			//框架层定义
			TreeListSelect1.DataLeftListText = "ReportFirmName";
			TreeListSelect1.DataLeftListValue = "ReportFirmCode";
			TreeListSelect1.DataSourceLeftList = reportFirmList.Tables["ReportFirmList"];

			FirmSortSystem fs = new FirmSortSystem(connString);
			// The full category tree, including other firms, is matched against reportFirmList on
			// ReportFirmCode to build the tree data.
			FirmSortData dataForTree = fs.GetNodeInList(
				fs.GetAllNodeIncludeOtherFirmList(), 
				reportFirmList, 
				"ReportFirmCode");
     
			TreeListSelect1.DataSourceTree =FirmSortSystem.GetFirmSortTreeViewBuilder(dataForTree);			
			TreeListSelect1.DataBind();
		}

		#region 审核操作
		private void btnAudit_Click(object sender, System.EventArgs e)
		{
			string strID = Request["SampleID"];
			string period = Request["Period"];
			string reportType = Request["ReportType"];
			string firmCodeList = TreeListSelect1.GetRightValues();

			// An empty selection shows a message and runs no audit.
			if (firmCodeList == null || "".Equals(firmCodeList))
			{
				MessageLabel.Text =  "请选择审核范围！";
				return;
			}

			AuditResultSystem auditResultSystem = new AuditResultSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			string str = TreeListSelect1.GetRightValues(); 
			// The selected codes come back as one comma-separated string, for example "A01,B02",
			// which splits into two firm codes.
			string[] reportFirmCodeList = str.Split(Convert.ToChar(",",System.Globalization.CultureInfo.InvariantCulture));

			// Deal type "C" and an empty category are passed, and only a null result shows the
			// completion message.
			if(auditResultSystem.ExecAudit( strID, period, reportType, reportFirmCodeList, "C","") == null)
			{
				MessageLabel.Text = "审核已完成，请到审核结果查询页面查看结果！";
			}
		
	
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			// Goes back to ExecAudit.aspx with no query string.
			Response.Redirect("ExecAudit.aspx");
		}

	}
}
