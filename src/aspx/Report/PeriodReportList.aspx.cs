/*
 * Shows a paged grid of report-state rows for one sample and the firm held in the session, and
 * lets the user delete a row's data or move it to another reporting state. OnInit builds the
 * grid's columns and attaches the paging and item-command handlers on every request, because these
 * columns are added in code. Page_Load runs only on the first request: it fills the header labels,
 * binds the first page, and saves SampleID, SampleGUID and the firm code through SetAssistantData
 * for later postbacks. Each paging handler asks ReportStateSystem for one zero-based page,
 * recomputes the page count from the returned total and rebinds. A row's state code, 0 to 7,
 * decides which icon, text and script each action column shows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Exceptions;
using SELSARO.HBBB.Web.modules.component;

using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// Page class that uses the inherited session access, page tips and the
	/// SetAssistantData/GetAssistantData store to carry values between requests.
	/// </summary>
	public class PeriodReportList : PageBase
	{
		// 常量定义
		private const string DAY = "日报";
		/// <summary>
		/// YEAR through MONTH, together with DAY above, are the labels GetTypeName returns for the
		/// period-type codes.
		/// </summary>
		private const string YEAR = "年报";
		private const string HALFYEAR = "半年报";
		private const string QUARTER = "季报";
		private const string MONTH = "月报";
		private const string DELETEOK = "删除成功";
		private const string MODIFYOK = "更改成功";
		private const string DELETEFALSE = "删除失败";
		private const string DELETEREPORT = "删除填报";
		private const string MODIFYREPORT = "更改填报";
		private const string AUDIT = "填报审核";
		private const string AUDITPASS = "设置审核通过";
		private const string AUTIT_AFFIRM = "你确认审核通过了吗！";
		private const string NOAUDIT = "不能进行审核操作！";
		private const string NODELETEREPORT = "不能删除填报";
		private const string NOMODIFYREPORT = "不能更改填报";
		private const string DELETE_AFFIRM = "你确认要删除填报吗？";
		private const string MODIFY_AFFIRM = "你确认要更改填报吗？";
		private const string APPLYCANCEL_AFFIRM = "确定要申请取消上报？";
		private const string NOTAPPLYCANCEL = "不能更改状态";
		/// <summary>
		/// IS_ASSIGN through NOTMOVE are the display names for state codes 0 to 7, in that order,
		/// in the state map built by InitializeTable. ItemCommand compares a row's State text
		/// against these names, so changing one of them changes which rows can be deleted or moved.
		/// </summary>
		private const string IS_ASSIGN = "未填报";
		private const string REPORT = "已填报";
		private const string NO_PASS = "审核未通过";
		private const string PASS = "已上报";
		private const string CANCEL = "取消上报";
		private const string FORCE= "强制上报";
		private const string APPLYCANCEL = "申请取消上报";
		private const string NOTMOVE = "已封账";
		private const string FIRMOFREPORT = "填报公司";
		private const string OPERATE = "操作";
		private const string PRRIOD = "期间";
		private const string DEALSTATE = "处理状态";
		private const string EXECREPORT = "执行上报";
		private const string NOEXECREPORT = "不可以执行上报！";

		/// <summary>
		/// Decides the flag passed to RetrievePeriodReportStateList and whether the reporting-firm
		/// column is added. It starts false and is set from AnalyseFirmSystem in InitializeTable on
		/// every request, before any paging handler reads it.
		/// </summary>
		protected bool isAnalyseFirm = false;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label lblAssignFirmName;
		protected System.Web.UI.WebControls.Label lblSType;
		protected SELSARO.HBBB.Web.modules.component.TableCtl UC_PeriodReportList;
		protected System.Web.UI.WebControls.Label lblSampleType;
		protected System.Web.UI.WebControls.Label lblSampleN;
		protected System.Web.UI.WebControls.Label lblAssignFirm;

		/// <summary>
		/// Runs after OnInit, so the columns already exist when the first page is bound here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.FunctionCode = "PeriodReportList";				
			// Header labels and the initial bind happen only on the first request; later requests
			// rebind through the paging and command handlers.
			if(!IsPostBack)
			{
				// SampleID comes from the query string and is parsed with int.Parse, so a missing
				// or non-numeric value throws before anything is shown.
				string sSampleID = HBBBString.Trim(Request["SampleID"]);
				SampleAttribSystem sys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				// Each of these three lines calls GetSampleAttribByID again and reads the first
				// row of the SampleAttrib table, so the sample must exist or indexing Rows[0]
				// fails.
				string sSampleGUID = HBBBString.ToString(((DataSet)sys.GetSampleAttribByID(int.Parse(sSampleID))).Tables["SampleAttrib"].Rows[0]["SampleGuid"]);
				string sSName = HBBBString.ToString(((DataSet)sys.GetSampleAttribByID(int.Parse(sSampleID))).Tables["SampleAttrib"].Rows[0]["SName"]);
				string sCreateFirmName = HBBBString.ToString(((DataSet)sys.GetSampleAttribByID(int.Parse(sSampleID))).Tables["SampleAttrib"].Rows[0]["CreateFirmName"]);
				string sSType = HBBBString.Trim(Request["SType"]);
				string sFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				// GetInitializeData, the paging handlers and ItemCommand read the sample ID back
				// from this store under the "PeriodReportList" key.
				this.SetAssistantData("PeriodReportList","SampleID",sSampleID);
				this.SetAssistantData("PeriodReportList","SampleGUID",sSampleGUID);
				this.SetAssistantData("PeriodReportList", "SessionFirmCode", sFirmCode);

				lblSampleName.Text = sSName;
				lblAssignFirmName.Text = sCreateFirmName;
				lblSType.Text = GetTypeName(sSType);
				GetInitializeData();
				
			}
		}

		/// <summary>
		/// Fetches page index 0 for the session firm, sample and period type, resets the page count
		/// and current page through InitIndex, and binds the result. Page_Load, First and both
		/// successful ItemCommand branches call it, so each of them returns the grid to its first
		/// page.
		/// </summary>
		private void GetInitializeData()
		{
			string sFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			
			string sSType = HBBBString.Trim(Request["SType"]);
			string sSampleID = GetAssistantData("PeriodReportList","SampleID");

			int recordcount = 0;
			ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The fifth argument is a zero-based page index. recordcount comes back by ref as the
			// total row count that SetPageCount divides into pages.
			ReportStateData dt = sys.RetrievePeriodReportStateList(sFirmCode,sSampleID,sSType,this.isAnalyseFirm,0,ref recordcount);
			InitIndex(recordcount); 
			UC_PeriodReportList.DataSource = dt;
			UC_PeriodReportList.DataMember = "ReportState";
			UC_PeriodReportList.DataBind();
		}

		/// <summary>
		/// Builds the grid columns and attaches the paging and item-command handlers. OnInit calls
		/// it on each request because columns added in code are not kept by the page between
		/// requests.
		/// </summary>
		private void InitializeTable()
		{
			string sSampleID = Request["SampleID"];

			SampleAttribSystem sys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			string sSampleGUID = HBBBString.ToString(((DataSet)sys.GetSampleAttribByID(int.Parse(sSampleID))).Tables["SampleAttrib"].Rows[0]["SampleGuid"]);
			string sFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			ReportSystem sysFirm = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			AnalyseFirmSystem af = new AnalyseFirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Set here rather than in Page_Load so the value is also ready on postbacks, when the
			// paging handlers pass it to RetrievePeriodReportStateList.
			this.isAnalyseFirm = af.IsAnalyseFirm(sFirmCode);
			// Each paging button of the table control maps to one handler below; ItemCommand
			// receives the Delete and ApplyCancel commands raised from rows.
			UC_PeriodReportList.OnPagingFirstHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFirstHandler(First);
			UC_PeriodReportList.OnPagingFrontHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFrontHandler(Front);
			UC_PeriodReportList.OnPagingNextHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingNextHandler(Next);
			UC_PeriodReportList.OnPagingLastHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingLastHandler(Last);
			UC_PeriodReportList.OnPagingTurnToHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingTurnToHandler(GoTo);
			UC_PeriodReportList.OnItemCommandHandler +=new SELSARO.HBBB.Web.modules.component.TableCtl.ItemCommandHandler(ItemCommand);

			TemplateColumn dtplDelete;
			// Flat list read in groups of four per state code: the code, the icon path and two
			// texts. Codes 0, 1, 2 and 4 get the delete text and the confirmation question; codes
			// 3, 5, 6 and 7 get the cannot-delete text in both places. These deletable codes match
			// the state names ItemCommand accepts before deleting.
			ArrayList DeleteBinds = new ArrayList();
			DeleteBinds.Add("0");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(DELETEREPORT);
			DeleteBinds.Add(DELETE_AFFIRM);
			DeleteBinds.Add("1");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(DELETEREPORT);
			DeleteBinds.Add(DELETE_AFFIRM);
			DeleteBinds.Add("2");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(DELETEREPORT);
			DeleteBinds.Add(DELETE_AFFIRM);
			DeleteBinds.Add("3");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add("4");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(DELETEREPORT);
			DeleteBinds.Add(DELETE_AFFIRM);
			DeleteBinds.Add("5");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add("6");
			DeleteBinds.Add("../../../Image/hbbb/Table/DELETE.gif");
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add("7");
			DeleteBinds.Add("../../../Image/hbbb/Table/Employ.gif");
			DeleteBinds.Add(NODELETEREPORT);
			DeleteBinds.Add(NODELETEREPORT);
			// The bound "State" field selects the group. dtplDelete is reused for every column
			// added below, and each reassignment refers to the column just added.
			dtplDelete = UC_PeriodReportList.AddMultiStateColumn(DeleteBinds,"Delete");
			((MultiStateColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "State";

			
			// State is a value type here, since array elements are filled without being created.
			// Any member left unassigned keeps its default, so entry 7 has no EventName or
			// ScriptBlock and shows only its icon.
			SELSARO.HBBB.Web.modules.component.State[] UpdateStates = new SELSARO.HBBB.Web.modules.component.State[8];
			UpdateStates[0].Value = "0";
			UpdateStates[0].Enabled = true;
			UpdateStates[0].ToolTip = MODIFYREPORT;
			UpdateStates[0].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[0].EventName = "OnClick";
			// Codes 0, 1, 2 and 4 open TempCell.htm in a new window with Type=M. The sample ID and
			// GUID are fixed when the table is built, while %SurfaceID% and %STimeStamp% stay as
			// literal tokens in the script text; those row values are bound in the hidden columns
			// at the end. return false stops the click's default action.
			UpdateStates[0].ScriptBlock =  "javascript:window.open('TempCell.htm?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&SampleGUID=" + sSampleGUID + "&STimeStamp=%STimeStamp%&Type=M','_blank');return false;";
			UpdateStates[1].Value = "1";
			UpdateStates[1].Enabled = true;
			UpdateStates[1].ToolTip = MODIFYREPORT;
			UpdateStates[1].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[1].EventName = "OnClick";
			UpdateStates[1].ScriptBlock =  "javascript:window.open('TempCell.htm?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&SampleGUID=" + sSampleGUID + "&STimeStamp=%STimeStamp%&Type=M','_blank');return false;";
			UpdateStates[2].Value = "2";
			UpdateStates[2].Enabled = true;
			UpdateStates[2].ToolTip = MODIFYREPORT;
			UpdateStates[2].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[2].EventName = "OnClick";
			UpdateStates[2].ScriptBlock =  "javascript:window.open('TempCell.htm?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&SampleGUID=" + sSampleGUID + "&STimeStamp=%STimeStamp%&Type=M','_blank');return false;";
			UpdateStates[3].Value = "3";
			UpdateStates[3].Enabled = true;
			UpdateStates[3].ToolTip = NOMODIFYREPORT;
			UpdateStates[3].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[3].EventName = "OnClick";
			// Codes 3, 5 and 6 (PASS, FORCE, APPLYCANCEL in the state map) show an alert instead
			// of opening the editor.
			UpdateStates[3].ScriptBlock = "javascript:alert('不能更改填报');";
			UpdateStates[4].Value = "4";
			UpdateStates[4].Enabled = true;
			UpdateStates[4].ToolTip = MODIFYREPORT;
			UpdateStates[4].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[4].EventName = "OnClick";
			UpdateStates[4].ScriptBlock =  "javascript:window.open('TempCell.htm?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&SampleGUID=" + sSampleGUID + "&STimeStamp=%STimeStamp%&Type=M','_blank');return false;";
			UpdateStates[5].Value = "5";
			UpdateStates[5].Enabled = true;
			UpdateStates[5].ToolTip = NOMODIFYREPORT;
			UpdateStates[5].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[5].EventName = "OnClick";
			UpdateStates[5].ScriptBlock = "javascript:alert('不能更改填报');";
			UpdateStates[6].Value = "6";
			UpdateStates[6].Enabled = true;
			UpdateStates[6].ToolTip = NOMODIFYREPORT;
			UpdateStates[6].ImageUrl = "../../../image/hbbb/table/edit.gif";
			UpdateStates[6].EventName = "OnClick";
			UpdateStates[6].ScriptBlock = "javascript:alert('不能更改填报');";
			UpdateStates[7].Value = "7";
			UpdateStates[7].Enabled = true;
			UpdateStates[7].ToolTip = NOMODIFYREPORT;
			UpdateStates[7].ImageUrl = "../../../image/hbbb/table/Employ.gif";
			dtplDelete = UC_PeriodReportList.AddMultiState2Column(UpdateStates,"Update");
			((SELSARO.HBBB.Web.modules.component.MultiStateColumnTemplate2)dtplDelete.ItemTemplate).BindColumnCaption = "State";

			// Only codes 1, 2 and 4 (REPORT, NO_PASS, CANCEL) open the audit page, in the same
			// window, with DealType=A. The other codes show an alert, and code 7 shows only its
			// icon.
			SELSARO.HBBB.Web.modules.component.State[] AuditStates = new SELSARO.HBBB.Web.modules.component.State[8];
			AuditStates[0].Value = "0";
			AuditStates[0].Enabled = true;
			AuditStates[0].ToolTip = NOAUDIT;
			AuditStates[0].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[0].EventName = "OnClick";
			AuditStates[0].ScriptBlock = "javascript:alert('不能进行审核操作！');";
			AuditStates[1].Value = "1";
			AuditStates[1].Enabled = true;
			AuditStates[1].ToolTip = AUDIT;
			AuditStates[1].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[1].EventName = "OnClick";
			AuditStates[1].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=A','_self');return false;";
			AuditStates[2].Value = "2";
			AuditStates[2].Enabled = true;
			AuditStates[2].ToolTip = AUDIT;
			AuditStates[2].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[2].EventName = "OnClick";
			AuditStates[2].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=A','_self');return false;";
			AuditStates[3].Value = "3";
			AuditStates[3].Enabled = true;
			AuditStates[3].ToolTip = NOAUDIT;
			AuditStates[3].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[3].EventName = "OnClick";
			AuditStates[3].ScriptBlock = "javascript:alert('不能进行审核操作！');";
			AuditStates[4].Value = "4";
			AuditStates[4].Enabled = true;
			AuditStates[4].ToolTip = AUDIT;
			AuditStates[4].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[4].EventName = "OnClick";
			AuditStates[4].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=A','_self');return false;";
			AuditStates[5].Value = "5";
			AuditStates[5].Enabled = true;
			AuditStates[5].ToolTip = NOAUDIT;
			AuditStates[5].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[5].EventName = "OnClick";
			AuditStates[5].ScriptBlock = "javascript:alert('不能进行审核操作！');";
			AuditStates[6].Value = "6";
			AuditStates[6].Enabled = true;
			AuditStates[6].ToolTip = NOAUDIT;
			AuditStates[6].ImageUrl = "../../../image/hbbb/table/Audit.gif";
			AuditStates[6].EventName = "OnClick";
			AuditStates[6].ScriptBlock = "javascript:alert('不能进行审核操作！');";
			AuditStates[7].Value = "7";
			AuditStates[7].Enabled = true;
			AuditStates[7].ToolTip = NOAUDIT;		
			AuditStates[7].ImageUrl = "../../../image/hbbb/table/Employ.gif";
			dtplDelete = UC_PeriodReportList.AddMultiState2Column(AuditStates,"Audit");
			((SELSARO.HBBB.Web.modules.component.MultiStateColumnTemplate2)dtplDelete.ItemTemplate).BindColumnCaption = "State";

			// Codes 1, 2 and 4 open the same audit page with DealType=R. Codes 3 and 5 use the
			// Checkout icon and the apply-cancel text. Codes 0, 6 and 7 say the state cannot be
			// changed.
			SELSARO.HBBB.Web.modules.component.State[] ApplyCancelStates = new SELSARO.HBBB.Web.modules.component.State[8];
			ApplyCancelStates[0].Value = "0";
			ApplyCancelStates[0].Enabled = true;
			ApplyCancelStates[0].ToolTip = NOTAPPLYCANCEL;
			ApplyCancelStates[0].ImageUrl = "../../../image/hbbb/table/Employ.gif";
			ApplyCancelStates[0].EventName = "OnClick";
			ApplyCancelStates[0].ScriptBlock = "javascript:alert('不能更改状态');";
			ApplyCancelStates[1].Value = "1";
			ApplyCancelStates[1].Enabled = true;
			ApplyCancelStates[1].ToolTip = EXECREPORT;
			ApplyCancelStates[1].ImageUrl = "../../../image/hbbb/table/Apply.gif";
			ApplyCancelStates[1].EventName = "OnClick";
			ApplyCancelStates[1].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=R','_self');return false;";
			ApplyCancelStates[2].Value = "2";
			ApplyCancelStates[2].Enabled = true;
			ApplyCancelStates[2].ToolTip = EXECREPORT;
			ApplyCancelStates[2].ImageUrl = "../../../image/hbbb/table/Apply.gif";
			ApplyCancelStates[2].EventName = "OnClick";
			ApplyCancelStates[2].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=R','_self');return false;";
			ApplyCancelStates[3].Value = "3";
			ApplyCancelStates[3].Enabled = true;
			ApplyCancelStates[3].ToolTip = APPLYCANCEL;
			// For PASS and FORCE rows, the state change is made by ItemCommand's ApplyCancel
			// branch, which sets code 6.
			ApplyCancelStates[3].ImageUrl = "../../../image/hbbb/table/Checkout.gif";
			ApplyCancelStates[3].EventName = "OnClick";
			ApplyCancelStates[3].ScriptBlock = "javascript:alert('申请取消上报');";
			ApplyCancelStates[4].Value = "4";
			ApplyCancelStates[4].Enabled = true;
			ApplyCancelStates[4].ToolTip = EXECREPORT;
			ApplyCancelStates[4].ImageUrl = "../../../image/hbbb/table/Apply.gif";
			ApplyCancelStates[4].EventName = "OnClick";
			ApplyCancelStates[4].ScriptBlock =  "javascript:window.open('../Audit/AuditResultForReportFirm.aspx?SampleID=" + sSampleID + "&SurfaceID=%SurfaceID%&StateStamp=%STimeStamp%&DealType=R','_self');return false;";
			ApplyCancelStates[5].Value = "5";
			ApplyCancelStates[5].Enabled = true;
			ApplyCancelStates[5].ToolTip = APPLYCANCEL;
			ApplyCancelStates[5].ImageUrl = "../../../image/hbbb/table/Checkout.gif";
			ApplyCancelStates[5].EventName = "OnClick";
			ApplyCancelStates[5].ScriptBlock = "javascript:alert('申请取消上报');";
			ApplyCancelStates[6].Value = "6";
			ApplyCancelStates[6].Enabled = true;
			ApplyCancelStates[6].ToolTip = NOTAPPLYCANCEL;
			ApplyCancelStates[6].ImageUrl = "../../../image/hbbb/table/Employ.gif";
			ApplyCancelStates[6].EventName = "OnClick";
			ApplyCancelStates[6].ScriptBlock = "javascript:alert('不能更改状态');";
			ApplyCancelStates[7].Value = "7";
			ApplyCancelStates[7].Enabled = true;
			ApplyCancelStates[7].ToolTip = NOTAPPLYCANCEL;
			ApplyCancelStates[7].ImageUrl = "../../../image/hbbb/table/Employ.gif";
			dtplDelete = UC_PeriodReportList.AddMultiState2Column(ApplyCancelStates,"ApplyCancel");
			((SELSARO.HBBB.Web.modules.component.MultiStateColumnTemplate2)dtplDelete.ItemTemplate).BindColumnCaption = "State";

			// Period column: it shows the row's TypeName as a link to TempCell.htm in a new
			// window. The row's SurfaceID and STimeStamp are the identifying arguments, and the
			// fixed sample arguments plus Type=S are appended.
			dtplDelete = UC_PeriodReportList.AddHyperLinkDataColumn(PRRIOD,"../../aspx/Report/TempCell.htm");
			((HyperLinkDataColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "TypeName";
			((HyperLinkDataColumnTemplate)dtplDelete.ItemTemplate).IdentityColumnCaptions = new string[2] {"SurfaceID","STimeStamp"};
			((HyperLinkDataColumnTemplate)dtplDelete.ItemTemplate).AppendArgument = "SampleID=" + sSampleID + "&SampleGuid=" + sSampleGUID + "&Type=S";
			((HyperLinkDataColumnTemplate)dtplDelete.ItemTemplate).Target = "_blank";

			// The reporting firm's name column is added only when the session firm is an analyse
			// firm.
			if(isAnalyseFirm)
			{
				dtplDelete = UC_PeriodReportList.AddDataColumn(FIRMOFREPORT);
				((DataColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "ReportFirmName";
			}
			
			// Pairs of code and display name. For example, the DEALSTATE column shows REPORT for a
			// row whose State is "1" and NOTMOVE for "7".
			string[] states = {"0",IS_ASSIGN,"1",REPORT,"2",NO_PASS,"3",PASS,"4",CANCEL,"5",FORCE,"6",APPLYCANCEL,"7",NOTMOVE};
			dtplDelete = UC_PeriodReportList.AddDataColumn(DEALSTATE, states);
			((DataColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "State";

			// These hidden columns keep SurfaceID and STimeStamp in each row so ItemCommand can
			// read them back with FindControl.
			dtplDelete = UC_PeriodReportList.AddDataColumn("");
			((DataColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "SurfaceID";
			dtplDelete.Visible = false;
			dtplDelete = UC_PeriodReportList.AddDataColumn("");
			((DataColumnTemplate)dtplDelete.ItemTemplate).BindColumnCaption = "STimeStamp";
			dtplDelete.Visible = false;
			// SurfaceID is the identity field the table control uses for each row.
			UC_PeriodReportList.IdentityColumnCaption = "SurfaceID";
		}

		/// <summary>
		/// Reloads page index 0 through GetInitializeData, which also recomputes the page count.
		/// </summary>
		private void First(object sender,System.EventArgs e)
		{
			GetInitializeData();
		}

		/// <summary>
		/// Does nothing while the current page is 1 or lower.
		/// </summary>
		private void Front(object sender,System.EventArgs e)
		{
			if( UC_PeriodReportList.CurrentPageNo > 1 )
			{
				ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				int recordcount = 0;
				string sFirm = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
				string sStype = HBBBString.Trim(Request["SType"]);
				string sSampleID = GetAssistantData("PeriodReportList","SampleID");
				// The prefix decrement changes CurrentPageNo before the call, and the -1 turns the
				// new one-based number into a zero-based index. From page 3, CurrentPageNo becomes
				// 2 and index 1 is fetched.
				ReportStateData dt = sys.RetrievePeriodReportStateList(sFirm,sSampleID,sStype,this.isAnalyseFirm,--UC_PeriodReportList.CurrentPageNo-1,ref recordcount);
				SetPageCount(recordcount); 
				UC_PeriodReportList.DataSource = dt;
				UC_PeriodReportList.DataBind();
			}
		}

		/// <summary>
		/// Does nothing once the current page has reached PageCount.
		/// </summary>
		private void Next(object sender,System.EventArgs e)
		{
			ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int recordcount = 0;
			if( UC_PeriodReportList.CurrentPageNo < UC_PeriodReportList.PageCount)
			{
				string sFirm = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
				string sStype = HBBBString.Trim(Request["SType"]);
				string sSampleID = GetAssistantData("PeriodReportList","SampleID");
				// From page 2, CurrentPageNo becomes 3 and index 2 is fetched.
				ReportStateData dt = sys.RetrievePeriodReportStateList(sFirm,sSampleID,sStype,this.isAnalyseFirm,++UC_PeriodReportList.CurrentPageNo-1,ref recordcount);
				SetPageCount(recordcount); 
				UC_PeriodReportList.DataSource = dt;
				UC_PeriodReportList.DataBind();
			}
		}

		private void Last(object sender,System.EventArgs e)
		{
			ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int recordcount = 0;
			string sFirm = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
			string sStype = HBBBString.Trim(Request["SType"]);
			string sSampleID = GetAssistantData("PeriodReportList","SampleID");
			// The index comes from the PageCount already held by the control. SetPageCount then
			// refreshes that count from the new total, and CurrentPageNo is set from the refreshed
			// value. With 45 rows at 20 per page, index 2 is fetched and the current page becomes
			// 3.
			ReportStateData dt = sys.RetrievePeriodReportStateList(sFirm,sSampleID,sStype,this.isAnalyseFirm,UC_PeriodReportList.PageCount-1,ref recordcount);
			SetPageCount(recordcount); 
			UC_PeriodReportList.CurrentPageNo = UC_PeriodReportList.PageCount;
			UC_PeriodReportList.DataSource = dt;
			UC_PeriodReportList.DataBind();
		}

		/// <summary>
		/// Each navigation bar has its own GotoIndex. The larger of the two is taken as the
		/// requested page, and the bottom bar wins on a tie.
		/// </summary>
		private void GoTo(object sender,System.EventArgs e)
		{
			int indexTop = UC_PeriodReportList.NavigationBarTop.GotoIndex;
			int indexButtom = UC_PeriodReportList.NavigationBarButtom.GotoIndex;
			ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int recordcount = 0;
			string sFirm = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
			string sStype = HBBBString.Trim(Request["SType"]);
			string sSampleID = GetAssistantData("PeriodReportList", "SampleID");
			if (indexTop > indexButtom)
			{
				// A page outside 1 to PageCount is ignored, and the grid stays as it is.
				if( indexTop>0 && indexTop<=UC_PeriodReportList.PageCount )				
				{
					ReportStateData dt = sys.RetrievePeriodReportStateList(sFirm,sSampleID,sStype,this.isAnalyseFirm,indexTop-1,ref recordcount);
					SetPageCount(recordcount); 
					UC_PeriodReportList.CurrentPageNo = indexTop;
					UC_PeriodReportList.DataSource = dt;
					UC_PeriodReportList.DataBind();
				}
			}
			else
			{
				if( indexButtom>0 && indexButtom<=UC_PeriodReportList.PageCount )				
				{
					ReportStateData dt = sys.RetrievePeriodReportStateList(sFirm,sSampleID,sStype,this.isAnalyseFirm,indexButtom-1,ref recordcount);
					SetPageCount(recordcount); 
					UC_PeriodReportList.CurrentPageNo = indexButtom;
					UC_PeriodReportList.DataSource = dt;
					UC_PeriodReportList.DataBind();
				}
			}
		}

		/// <summary>
		/// With zero rows the page count is 0 and the current page is set to 0; otherwise the
		/// current page starts at 1.
		/// </summary>
		private void InitIndex(int RowCount)
		{
			int PageIndex = SetPageCount(RowCount);
			if( PageIndex == 0 )
			{
				SetPageNo(0);
				return;
			}
			else
				SetPageNo(1);
		}

		/// <summary>
		/// LineNumPerPage is read from the system parameters on every call.
		/// </summary>
		private int SetPageCount(int RowCount)
		{
			HBBBSysParaSystem sys = new HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));	
			int LinePerPage = sys.LineNumPerPage;
			// Rounds up so a partly filled last page counts. For example, 45 rows at 20 per page
			// gives 2.25, so 3 pages; 0 rows gives 0 pages.
			int PageCount = (int)System.Math.Ceiling((double)RowCount/(double)LinePerPage);
			UC_PeriodReportList.PageCount = PageCount;
			return PageCount;
		}

		private void SetPageNo(int CurrentNo)
		{
			UC_PeriodReportList.CurrentPageNo = CurrentNo;
		}

		/// <summary>
		/// Maps the SType query value to its label; the match is exact and case-sensitive.
		/// </summary>
		private string GetTypeName(string sType)
		{
			if(sType.Equals("Y"))
				return YEAR;
			else if(sType.Equals("H"))
				return HALFYEAR;
			else if(sType.Equals("S"))
				return QUARTER;
			else if(sType.Equals("M"))
				return MONTH;
			else if(sType.Equals("D"))
				return DAY;
			// Any other code, including an empty one, gives an empty label.
			return "";
		}

		#region 处理表格相关事件
		/// <summary>
		/// Handles the Delete and ApplyCancel row commands. Both read the row's hidden SurfaceID,
		/// STimeStamp and State text, call the business layer, and on success show a tip and rebind
		/// from the first page. A refused state or a false result leaves the grid unchanged and
		/// shows no message.
		/// </summary>
		private void ItemCommand(object source,DataGridCommandEventArgs e)
		{
			if(e.CommandName == "Delete")
			{
				bool result = false;
				string sSurfaceID = HBBBString.Trim(((Label)e.Item.FindControl("SurfaceID")).Text);
				string sSTimeStamp = HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);
				string sSampleID = GetAssistantData("PeriodReportList","SampleID");
				// The State text is compared against display names such as IS_ASSIGN, not numeric
				// codes. For Delete, only rows showing codes 0, 1, 2 or 4 reach DeleteSampleData.
				string sState = HBBBString.Trim(((Label)e.Item.FindControl("State")).Text);
				ReportSystem sys = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				//只有状态为未填报  已填报  审核未通过  取消上报的才能删除
				if(sState.Equals(IS_ASSIGN) || sState.Equals(REPORT) || sState.Equals(NO_PASS) || sState.Equals(CANCEL))
				{
					result = sys.DeleteSampleData(sSampleID,sSurfaceID,sSTimeStamp);
				}

				if(result)
				{
					SetPageTip(DELETEOK);
					GetInitializeData();
				}
			}
			if(e.CommandName == "ApplyCancel")
			{
				bool result = false;
				string sSurfaceID = HBBBString.Trim(((Label)e.Item.FindControl("SurfaceID")).Text);
				string sSTimeStamp = HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);
				string sSampleID = GetAssistantData("PeriodReportList","SampleID");
				string sState = HBBBString.Trim(((Label)e.Item.FindControl("State")).Text);
				ReportStateSystem sys = new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				//只有状态为已上报、强制上报、已填报、取消上报的才能进行操作
				if(sState.Equals(PASS) || sState.Equals(FORCE))
				{
					// PASS or FORCE rows move to code 6, the APPLYCANCEL state.
					sState = "6";
					result = sys.setState(sSampleID,sSurfaceID,sState,sSTimeStamp);
				}
				else if(sState.Equals(REPORT) || sState.Equals(CANCEL))
				{
					// REPORT or CANCEL rows move to code 3, the PASS state. Any other state leaves
					// result false and nothing is changed.
					sState = "3";
					result = sys.setState(sSampleID,sSurfaceID,sState,sSTimeStamp);
				}
				if(result)
				{
					SetPageTip(MODIFYOK);				
					GetInitializeData();
				}
			}
		}
		#endregion

		/// <summary>
		/// Sets FunctionCode and wires Load, then builds the table before base.OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			this.FunctionCode = "ReceiveSampleReportList";
			InitializeComponent();
			// Must run before Page_Load binds data, since binding needs the columns. Building them
			// in OnInit also lets the posted paging and row-command events reach their handlers on
			// postbacks.
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Sets the page ID and attaches Page_Load to the Load event.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
