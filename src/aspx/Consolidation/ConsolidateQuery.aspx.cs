/*
 * Query page where the user picks report sheets of the current sample and opens the consolidated
 * result in a new window. Each Page_Load first shows an error-style warning if the user's work
 * plan, elimination work plan or devolve data has changed. It then reloads the consolidation
 * arguments, passes them to the ConsolidateParas control, and on the first request only fills the
 * dual list box with the sample's sheets. When there is no work plan, it redirects to
 * WorkParaMain.aspx. btnAccept_Click builds the query string for ConsolidateResult.aspx from arg
 * and the chosen sheets.
 */
using System;
using System.Data;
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
using WorkParaStatus = SELSARO.HBBB.Common.Enum.InstanceEnum.WorkParaStatus;

namespace SELSARO.HBBB.Web.aspx.Consolidation
{
	/// <summary>
	/// 选择合并样表用户界面
	/// </summary>
	public  class ConsolidateQuery : PageBase
	{
		#region Web控件
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblRptStyle;
		protected System.Web.UI.WebControls.DropDownList drpRptStyle;
		protected System.Web.UI.WebControls.Label lblCadidateRpts;
		protected System.Web.UI.WebControls.Label lblSelectedRpts;
		protected SELSARO.HBBB.WebControls.DualListBox rptList;
		protected System.Web.UI.WebControls.Label lblTitle;
		#endregion
		#region 辅助变量
		private ConsolidateSystem cnsSystem;
		protected ConsolidateParas ConsolidateParas;
		private Style lblMsgStyleInfo;
		private Style lblMsgStyleError;
		protected System.Web.UI.WebControls.Button btnAccept;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Reloaded by every Page_Load, which runs before btnAccept_Click on a postback, so the
		/// click handler uses the arguments loaded in the same request.
		/// </summary>
		private ConsolidateArguments arg;
		private ResourceManager resMgr=HBBBResources.HBBBRes().HBBBResMgr;
		#endregion

		private DataSet rptData;
		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Cleared on each request so a message from an earlier postback does not carry over.
			lblMessage.Text = "";

			//变更校验
			WorkParaStatus workChanged=new ConsolidateWorkParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).IsChangeWorkPara(GetSessionStringValue(SESSION_FIRMCODE),GetSessionStringValue(SESSION_USERCODE));
			// Only these three statuses show a warning; any other status leaves the label empty,
			// and loading continues in every case.
			if(workChanged== WorkParaStatus.EliminationWorkParaModified)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text= resMgr.GetString("Info.UserEliminationWorkParaIsModified");
			}
			else if(workChanged==WorkParaStatus.WorkParaModified)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text=resMgr.GetString("Info.UserEliminationWorkDataIsModified");
			}
			else if(workChanged==WorkParaStatus.DevolveModified)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text=resMgr.GetString("Info.DevolveModified");

			}

			cnsSystem = new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

			try
			{
				arg = cnsSystem.GetConsolidateArguments(GetSessionStringValue(SESSION_USERCODE));
				arg.UserCode = GetSessionStringValue(SESSION_USERCODE);
				arg.UserName = GetSessionStringValue(SESSION_USERNAME);
				arg.DealFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				arg.DealFirmName = GetSessionStringValue(SESSION_FIRMNAME);

				// Assigned here because the user control's Load runs after the page's Load and
				// reads these arguments on its first request.
				this.ConsolidateParas.CnsldArguments=arg;

				if(!this.Page.IsPostBack)
				{
					// Each sheet shows SName, and its SheetAttribID is the value that
					// GetRightValues later returns.
					rptData = cnsSystem.GetConsolidateSheetIDBySampleID(arg.SampleID);
					rptList.DataLeftBoxText="SName";
					rptList.DataLeftBoxValue="SheetAttribID";
					rptList.DataLeftBoxMember=rptData.Tables[0].TableName;
					rptList.DataSource = rptData;
					rptList.DataBind();
				}
			}
			catch (NoWorkParamsException)
			{
				try
				{
					// Passing false keeps Redirect from ending the current response, so the rest
					// of the page lifecycle still runs.
					Response.Redirect("../ConsolidateSort/WorkParaMain.aspx",false);
				}
				catch (Exception ee1)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = ee1.Message;
				}
			}
			catch (Exception ex)
			{
				// Any other failure while loading is shown as text in the error style.
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}
		#endregion
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			this.FunctionCode = "ConsolidateQuery";	//选择合并样表页面
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
			// Styles applied to lblMessage for warnings and errors.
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
			this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region btnAccept_Click
		private void btnAccept_Click(object sender, System.EventArgs e)
		{
			try
			{
				string sheetId=string.Empty;
				string reportName=string.Empty;
				string version=string.Empty;

				string strParam="SampleID="+arg.SampleID.ToString();
				strParam+="&Period="+Server.UrlEncode(arg.FisPeriod);

				// Values of the sheets moved to the right-hand box; null or empty means none was
				// chosen, and the exception below turns into a message instead of opening a
				// window.
				sheetId=rptList.GetRightValues();
				
				//未选择样表验证
				if(sheetId==null||sheetId==string.Empty)
				{
					throw new Exception("未选择样表，请选择样表后查询！");
				}
				strParam+="&SheetID="+Server.UrlEncode(sheetId);
				
				// The report name is looked up from the sample and the chosen sheet values and
				// added URL-encoded.
				reportName=cnsSystem.GetSheetNameByID(arg.SampleID,sheetId);
				strParam+="&ReportName="+Server.UrlEncode(reportName);

				// If the selected style matches neither text, version stays empty and is sent as
				// Version= with no value.
				if(this.drpRptStyle.SelectedItem.Value=="合并报表")
					version=VersionHelper.GetVersion(arg.CategoryID,VersionEnum.Consolidate);
				else if(this.drpRptStyle.SelectedItem.Value=="调整表")
					version=VersionHelper.GetVersion(arg.CategoryID,VersionEnum.Adjust);
                
				strParam+="&Version="+version;
				strParam+="&Type=C";
				strParam+="&DealFirm="+Server.UrlEncode(arg.DealFirmName);
				strParam+="&FisPeriod="+Server.UrlEncode(arg.ReportPeriod);
				strParam+="&SampleName="+Server.UrlEncode(arg.SampleName);
				// The written script opens ConsolidateResult.aspx with the built parameters in a
				// new browser window that has no address bar, menu bar or toolbar.
				Response.Write("<script language=\"javascript\">window.open(\"ConsolidateResult.aspx?"+strParam+"\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
			}
			catch (Exception ex)
			{
				// Every failure here, including no sheet chosen, appears in the error style and no
				// window is opened.
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = ex.Message;
			}
		}
		#endregion
	}
}
