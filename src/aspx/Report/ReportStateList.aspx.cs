/*
 * Shows the reporting state of each firm for one sample and period, and lets a row be deleted or
 * switched between submitted and cancelled. OnInit builds the grid columns and hooks ItemCommand
 * on every request. Page_Load binds data only on the first request. After that, the search button,
 * the state drop-down and each successful row command rebind through GetInitializeData.
 * GetInitializeData reads SampleID from the query string, sets up the period control, fetches rows
 * filtered by the drop-down, may trim them to permitted firms, and stores SampleID for later
 * postbacks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;

using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;

using System.Data.SqlClient;
using System.Data.SqlTypes; 

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	///报表状态列表
	/// </summary>
	public class ReportStateList : PageBase
	{
		#region 变量定义
		//删除的常量
		private const string DELETEOK = "删除成功";
		//修改的常量
		private const string MODIFYOK = "更改成功";
		//删除
		private const string DELETE = "删除";
		//不能删除
		private const string NOT_DELETE = "不能删除";
		//状态处理
		private const string STATEDEAL = "状态处理";
		//填报公司
		private const string REPORTFIMR = "填报公司";
		//状态
		private const string STATE = "状态";
		//催报
		private const string HURRYREPORT = "催报";
		//强制上报
		private const string FORCEREPORT = "强制上报";
		//删除确认
		private const string DELETE_AFFIRM = "确定要删除吗";
		//不能删除状态提示
		private const string NOT_DELETE_AFFIRM = "对不起，此状态下的填报数据不能删除！";
		//未填报
		private const string IS_ASSIGN = "未填报";
		//已填报
		private const string REPORT = "已填报";
		//审核未通过
		private const string NO_PASS = "审核未通过";
		//审核通过
		private const string PASS = "已上报";
		//取消上报
		private const string CANCEL = "取消上报";
		//强制上报
		private const string FORCE = "强制上报";
		//申请取消上报
		private const string APPLYCANCEL = "申请取消上报";
		//已封账
		private const string NOTMOVE = "已封账";
		//取消确认
		private const string CANCEL_AFFIRM = "您确定要取消上报吗？";
		//强制上报确认
		private const string FORCE_AFFIRM = "您确定要强制上报吗？";
		//不能更改状态
		private const string NO_AFFIRM = "不能更改状态";

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#endregion

		#region 窗体控件声明
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label lblSampleType;
		protected System.Web.UI.WebControls.Label lblPeriod;
		protected System.Web.UI.WebControls.Label lblSampleValue;
		protected System.Web.UI.WebControls.Label lblSampleClass;
		protected System.Web.UI.WebControls.Label StateSelect;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
		/// <summary>
		/// Its selected value picks the query in GetInitializeData: 8 lists rows without a state
		/// filter, and any other number filters by that state code; a non-numeric value makes
		/// Convert.ToInt32 throw.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList DDLStateSelect;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_ReportStateList;
		#endregion

		#region 事件处理
		/// <summary>
		/// Runs after OnInit, so the grid columns and the ItemCommand subscription already exist
		/// here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// FUNCTION CODE 功能代码
			this.FunctionCode = "ReportStateList";

			// Cleared on every request so a message from an earlier postback, which view state
			// would keep, does not linger; event handlers run after Load and can set it again.
			this.MessageLabel.Text = "";

			//载入数据
			if(!IsPostBack)
			{	
				// Only the first request binds here; the null period makes GetInitializeData fall
				// back to the Period query value, and postbacks rebind only through the event
				// handlers.
				this.GetInitializeData(null);
			}
		}

		/// <summary>
		/// 载入报表状态列表数据
		/// </summary>
		/// <param name="period">期间</param>
		private void GetInitializeData(string period)
		{
			string sampleid = HBBBString.Trim(Request["SampleID"]);

			SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			SampleAttribData sampleAttribData = new SampleAttribData();

			// SampleID must be integer text naming an existing sample: int.Parse throws on
			// anything else, and Rows[0] needs at least one SampleAttrib row.
			sampleAttribData = sampleAttribSystem.GetSampleAttribByID(int.Parse(sampleid));
			string sName = HBBBString.ToString(sampleAttribData.Tables["SampleAttrib"].Rows[0]["SName"]);
			string strType = HBBBString.ToString(sampleAttribData.Tables["SampleAttrib"].Rows[0]["SType"]);

			this.periodCtrl.SampleType = strType;

			// Period precedence is an explicit argument first, then a non-empty Period query
			// value; otherwise CurrentTime keeps whatever the control already holds.
			if(period != null)
			{
				this.periodCtrl.CurrentTime = period;
			}
			else
			{
				if(!HBBBString.ToString(Request["Period"]).Equals(""))
				{
					this.periodCtrl.CurrentTime = HBBBString.ToString(Request["Period"]);
				}
			}	

			// A missing time makes the control refresh itself, while a present one must pass the
			// year-width check; on failure the method returns before binding, so the grid keeps
			// its previous rows.
			if (periodCtrl.CurrentTime!=null)
			{
				if(!this.periodCtrl.IsRightYear())			//验证年份宽度是否符合数据库的定义
				{
					this.MessageLabel.Text = "请输入正确的年份！";
					return;
				}
			}
			else	// if periodCtrl.CurrentTime = null
				this.periodCtrl.Refresh();

			lblSampleValue.Text = sName;
			this.lblSampleClass.Text = this.periodCtrl.SampleTypeName;

			ReportStateData rsData = new ReportStateData();

			int StateSeachFlag=Convert.ToInt32(this.DDLStateSelect.SelectedValue);  //状态查询标志
			switch(StateSeachFlag)
			{
				// Example: selecting 8 calls the two-argument overload for every state, while
				// selecting 3 passes the string "3" as the state filter.
				case 8:
					//按单位查询
					rsData = new ReportStateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrieveFirmReportStateList(sampleid, this.periodCtrl.ReturnPeriod);
					break;
				default:
					//按状态查询
					rsData = new ReportStateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrieveFirmReportStateList(sampleid, this.periodCtrl.ReturnPeriod, Convert.ToString(StateSeachFlag));
					break;
				
			}
			//在配置文件中是否显示权限配置公司报表
			if(Convert.ToInt32(Session["IsDevolve"]) == 1)//是
			{
				// Convert.ToInt32 turns a missing session value into 0, so filtering happens only
				// when IsDevolve is exactly 1. The same test in OnInit removes the Delete and
				// States columns, so these users get no row actions.
				rsData = DeleteNoDevolveFirm(sampleid, rsData);
			}

			// DataMember must name the table that the retrieve and filter methods fill,
			// ReportState.
			this.UC_ReportStateList.DataSource = rsData;
			this.UC_ReportStateList.DataMember = "ReportState";
			this.UC_ReportStateList.DataBind();

			// SampleID is stored here so ItemCommand can read it back on a postback; the grid rows
			// do not carry it.
			this.SetAssistantData("ReportStateList", "SampleID", sampleid);
			this.SetAssistantData("ReportStateList", "SampleClass", strType);
		}

		//删除不具有权限的公司
		private ReportStateData DeleteNoDevolveFirm(string sampleID, ReportStateData rsData)
		{
			// Builds a new result instead of removing rows from rsData. For each permitted
			// company, in the order GetDevolveFirmList returns them, it copies the first
			// ReportState row whose ReportFirmCode equals cComCode. Example: companies A and B
			// with rows B and C give the single row B. A company listed twice yields its row
			// twice.
			ReportStateData rsd = new ReportStateData();
			string strFirmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);     //当前登陆单位代码
			DevolveSystem devolve = new DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			FirmData firmData = new FirmData();
			 firmData = devolve.GetDevolveFirmList(sampleID,strFirmCode);
			for(int i = 0; i < firmData.Tables["Company"].Rows.Count; i++)
			{
				DataRow dr = rsd.Tables["ReportState"].NewRow();
				for(int j = 0; j<rsData.Tables["ReportState"].Rows.Count; j++)
				{
					if(Convert.ToString(firmData.Tables["Company"].Rows[i]["cComCode"]).Equals(Convert.ToString(rsData.Tables["ReportState"].Rows[j]["ReportFirmCode"])))
					{
						// Values are copied by column position, which relies on both
						// ReportStateData tables sharing one column layout.
						for(int rColumn = 0; rColumn < rsData.Tables["ReportState"].Columns.Count; rColumn++)
						{
							dr[rColumn] = rsData.Tables["ReportState"].Rows[j][rColumn];
						}
						rsd.Tables["ReportState"].Rows.Add(dr);
						// break stops at the first matching row, so later rows for the same firm
						// are not copied and the prepared row is added at most once.
						break;
					}
				}
			}

			return rsd;
		}

		/// <summary>
		/// 初始化界面table
		/// </summary>
		private void InitializeTable()
		{
			// The sample is read again because this runs in OnInit, before Page_Load; its type
			// feeds the hyperlink arguments below, and the same integer and row rules apply.
			string sampleid = HBBBString.Trim(Request["SampleID"]);
			SampleAttribData sampleAttribData = new SampleAttribData();

			sampleAttribData = new SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleAttribByID(int.Parse(sampleid));
			string strType = sampleAttribData.Tables["SampleAttrib"].Rows[0]["SType"].ToString();

			// Subscribed on every request, since handlers attached in code are not kept across
			// postbacks; without this, row commands would not reach ItemCommand.
			this.UC_ReportStateList.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);

			// Hidden column whose SurfaceID control ItemCommand reads to identify the row;
			// SurfaceID is also set as the grid's identity column at the end.
			TemplateColumn col = this.UC_ReportStateList.AddDataColumn("");
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "SurfaceID";
			col.Visible=false;

			// Entries come in groups of four for each state code from 0 to 7: the code, an image
			// path and two strings. Codes 0 and 7 get the refusal texts, matching the states for
			// which ItemCommand skips deletion.
			ArrayList deleteStateAL = new ArrayList();
			deleteStateAL.Add("0");
			deleteStateAL.Add("../../../Image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(NOT_DELETE_AFFIRM);
			deleteStateAL.Add(NOT_DELETE_AFFIRM);
			deleteStateAL.Add("1");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("2");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("3");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("4");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("5");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("6");
			deleteStateAL.Add("../../../image/hbbb/Table/DELETE.gif");
			deleteStateAL.Add(DELETE);
			deleteStateAL.Add(DELETE_AFFIRM);
			deleteStateAL.Add("7");
			deleteStateAL.Add("../../../Image/hbbb/Table/Cease.gif");
			deleteStateAL.Add(NOT_DELETE);
			deleteStateAL.Add(NOT_DELETE_AFFIRM);
			col=this.UC_ReportStateList.AddMultiStateColumn(deleteStateAL, "Delete");
			((MultiStateColumnTemplate)col.ItemTemplate).BindColumnCaption = "State";

			// Same four-item layout for the state-change column: codes 1, 2 and 4 offer FORCE,
			// codes 3, 5 and 6 offer CANCEL, and codes 0 and 7 offer NO_AFFIRM, matching the two
			// branches in ItemCommand.
			ArrayList statesAL = new ArrayList();
			statesAL.Add("0");//未填报
			statesAL.Add("../../../Image/hbbb/Table/Cease.gif");
			statesAL.Add(NO_AFFIRM);
			statesAL.Add(NO_AFFIRM);
			statesAL.Add("1");//已填报
			statesAL.Add("../../../Image/hbbb/Table/Checkout.gif");
            statesAL.Add(FORCE);
			statesAL.Add(FORCE_AFFIRM);
			statesAL.Add("2");//未通过审核
			statesAL.Add("../../../Image/hbbb/Table/Checkout.gif");
			statesAL.Add(FORCE);
			statesAL.Add(FORCE_AFFIRM);
			statesAL.Add("3");//已上报
			statesAL.Add("../../../Image/hbbb/Table/Checkin.gif");
			statesAL.Add(CANCEL);
			statesAL.Add(CANCEL_AFFIRM);
			statesAL.Add("4");//取消上报
			statesAL.Add("../../../Image/hbbb/Table/Checkout.gif");
			statesAL.Add(FORCE);
			statesAL.Add(FORCE_AFFIRM);
			statesAL.Add("5");//强制上报
			statesAL.Add("../../../Image/hbbb/Table/Checkin.gif");
			statesAL.Add(CANCEL);
			statesAL.Add(CANCEL_AFFIRM);
			statesAL.Add("6");//申请取消上报
			statesAL.Add("../../../Image/hbbb/Table/Checkin.gif");
			statesAL.Add(CANCEL);
			statesAL.Add(CANCEL_AFFIRM);
			statesAL.Add("7");//已封账
			statesAL.Add("../../../Image/hbbb/Table/Cease.gif");
			statesAL.Add(NO_AFFIRM);
			statesAL.Add(NO_AFFIRM);
			col=this.UC_ReportStateList.AddMultiStateColumn(statesAL, "States");
			((MultiStateColumnTemplate)col.ItemTemplate).BindColumnCaption = "State";

			//数据列
			col=this.UC_ReportStateList.AddHyperLinkDataColumn(REPORTFIMR, "../../aspx/Report/ReportListToAnalyse.aspx");
			((HyperLinkDataColumnTemplate)col.ItemTemplate).BindColumnCaption = "ReportFirmName";
			//当最终上报数据的时候，可能会有父,子公司同时存在同名样表，为了显示用户实际操作的单位样表，这里可能要增加标识列
			//填报公司代码，表明类型(0钻取上报 1数据上报 2 钻取到下级单位　３　正常添加上报)
			((HyperLinkDataColumnTemplate)col.ItemTemplate).IdentityColumnCaptions = new string[] {"ReportFirmCode","TypeValue"};
			((HyperLinkDataColumnTemplate)col.ItemTemplate).AppendArgument = "SampleID=" + sampleid +"&SampleClass=" + strType + "&url=" + Server.UrlEncode(Request.RawUrl);

			// Maps each state code to the text the State column shows, for example 3 to PASS and 5
			// to FORCE. ItemCommand compares against these texts, so a change here must be matched
			// there.
			string[] stateValue = new string[]{"0",IS_ASSIGN,  "1",REPORT,"2",NO_PASS, "3",PASS,"4",CANCEL,"5", FORCE, "6", APPLYCANCEL, "7",NOTMOVE};
			col=this.UC_ReportStateList.AddDataColumn(STATE,stateValue);
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "State";
			

			// Hidden timestamp column; ItemCommand passes its label text to both the delete call
			// and the state call.
			col=this.UC_ReportStateList.AddDataColumn("");
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "STimeStamp";
			col.Visible=false;

			this.UC_ReportStateList.IdentityColumnCaption = "SurfaceID";
		}

		/// <summary>
		/// 操作列列按钮点击事件
		/// </summary>
		/// <param name="source">微软设计字段</param>
		/// <param name="e">datagrid命令参数类</param>
		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// flag stays false unless a service call reports success, and only then are the tip
			// set and the grid reloaded.
			bool flag=false;
			//删除列的删除按钮
			if(e.CommandName == "Delete")
			{
				// The hidden SurfaceID and STimeStamp columns and the State column are read back
				// from the clicked row as labels.
				Control control = e.Item.FindControl("SurfaceID");
				string sUaID = HBBBString.Trim(((Label)control).Text);
				string timeString = HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);

				string State=HBBBString.Trim(((Label)e.Item.FindControl("State")).Text);
				// Rows showing IS_ASSIGN or NOTMOVE (codes 0 and 7) are not deleted; the grid is
				// only reloaded.
				if(State.Equals(IS_ASSIGN)||State.Equals(NOTMOVE))
				{
					this.GetInitializeData(this.periodCtrl.ReturnPeriod);
					return;
				}
				
				// SampleID comes from the value GetInitializeData stored, not from the row.
				string sampleID = this.GetAssistantData("ReportStateList" , "SampleID");
				ReportSystem rSystem = new ReportSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				
				// On a false result no message is shown and the grid is not reloaded.
				flag = rSystem.DeleteSampleData(sampleID, sUaID, timeString);
				if(flag)
				{
					this.SetPageTip(DELETEOK);
					this.GetInitializeData(this.periodCtrl.ReturnPeriod);
				}
			}

			//状态处理列的状态处理按钮
			if(e.CommandName == "States")
			{
				Control control = e.Item.FindControl("SurfaceID");
				string sUaID = HBBBString.Trim(((Label)control).Text);
				string timeString = HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);
				string sampleID = this.GetAssistantData("ReportStateList" , "SampleID");

				string currentState=HBBBString.Trim(((Label)e.Item.FindControl("State")).Text);

				ReportStateSystem rSystem = new ReportStateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));

				//取消报表上报
                if ((currentState.Equals(PASS)) || (currentState.Equals("强制上报")) || (currentState.Equals(APPLYCANCEL)))
				{
					// Rows shown as PASS, FORCE or APPLYCANCEL (codes 3, 5 and 6) are set to code
					// 4; the literal in the test has the same text as FORCE.
					currentState = "4";//取消上报
					flag = rSystem.setState(sampleID,sUaID,currentState,timeString);
				}
					//强制上报
				else
					if (currentState.Equals(REPORT) || (currentState.Equals(NO_PASS)) || (currentState.Equals(CANCEL)))
				{
                    // Rows shown as REPORT, NO_PASS or CANCEL (codes 1, 2 and 4) are set to code
                    // 5; for example, a row showing CANCEL becomes code 5.
                    currentState = "5";//强制上报
					flag = rSystem.setState(sampleID,sUaID,currentState,timeString);
				}

				// Codes 0 and 7 match neither branch, so flag stays false and the page is left
				// unchanged.
				if(flag)
				{
					this.SetPageTip(MODIFYOK);
					this.GetInitializeData(this.periodCtrl.ReturnPeriod);
				}
			}
		}

		#region Web Form Designer generated code

		/// <summary>
		/// Runs before Page_Load, which replaces this FunctionCode with its own value for the rest
		/// of the request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// FUNCTION CODE 功能代码
			this.FunctionCode = "SampleStateList";

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Columns are rebuilt on each request, before base.OnInit, so the grid's dynamic
			// columns exist when postback events are raised.
			InitializeTable();
			if(Convert.ToInt32(Session["IsDevolve"]) == 1)
			{
				// In InitializeTable's add order, indices 1 and 2 are the Delete and States
				// columns; removing 2 first keeps index 1 on the same column.
				this.UC_ReportStateList.Columns.RemoveAt(2);
				this.UC_ReportStateList.Columns.RemoveAt(1);
			}

			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.DDLStateSelect.SelectedIndexChanged += new System.EventHandler(this.DDLStateSelect_SelectedIndexChanged);
			this.btnSearch.Click += new EventHandler(btnSearch_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Rebinds with the period currently in the control, so a changed period and the drop-down
		/// filter apply together.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			this.GetInitializeData(this.periodCtrl.ReturnPeriod);
		}
		#endregion

		/// <summary>
		/// Same rebind as the search button, so changing the state filter takes effect at once.
		/// </summary>
		private void DDLStateSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.GetInitializeData(this.periodCtrl.ReturnPeriod);
		}

	}
}
