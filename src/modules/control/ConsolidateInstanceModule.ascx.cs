/*
 * Runs an ASP.NET user control for defining a consolidation instance: a sample, a sort, a period,
 * a superior firm and the firms joined into the consolidation range. On first load, the mode (Add,
 * Modify or Detail) decides where the fields come from. Add mode uses the sort record and a
 * proposed next period; the other modes use a stored instance. It then fills a two-sided firm
 * selector with candidate firms on the left and preselected members on the right. Values needed
 * across postbacks are kept in the parent page's assistant data, not in fields. CreateInstance and
 * UpdateInstance check the form by throwing CommonException codes, build a ConsolidateInstanceData
 * set, attach each member's report process stamp and pass the set to ConsolidateInstanceSystem.
 */
namespace SELSARO.HBBB.Web.modules.control {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Util;
	using UFSSystemSetting = SELSARO.HBBB.BusinessFacade.UFSSystemSetting;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.SystemFramework.UserException;
	using SELSARO.HBBB.Common.Enum;

	/// <summary>
	///		<para>功能：合并实例定义模块</para>
	/// </summary>
	public abstract class ConsolidateInstanceModule : ModuleBase {
		#region 变量
		/// <summary>
		/// 没有填写子公司错误
		/// </summary>
		private const long ERROR_FATHERFIMR_NULL = 1078;

		/// <summary>
		/// 没有子公司错误
		/// </summary>
		private const long ERROR_FIRMRANG_NULL = 1080;

		/// <summary>
		/// 所填写的子公司不在范围内出错
		/// </summary>
		private const long ERROR_FATHERFIRM_NOTIN_FIRMRANGE = 1081;

		/// <summary>
		///  空数据节点错误
		/// </summary>
		private const long Error_Data = 1;

		/// <summary>
		///  数据范围没有全部在报表编制所中
		/// </summary>
		private const long ERROR_RANGENOTINREPORT = 1082;

		/// <summary>
		///  不在所属年度中
		/// </summary>
		private const long ERROR_NOTRIGHTYEAR = 1083;

		/// <summary>
		///  不在所属期间内
		/// </summary>
		private const long ERROR_NOTRIGTHDATE = 1084;

		/// <summary>
		///  至少在范围中选择2个公司
		/// </summary>
		private const long Error_RangeFirmCount = 1088;

		/// <summary>
		/// 模式
		/// </summary>
		public enum Mode { Add, Modify, Detail };
		/// <summary>
		/// 样本名称
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtSampleName;

		/// <summary>
		/// 样本分类
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtSampleType;

		/// <summary>
		/// 误差调节
		/// </summary>
		protected System.Web.UI.WebControls.TextBox Textbox1;

		/// <summary>
		/// 样本类别
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtSortName;

		/// <summary>
		/// 上级公司
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtFatherName;

		protected System.Web.UI.WebControls.Button Button1;

		protected System.Web.UI.WebControls.Button btnFirmRange;

		/// <summary>
		/// 选择公司控件
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect firmList;

		protected System.Web.UI.HtmlControls.HtmlTable Table1;

		/// <summary>
		/// 选择范围
		/// </summary>
		protected System.Web.UI.WebControls.Button btnChooseFirmRange;

		/// <summary>
		/// 此合并实例的模式
		/// </summary>
		private Mode moduleInstanceMode;

		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		/// <summary>
		/// 定义期间控件
		/// </summary>
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;

		protected System.Web.UI.WebControls.Label lblSelectConsoRange;

		protected System.Web.UI.WebControls.Label lblSampleName;

		protected System.Web.UI.WebControls.Label lblSortName;

		protected System.Web.UI.WebControls.Label lblSampleType;

		protected System.Web.UI.WebControls.Label lblPeriodYear;

		protected System.Web.UI.WebControls.Label lblFatherFirmName;

		protected System.Web.UI.HtmlControls.HtmlInputButton btnRef;

		/// <summary>
		/// Label that GetPeroid writes to: it shows a message when the period control returns an
		/// empty string and is cleared otherwise.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblErrorMsg;

		/// <summary>
		/// Write-only; the host must set it before the control's Load fires, because Page_Load,
		/// FillModule_Modify and SetReadOnly all branch on the stored mode. If it is never set, the
		/// field keeps its default, Mode.Add, the first enum member.
		/// </summary>
		public Mode ConsolidateInstanceMode {
			set {
				this.moduleInstanceMode=value;
			}
		}

		#endregion 变量

		#region 页面事件
		/// <summary>
		/// Only the first, non-postback request fills the form; on postbacks the selector and text
		/// boxes keep their posted state, and later handlers read the IDs back from assistant data.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			if(! this.IsPostBack) {
				string firmCode = HBBBString.ToString(this.GetSessionStringValue(ModuleBase.SESSION_FIRMCODE));
				string firmListClientID = this.firmList.ClientID;
				string textBoxfatherName = this.txtFatherName.ClientID;
				// Publishes the client IDs of the firm selector and the superior-firm text box so
				// page-side script can reach these controls by ID.
				this.ParentPage.SetAssistantData("ConsolidateInstance","firmListClientID",firmListClientID);
				this.ParentPage.SetAssistantData("ConsolidateInstance","FatherFirmNameClientID",textBoxfatherName);
				string sampleID=HBBBString.ToString(this.Request["SampleID"]);
				string sortID=HBBBString.ToString(this.Request["SortID"]);
				string instanceID=HBBBString.ToString(this.Request["ID"]);
				this.ParentPage.SetAssistantData("ConsolidateInstance","SampleID",sampleID);
				// SortID is stored under the group spelled "ConslidateInstance", and
				// AssembleInstanceData and btnChooseFirmRange_Click read it with that same
				// spelling, so the spellings must stay matched.
				this.ParentPage.SetAssistantData("ConslidateInstance","SortID",sortID);
				this.ParentPage.SetAssistantData("ConsolidateInstance","InstanceID",instanceID);
				this.periodCtrl.UCSelfName="ConsolidateInstanceModule1_periodCtrl";
				// Add fills the form from the sort definition and proposes a period; Modify and
				// Detail both load a stored instance, and FillModule_Modify then branches again to
				// build the selector.
				if(this.moduleInstanceMode==Mode.Add) {
					string period=HBBBString.ToString(this.Request["Period"]);
					this.FillModule_Add(firmCode,sampleID,sortID,instanceID,period);
				}
				if(this.moduleInstanceMode==Mode.Detail || this.moduleInstanceMode==Mode.Modify) {
					this.FillModule_Modify(firmCode,sampleID,instanceID);
				}
				// Detail mode hides btnRef; SetReadOnly below also styles the superior-firm box as
				// read-only only in this mode.
				if(this.moduleInstanceMode==Mode.Detail) {
					this.btnRef.Visible=false;
				}
				// Runs after the Fill methods, so the read-only settings apply to text the loaders
				// have already written.
				SetReadOnly();
			}
		}

		/// <summary>
		/// 初始化合并实例定义模块
		/// </summary>
		/// <param name="firmCode">当前操作的企业ID</param>
		/// <param name="sampleID">合并样本ID</param>
		/// <param name="sortID">合并实例类别ID</param>
		/// <param name="instanceID">合并实例ID</param>
		/// <param name="period">实例期间，如为该空串则用当前期间</param>
		private void FillModule_Add(string firmCode,string sampleID,string sortID,string instanceID,string period) {
			// Reads the sort record for the sample name, sample type and sort name; Rows[0] throws
			// if the sort ID from the query string matches no row.
			ConsolidateSortSystem consoSortSys=new ConsolidateSortSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			ConsolidateSortData consoSortData=consoSortSys.GetConsolidateSortByID(firmCode,sortID);
			DataTable consoSortTab=consoSortData.Tables["ConsolidateSort"];
			this.txtSampleName.Text=HBBBString.ToString(consoSortTab.Rows[0]["SampleName"]);
			string currentSampleType=HBBBString.ToString(consoSortTab.Rows[0]["SampleType"]);
			SetSampleType(currentSampleType);
			this.txtSortName.Text=HBBBString.ToString(consoSortTab.Rows[0]["SortName"]);
			// Proposes the period after the requested one, for example "2024-03-01" with type "M"
			// gives "2024-04-01"; an empty period gives the start of the current period instead.
			string curPeriod=this.GetNextOrFrontPeriod(currentSampleType,period,"Next");
			// The period is stored under the "ConsolidateInstanceModule" group, separate from the
			// other "ConsolidateInstance" values.
			this.ParentPage.SetAssistantData("ConsolidateInstanceModule","Period",curPeriod);
			SetPeriod(currentSampleType,curPeriod);
			// Builds the selector for the proposed period, preselecting firms that were members of
			// the previous period's instance for this sample and sort.
			this.FillChooseInNew(firmCode,sampleID,currentSampleType,sortID,curPeriod);
		}

		/// <summary>
		/// 初始化合并期间定义模块
		/// </summary>
		/// <param name="firmCode">当前操作的企业ID</param>
		/// <param name="sampleID">合并样本ID</param>
		/// <param name="instanceID">合并实例ID</param>
		private void FillModule_Modify(string firmCode,string sampleID,string instanceID) {
			ConsolidateInstanceSystem instanceSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			// Loads the stored instance; the master row supplies the form fields, and its member
			// rows are read again later by FillChooseInUpdate or FillChooseInDetail.
			ConsolidateInstanceData instanceData=instanceSys.GetConsolidateInstanceByID(firmCode,instanceID);
			DataTable instanceTab=instanceData.Tables["ConsolidateInstance"];
			DataTable sonTab=instanceData.Tables["ConsolidateInstanceSon"];
			DataRow instanceRow=instanceTab.Rows[0];
			this.txtSampleName.Text=HBBBString.ToString(instanceRow["SampleName"]);
			string currentSampleType=HBBBString.ToString(instanceRow["SampleType"]);
			// The superior firm's code and name go to assistant data because
			// JudgeFatherFirmIsInFirmRange and AssembleInstanceData read them from there, not from
			// the text box.
			string fatherFirmCode=HBBBString.ToString(instanceRow["FatherFirmCode"]);
			string fatherFirmName=HBBBString.ToString(instanceRow["FatherFirmName"]);
			this.txtFatherName.Text=fatherFirmName;
			string instanceStamp=HBBBString.ToString(instanceRow["InstanceStamp"]);
			this.ParentPage.SetAssistantData("ConsolidateInstance","FatherFirmCode",fatherFirmCode);
			this.ParentPage.SetAssistantData("ConsolidateInstance","FatherFirmName",fatherFirmName);
			// Keeps the instance stamp read from the database; UpdateInstance copies it into the
			// row it sends, and DealOk replaces it after a successful update.
			this.ParentPage.SetAssistantData("InstanceModule","TimeStamp",instanceStamp);
			SetSampleType(currentSampleType);
			this.txtSortName.Text=HBBBString.ToString(instanceRow["SortName"]);
			// Modify keeps the stored period ("During") rather than proposing the next one as Add
			// does.
			string currentPeriod=HBBBString.ToString(instanceRow["During"]);
			this.ParentPage.SetAssistantData("ConsolidateInstanceModule","Period",currentPeriod);
			SetPeriod(currentSampleType,currentPeriod);
			if(this.moduleInstanceMode==Mode.Detail) { 
				FillChooseInDetail(firmCode,sampleID,instanceID,currentPeriod);
			}
			if(this.moduleInstanceMode==Mode.Modify) {
				FillChooseInUpdate(firmCode,sampleID,instanceID,currentPeriod);
			}
		}
		#endregion 页面事件

		#region 私有方法

		/// <summary>
		/// 判断数据范围是否在范围中
		/// </summary>
		/// <param name="firmListData">范围数据</param>
		/// <param name="aimFirmCode">目标企业</param>
		/// <returns>是否存在</returns>
		private bool IsNotInFirmList(ReportFirmListData firmListData,string aimFirmCode) {
			// Returns true as soon as a row's ReportFirmCode equals aimFirmCode, and false when no
			// row matches, including when the table is empty.
			DataTable tableFirmListTable=firmListData.Tables["ReportFirmList"];
			for(int i=tableFirmListTable.Rows.Count,offset=0;offset<i;offset++) {
				string firmCode=HBBBString.ToString(tableFirmListTable.Rows[offset]["ReportFirmCode"]);
				if(firmCode.Equals(aimFirmCode)) return true;
			}
			return false;
		}

		/// <summary>
		/// 设置样本类型
		/// </summary>
		/// <param name="sampleType">样本类型</param>
		private void SetSampleType(string sampleType) {
			// Maps the one-letter type to its display text; an unknown letter leaves txtSampleType
			// unchanged but is still stored in assistant data below.
			if(sampleType.Equals("Y")) {
				this.txtSampleType.Text = "年报";
			}
			if(sampleType.Equals("H")) {
				this.txtSampleType.Text = "半年报";
			}
			if(sampleType.Equals("S")) {
				this.txtSampleType.Text = "季报";
			}
			if(sampleType.Equals("M")) {
				this.txtSampleType.Text = "月报";
			}
			if(sampleType.Equals("D")) {
				this.txtSampleType.Text = "日报";
			}
			// btnChooseFirmRange_Click reads this stored letter back on postback to compute the
			// previous period.
			this.ParentPage.SetAssistantData("ConsolidateInstance","SampleType",sampleType);
		}
		/// <summary>
		/// 得到某期间相邻的上/下一期间
		/// </summary>
		/// <param name="sampleType">样本类型</param>
		/// <param name="period">现在期间</param>
		/// <param name="flag">标志:Front为前一期间,Next为下一期间</param>
		/// <returns>相邻的上/下一期间</returns>
		private string GetNextOrFrontPeriod(string sampleType,string period,string flag) {
			// Expects "yyyy-MM-dd"; the parts are split on '-' and rebuilt as a DateTime, so a
			// malformed string fails in the index or the DateTime constructor.
			string result="";
			if(HBBBString.IsNull(period)) {
				return this.GetCurrentPeriod(sampleType);
			}
			char[] array1 = new Char[1];
			array1[0] = Convert.ToChar("-");
			String []yearMonthDay=period.Split(array1);
			int year=HBBBString.ToInt(yearMonthDay[0]);
			int month=HBBBString.ToInt(yearMonthDay[1]);
			int day=HBBBString.ToInt(yearMonthDay[2]);
			// periodTime is the base for the shift; retuenTime starts as the same date, so an
			// unknown sample type or flag returns the input date unchanged apart from re-padding.
			DateTime periodTime=new DateTime(year,month,day);
			DateTime retuenTime=new DateTime(year,month,day);
			if(sampleType.Equals("Y")) {
				if(flag.Equals("Front")) {
					retuenTime=periodTime.AddYears(-1);
				}
				if(flag.Equals("Next")) {
					retuenTime=periodTime.AddYears(1);
				}
			}
			// Half-year and quarter shifts use AddMonths, which clamps the day, so "2024-08-31"
			// shifted forward one quarter gives "2024-11-30", not a rollover into December.
			if(sampleType.Equals("H")) {
				if(flag.Equals("Front")) {
					retuenTime=periodTime.AddMonths(-6);
				}
				if(flag.Equals("Next")) {
					retuenTime=periodTime.AddMonths(6);
				}
			}
			if(sampleType.Equals("S")) {
				if(flag.Equals("Front")) {
					retuenTime=periodTime.AddMonths(-3);
				}
				if(flag.Equals("Next")) {
					retuenTime=periodTime.AddMonths(3);
				}
			}
			if(sampleType.Equals("M")) {
				if(flag.Equals("Front")) {
					retuenTime=periodTime.AddMonths(-1);
				}
				if(flag.Equals("Next")) {
					retuenTime=periodTime.AddMonths(1);
				}
			}
			if(sampleType.Equals("D")) {
				if(flag.Equals("Front")) {
					retuenTime=periodTime.AddDays(-1);
				}
				if(flag.Equals("Next")) {
					retuenTime=periodTime.AddDays(1);
				}
			}
			// Day and month are zero-padded to two digits so the result matches the "yyyy-MM-dd"
			// layout stored as During, for example 2024-4-1 becomes "2024-04-01".
			string returnDay=HBBBString.ToString(retuenTime.Day);
			if(returnDay.Length==1) {
				returnDay="0"+returnDay;
			}
			string returnMonth=HBBBString.ToString(retuenTime.Month);
			if(returnMonth.Length==1) {
				returnMonth="0"+returnMonth;
			}
			result=HBBBString.ToString(retuenTime.Year)+"-"+returnMonth+"-"+returnDay;

			return result;
		}
		/// <summary>
		/// 得到当前期间
		/// </summary>
		/// <param name="sampleType">样本类型</param>
		/// <returns>当前期间</returns>
		private string GetCurrentPeriod(string sampleType) {
			// Returns the first day of the period that contains today for types Y, H, S and M, and
			// today itself for D; any other type yields an empty string.
			string result="";
			DateTime now=DateTime.Now;
			string month=HBBBString.ToString(now.Month);
			if(month.Length==1) {
				month="0"+month;
			}
			string day=HBBBString.ToString(now.Day);
			if(day.Length==1) {
				day="0"+day;
			}
			if(sampleType.Equals("Y")) {
				result=HBBBString.ToString(now.Year)+"-01-01";
			}
			if(sampleType.Equals("H")) {
				if(now.Month>=7) {
					result=HBBBString.ToString(now.Year)+"-07-01";
				} else {
					result=HBBBString.ToString(now.Year)+"-01-01";
				}
			}
			// Quarters start in January, April, July and October, for example a run in August
			// gives "<year>-07-01".
			if(sampleType.Equals("S")) {
				if(now.Month<4) {
					result=HBBBString.ToString(now.Year)+"-01-01";
				} else if(now.Month<7) {
					result=HBBBString.ToString(now.Year)+"-04-01";
				} else if(now.Month<10) {
					result=HBBBString.ToString(now.Year)+"-07-01";
				} else {
					result=HBBBString.ToString(now.Year)+"-10-01";
				}
			}
			if(sampleType.Equals("M")) {
				result=HBBBString.ToString(now.Year)+"-"+month+"-01";
			}
			if(sampleType.Equals("D")) {
				result=HBBBString.ToString(now.Year)+"-"+month+"-"+day;
			}
			return result;
		}
		/// <summary>
		/// 设置期间定义控件
		/// </summary>
		/// <param name="sampleType">样本类型</param>
		/// <param name="period">期间</param>
		private void SetPeriod(string sampleType,string period) {				
				// The type is set before the time, so the period control receives the granularity
				// and the date together.
				this.periodCtrl.SampleType=sampleType;
				this.periodCtrl.CurrentTime=period;
		}

		/// <summary>
		/// 日期填错处理
		/// </summary>
		private void DateErrorDeal() {
			// Always throws; callers never return from it.
			CommonException ex=new CommonException(ERROR_NOTRIGTHDATE);
			throw ex;
		}
		/// <summary>
		/// 取得期间
		/// </summary>
		/// <returns>期间</returns>
		private string GetPeroid() {
			// An empty period only sets the error label and is still returned, so callers that
			// need a valid period must check the value themselves.
			string period =this.periodCtrl.ReturnPeriod;
			if(""==period) {
				this.lblErrorMsg.Text="请输入合法的会计期间";
			}else {
				this.lblErrorMsg.Text="";
			}
			return this.periodCtrl.ReturnPeriod;
		}
		/// <summary>
		/// 填充右边公司数据源
		/// </summary>
		/// <param name="sonData">公司数据</param>
		private void SetFirmList_Right(ConsolidateInstanceData sonData) {
			// The right-hand list shows member firms, with JoinFirmName as text and JoinFirmCode
			// as value; GetRightValues later returns these codes.
			this.firmList.DataRightListText="JoinFirmName";
			this.firmList.DataRightListValue="JoinFirmCode";
			this.firmList.DataSourceRightList=sonData.Tables["ConsolidateInstanceSon"];
		}
		/// <summary>
		/// 得到左边公司数据源
		/// </summary>
		/// <param name="sampleID">样本ID</param>
		/// <param name="period">期间</param>
		/// <returns>公司数据</returns>
		private ReportFirmListData GetLeftFirmSource(string sampleID,string period) {
			// Asks the report-state service for the firms reporting in the given sample and
			// period; nothing else is done with the result.
			ReportStateSystem reportStateSys=new ReportStateSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			ReportFirmListData reportFirmList=new ReportFirmListData();
			reportFirmList=reportStateSys.GetReportFirmList(sampleID,period);
			return reportFirmList;
		}
		/// <summary>
		/// 填充左面公司数据源
		/// </summary>
		/// <param name="reportFirmList">公司数据</param>
		private void SetFirmList_Left(ReportFirmListData reportFirmList){
			this.firmList.DataLeftListText="ReportFirmName";
			this.firmList.DataLeftListValue="ReportFirmCode";
			// The left list is the flat candidate list; the tree below is built from the full
			// firm-sort hierarchy, limited by GetNodeInList to nodes matching the candidates'
			// ReportFirmCode.
			this.firmList.DataSourceLeftList=reportFirmList.Tables["ReportFirmList"];
			FirmSortData tableTree = new FirmSortData();
			FirmSortSystem firmSortSys = new FirmSortSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			tableTree = firmSortSys.GetNodeInList(firmSortSys.GetAllNodeIncludeOtherFirmList(),
				(DataSet)reportFirmList,"ReportFirmCode");
			this.firmList.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(tableTree);
		}
		/// <summary>
		/// 模块设置只读
		/// </summary>
		private void SetReadOnly() {
			// Server-side ReadOnly is used for the three boxes filled only by the loaders, since
			// their values are never read back from the post.
			this.txtSampleName.ReadOnly=true;
			this.txtSampleType.ReadOnly=true;
			this.txtSortName.ReadOnly=true;
			// 上级公司由选择窗口填入：只在浏览器中只读，否则填入的值不随回发送回
			this.txtFatherName.Attributes["readonly"]="readonly";
			this.txtSampleName.CssClass="ReadOnlyTxt";
			this.txtSampleType.CssClass="ReadOnlyTxt";
			this.txtSortName.CssClass="ReadOnlyTxt";
			if(this.moduleInstanceMode==Mode.Detail) {
				this.txtFatherName.CssClass="ReadOnlyTxt";
			}
		}
		#endregion 私有方法

		#region 子类实现
		/// <summary>
		/// 创建实例
		/// </summary>
		/// <returns>执行结果</returns>
		public bool CreateInstance() {
			// The checks run in order and each throws a CommonException on failure, so nothing is
			// saved unless all three pass: superior firm entered, superior firm inside the chosen
			// range, every chosen firm reporting in the period.
			string firmCode=HBBBString.ToString(this.GetSessionStringValue(ModuleBase.SESSION_FIRMCODE));
			//judge data
			this.JudgeFatherFirmNameIsNotNull();
			this.JudgeFatherFirmIsInFirmRange();
			this.JudgeFirmRangIsReport();
			// AssembleInstanceData reads the period and the selected firms from the controls, and
			// GetReportFirmStamp then fills each member's ReportFirmStamp before the create call.
			ConsolidateInstanceData consoData=this.AssembleInstanceData();
			consoData=this.GetReportFirmStamp(consoData);
			ConsolidateInstanceSystem consoSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			return consoSys.CreateConsolidataInstance(firmCode,consoData);
		}
		/// <summary>
		/// 更新实例
		/// </summary>
		/// <returns>执行结果</returns>
		public bool UpdateInstance() {
			// Unlike CreateInstance, the update path does not run JudgeFirmRangIsReport, so a
			// range with non-reporting firms passes to UpdateConsolidateInstance.
			string firmCode=HBBBString.ToString(this.GetSessionStringValue(ModuleBase.SESSION_FIRMCODE));
			//judge data
			this.JudgeFatherFirmNameIsNotNull();
			this.JudgeFatherFirmIsInFirmRange();
			string sampleID = this.ParentPage.GetAssistantData("ConsolidateInstance", "SampleID");
			ConsolidateInstanceData consoData=this.AssembleInstanceData();
			consoData=this.GetReportFirmStamp(consoData);
			// AcceptChanges turns the freshly added master row to Unchanged, so the ID and stamp
			// written next leave it Modified rather than Added; the member rows were not accepted
			// and stay Added.
			consoData.Tables["ConsolidateInstance"].AcceptChanges();
			DataRow instanceRow = consoData.Tables["ConsolidateInstance"].Rows[0];
			instanceRow["ID"] = this.ParentPage.GetAssistantData("ConsolidateInstance", "InstanceID");
			// Sends back the stamp loaded by FillModule_Modify, or the one DealOk stored after an
			// earlier successful update.
			instanceRow["InstanceStamp"] = this.ParentPage.GetAssistantData("InstanceModule","TimeStamp");
			ConsolidateInstanceSystem consoSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			bool result = consoSys.UpdateConsolidateInstance(firmCode,sampleID,consoData);
			if(result == true) {
				// Copies the row's InstanceStamp back to assistant data so a later update on this
				// page sends the stamp the row holds after this call.
				this.DealOk(consoData);
				return true;
			}
			return false;
		}
		/// <summary>
		/// 根据公司列表得到相应的批准时间戳
		/// </summary>
		/// <param name="instanceData">instanceData</param>
		/// <returns>ConsolidateInstanceData</returns>
		private ConsolidateInstanceData GetReportFirmStamp(ConsolidateInstanceData instanceData){
			// Reads the sample and period from the master row, so AssembleInstanceData must have
			// added that row first.
			DataTable tableInstanceTab=instanceData.Tables["ConsolidateInstance"];
			DataTable sonTab=instanceData.Tables["ConsolidateInstanceSon"];
			string sampleID=HBBBString.ToString(tableInstanceTab.Rows[0]["SampleID"]);
			string period=HBBBString.ToString(tableInstanceTab.Rows[0]["During"]);
			ReportStateSystem reportStateSys=new ReportStateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			ReportFirmListData firmList=new ReportFirmListData();
			firmList=reportStateSys.GetReportFirmList(sampleID,period);
			DataTable reportFirmTab=firmList.Tables["ReportFirmList"];
			DataView reportFirmView=new DataView(reportFirmTab);
			string rowFilter="";
			// Each member code is matched against the reporting list with single quotes doubled so
			// the RowFilter literal stays valid; members with no match keep ReportFirmStamp unset.
			for(int i=0;i<sonTab.Rows.Count;i++){
				string joinFirmCode=HBBBString.ToString(sonTab.Rows[i]["JoinFirmCode"]);
				rowFilter="ReportFirmCode='"+joinFirmCode.Replace("'","''")+"'";
				reportFirmView.RowFilter=rowFilter;
				if(reportFirmView.Count>0){
					// Only the first matching row's ProcessStamp is copied if several rows share a
					// code.
					sonTab.Rows[i]["ReportFirmStamp"]=HBBBString.ToString(reportFirmView[0]["ProcessStamp"]);
				}
			}
			return instanceData;
		}
		/// <summary>
		/// 封装数据
		/// </summary>
		/// <returns>合并实例数据</returns>
		private ConsolidateInstanceData AssembleInstanceData(){
			ConsolidateInstanceData instanceData=new ConsolidateInstanceData();
			DataTable tableTaskTab=instanceData.Tables["ConsolidateInstance"];
			DataTable tableTaskSonTab=instanceData.Tables["ConsolidateInstanceSon"];
			// Sample, sort and superior firm come from assistant data filled on first load or by
			// the page; only the period and the members are read from the controls at this point.
			string SampleID=this.ParentPage.GetAssistantData("ConsolidateInstance","SampleID");
			string SortID=this.ParentPage.GetAssistantData("ConslidateInstance","SortID");
			string During=GetPeroid();
			string FatherFirmCode=this.ParentPage.GetAssistantData("ConsolidateInstance","FatherFirmCode");
			string FatherFirmName=this.ParentPage.GetAssistantData("ConsolidateInstance","FatherFirmName");
			
			DataRow firstRow=tableTaskTab.NewRow();
			firstRow["SampleID"]=SampleID;
			firstRow["SortID"]=SortID;
			firstRow["During"]=During;
			firstRow["FatherFirmCode"]=FatherFirmCode;
			firstRow["FatherFirmName"]=FatherFirmName;
			// A new instance always starts with the consolidated, elimination-relation and rate
			// flags set to "N".
			firstRow["IfConsolidated"]="N";
			firstRow["IfEliminationRelate"]="N";
			firstRow["IfRate"]="N";
			tableTaskTab.Rows.Add(firstRow);
			// GetSelectedDataArray gives one row per selected firm with code in column 0 and name
			// in column 1; Length counts both columns, so 3 firms give Length 6 and 6/2 = 3 member
			// rows.
			string [,] Data = this.firmList.GetSelectedDataArray();
			for(int i=0;i<Data.Length/2;i++) {
				DataRow dr=tableTaskSonTab.NewRow();
				// InstanceID is copied from the master row's ID as it stands after NewRow, before
				// any save.
				dr["InstanceID"]=firstRow["ID"];
				dr["JoinFirmCode"]=Data[i,0];
				dr["JoinFirmName"]=Data[i,1];
				tableTaskSonTab.Rows.Add(dr);
			}
			return instanceData;
		}
		#endregion 子类实现
		#region 补充代码
		/// <summary>
		/// INIT
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e) {
			// Event handlers are wired before base.OnInit so the Load handler is attached before
			// the control's Load event is raised.
			this.InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		/// 每个控件的事件初始化
		/// </summary>
		private void InitializeComponent() {    
			this.btnChooseFirmRange.Click += new System.EventHandler(this.btnChooseFirmRange_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#region 逻辑代码
		#region 合并范围选择改为手选
		/// <summary>
		/// 选择公司范围
		/// </summary>
		/// <param name="sender">选择公司范围</param>
		/// <param name="e"></param> 
		private void btnChooseFirmRange_Click(object sender, System.EventArgs e) {
			// Rebuilds both selector lists for the period now entered, using the sample, sort and
			// type saved on first load.
			string firmCode=HBBBString.ToString(this.GetSessionStringValue(ModuleBase.SESSION_FIRMCODE));
			string sampleID=this.ParentPage.GetAssistantData("ConsolidateInstance","SampleID");
			string sortID=this.ParentPage.GetAssistantData("ConslidateInstance","SortID");
			string sampleType=this.ParentPage.GetAssistantData("ConsolidateInstance","SampleType");
			string currentPeriod=this.GetPeroid();
			// Only a null period throws here; an empty one has already set the error label in
			// GetPeroid and goes on to the rebuild.
			if(currentPeriod==null) {
				CommonException ex=new CommonException(Error_Data);
				throw ex;
			}
			// The period is saved before the rebuild so the stored value matches the lists being
			// shown.
			this.ParentPage.SetAssistantData("ConsolidateInstanceModule","Period",currentPeriod);
			this.FillChooseInNew(firmCode,sampleID,sampleType,sortID,currentPeriod);
			// The superior-firm text is cleared because the range may have changed, but the
			// FatherFirmCode in assistant data is left as it was.
			this.txtFatherName.Text="";
		}
		#endregion
		/// <summary>
		/// 填写范围之后数据处理
		/// </summary>
		/// <param name="instanceData">实例数据</param>
		private void DealOk(ConsolidateInstanceData instanceData) {
			DataTable tableInstanceTab=instanceData.Tables["ConsolidateInstance"];
			// Expects the master row to carry the stamp after UpdateConsolidateInstance; the value
			// is copied whether or not it changed.
			string instanceStamp=HBBBString.ToString(tableInstanceTab.Rows[0]["InstanceStamp"]);
			this.ParentPage.SetAssistantData("InstanceModule","TimeStamp",instanceStamp);
		}
        
		/// <summary>
		/// 判断上级公司不为空
		/// </summary>
		/// <returns>是否为空</returns>
		private bool JudgeFatherFirmNameIsNotNull() {
			// Checks only the visible text box; the superior firm code used in the next check
			// comes from assistant data.
			string fatherFirmName=HBBBString.ToString(this.txtFatherName.Text);
			if(HBBBString.IsNull(fatherFirmName)) {
				CommonException ex=new CommonException(ERROR_FATHERFIMR_NULL);
				throw ex;
			}
			return true;
		}
		/// <summary>
		/// 判断上级公司在范围之内
		/// </summary>
		/// <returns>是否</returns>
		private bool JudgeFatherFirmIsInFirmRange(){
			// GetRightValues returns the right-hand codes as one comma-separated string; an empty
			// string means no firm was chosen and throws ERROR_FIRMRANG_NULL.
			string fatherFirmCode=this.ParentPage.GetAssistantData("ConsolidateInstance","FatherFirmCode");
			string firmRangeCode=HBBBString.ToString(this.firmList.GetRightValues());//取得范围列表
			if(HBBBString.IsNull(firmRangeCode)) {
				CommonException ex=new CommonException(ERROR_FIRMRANG_NULL);
				throw ex;
			}
			string [] tempStr=firmRangeCode.Split(',');
			int tempStrCount=tempStr.Length;
			bool flag=false;
			// Entries are trimmed before being compared, so "A01, B02" still matches "B02"; a
			// superior firm outside the list throws ERROR_FATHERFIRM_NOTIN_FIRMRANGE.
			for(int offset=0;offset<tempStrCount;offset++) {
				if(object.Equals(HBBBString.Trim(tempStr[offset]),fatherFirmCode)){
					flag=true;
					break;
				}
			}
			if(!flag) {
				CommonException ex=new CommonException(ERROR_FATHERFIRM_NOTIN_FIRMRANGE);
				throw ex;
			}
			return true;
		}
		/// <summary>
		/// 判断数据范围是不是都在报表编报所中
		/// </summary>
		public bool JudgeFirmRangIsReport(){
			// Uses the period as now entered in the control, so the reporting list matches what
			// AssembleInstanceData will store.
			string period = this.GetPeroid();
			string sampleID=this.ParentPage.GetAssistantData("ConsolidateInstance","SampleID");
			ReportStateSystem reportStateSys=new ReportStateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			ReportFirmListData firmList=new ReportFirmListData();
			firmList=reportStateSys.GetReportFirmList(sampleID,period);
			DataTable firmListTab=firmList.Tables["ReportFirmList"];
			DataView firmListView=new DataView(firmListTab);
			string rowFilter="";
			string firmRangeCode=HBBBString.ToString(this.firmList.GetRightValues());//取得范围列表
			string [] tempStr=firmRangeCode.Split(',');
			int count=tempStr.Length;
			// Every chosen code must appear in the reporting list; the first missing one throws
			// ERROR_RANGENOTINREPORT. Entries are not trimmed here, unlike
			// JudgeFatherFirmIsInFirmRange.
			for(int i=0;i<count;i++){
				string firmCode=HBBBString.ToString(tempStr[i]);
				rowFilter="ReportFirmCode='"+firmCode.Replace("'","''")+"'";
				firmListView.RowFilter=rowFilter;
				if(firmListView.Count==0) {
					CommonException ex=new CommonException(ERROR_RANGENOTINREPORT);
					throw ex;
				}
			}
			return true;
		}
		/// <summary>
		/// 处理被转移的数据
		/// </summary>
		/// <param name="firmData">企业集合</param>
		/// <param name="operfirmCode">操作企业</param>
		/// <param name="sampleID">样本ID</param>
		/// <returns>企业集合</returns>
		private ReportFirmListData DealDevolve(ReportFirmListData firmData,string operfirmCode,string sampleID){
			DevolveSystem devolveSys=new DevolveSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));									
			// Filtering applies only when the operating firm is a Branch of the sample; for any
			// other relation the list is returned untouched.
			FirmSampleRelationEnum firmSampleRelation=devolveSys.GetFirmSampleRelation(sampleID,operfirmCode);
			if(firmSampleRelation==FirmSampleRelationEnum.Branch) {
				FirmData firmList=devolveSys.GetDevolveFirmList(sampleID,operfirmCode);
				DataTable firmTab=firmList.Tables["Company"];
				DataView firmView=new DataView(firmTab);
				string rowFilter="";
				DataTable firmTab2=firmData.Tables["ReportFirmList"];
				int countTab=firmTab2.Rows.Count;
				// Walks backwards so that RemoveAt does not shift the rows still to be visited; a
				// reporting firm not listed in the devolve Company table (by cComCode) is removed.
				for(int i=countTab-1;i>=0;i--){
					string firmCode=HBBBString.ToString(firmTab2.Rows[i]["ReportFirmCode"]);
					rowFilter="cComCode='"+firmCode+"'";
					firmView.RowFilter=rowFilter;
					if(firmView.Count<=0) {
						firmTab2.Rows.RemoveAt(i);
					}
				}
			}
			// Rows are removed from the table passed in, so callers holding that same table see
			// the reduced list too.
			return firmData;
		}

		/// <summary>
		/// 构建当期列表
		/// </summary>
		/// <param name="operfirmCode"></param>
		/// <param name="sampleID"></param>
		/// <param name="sampleType"></param>
		/// <param name="sortID"></param>
		/// <param name="currentPeriod"></param>
		public void FillChooseInNew(string operfirmCode,string sampleID,string sampleType, 
			string sortID,string currentPeriod) {

			//得到当前期间的列表
			ReportStateSystem reportStateSys = new ReportStateSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			// reportFirmCurrentTab is the same table object DealDevolve trims below, so the
			// preselection loop only sees firms that survive that filter.
			ReportFirmListData firmData = reportStateSys.GetReportFirmList(sampleID, currentPeriod);
			DataTable reportFirmCurrentTab = firmData.Tables["ReportFirmList"];
			//处理被转出的公司
			firmData=DealDevolve(firmData,operfirmCode,sampleID);
			//得到控制公司的上期列表
			string frontPeriod=this.GetNextOrFrontPeriod(sampleType,currentPeriod,"Front");
			ConsolidateInstanceSystem consoInstanceSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			ConsolidateInstanceData consoInstanceData=
				consoInstanceSys.GetConsolidateInstanceByPeriod(operfirmCode,sampleID,sortID,frontPeriod);
			DataTable consoFrontSonTab=consoInstanceData.Tables["ConsolidateInstanceSon"];
			DataView consoFrontSonView=new DataView(consoFrontSonTab);
			string rowFilter="";
			ConsolidateInstanceData chooseData=new ConsolidateInstanceData();
			DataTable dataTab=chooseData.Tables["ConsolidateInstanceSon"];
			ReportFirmListData tabFirms = new ReportFirmListData();
			DataTable chooseTab=tabFirms.Tables["ReportFirmList"];
			// A current reporting firm is preselected on the right only if it was a member of the
			// previous period's instance; names come from the current list, not the old instance.
			for(int i=0;i<reportFirmCurrentTab.Rows.Count;i++) {
				string tempFirmCode=HBBBString.ToString(reportFirmCurrentTab.Rows[i]["ReportFirmCode"]);
				rowFilter="JoinFirmCode='"+tempFirmCode+"'";
				consoFrontSonView.RowFilter=rowFilter;
				if(consoFrontSonView.Count>0){
					DataRow chooseRow=dataTab.NewRow();
					chooseRow["JoinFirmCode"]=reportFirmCurrentTab.Rows[i]["ReportFirmCode"];
					chooseRow["JoinFirmName"]=reportFirmCurrentTab.Rows[i]["ReportFirmName"];
					dataTab.Rows.Add(chooseRow);
				}
			}
			// The left list shows all remaining reporting firms, selected or not, and both sides
			// must be set before DataBind.
			this.SetFirmList_Left(firmData);
			this.SetFirmList_Right(chooseData);
			this.firmList.DataBind();
		}

		/// <summary>
		/// 构建修改时的列表
		/// </summary>
		public void FillChooseInUpdate(string operfirmCode, string sampleID, string instanceID, string currentPeriod) {
			//得到当前期间的列表
			ReportStateSystem reportStateSys = new ReportStateSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			ReportFirmListData firmData = reportStateSys.GetReportFirmList(sampleID, currentPeriod);
			DataTable reportFirmCurrentTab = firmData.Tables["ReportFirmList"];
			//处理被转出的公司
			firmData=DealDevolve(firmData,operfirmCode,sampleID);
			//得到本实例的公司列表
			ConsolidateInstanceSystem consoInstanceSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			// Preselection uses this instance's own members instead of the previous period's, but
			// keeps only those still in the current reporting list.
			ConsolidateInstanceData consoInstanceData=consoInstanceSys.GetConsolidateInstanceByID(operfirmCode,instanceID);
			DataTable consoFrontSonTab=consoInstanceData.Tables["ConsolidateInstanceSon"];
			DataView consoFrontSonView=new DataView(consoFrontSonTab);
			string rowFilter="";
			ConsolidateInstanceData chooseData=new ConsolidateInstanceData();
			DataTable dataTab=chooseData.Tables["ConsolidateInstanceSon"];
			ReportFirmListData tabFirms = new ReportFirmListData();
			DataTable chooseTab=tabFirms.Tables["ReportFirmList"];
			for(int i=0;i<reportFirmCurrentTab.Rows.Count;i++) {
				string tempFirmCode=HBBBString.ToString(reportFirmCurrentTab.Rows[i]["ReportFirmCode"]);
				rowFilter="JoinFirmCode='"+tempFirmCode+"'";
				consoFrontSonView.RowFilter=rowFilter;
				if(consoFrontSonView.Count>0){
					DataRow chooseRow=dataTab.NewRow();
					chooseRow["JoinFirmCode"]=reportFirmCurrentTab.Rows[i]["ReportFirmCode"];
					chooseRow["JoinFirmName"]=reportFirmCurrentTab.Rows[i]["ReportFirmName"];
					dataTab.Rows.Add(chooseRow);
				}
			}
			this.SetFirmList_Left(firmData);
			this.SetFirmList_Right(chooseData);
			this.firmList.DataBind();
		}
		/// <summary>
		/// 填充详细数据
		/// </summary>
		/// <param name="firmCode">当前企业</param>
		/// <param name="sampleID">本次样本</param>
		/// <param name="instanceID">实例</param>
		/// <param name="currentPeriod">当前期间</param>
		private void FillChooseInDetail(string firmCode,string sampleID,string instanceID,string currentPeriod) {
			//得到实例数据
			ConsolidateInstanceSystem consoInstanceSys=new ConsolidateInstanceSystem(this.GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR));
			// Detail fills only the right-hand side with the stored members, without checking them
			// against the reporting list and without a left list or tree.
			ConsolidateInstanceData consoInstanceData=consoInstanceSys.GetConsolidateInstanceByID(firmCode,instanceID);
			this.SetFirmList_Right(consoInstanceData);
			this.firmList.DataBind();
		}
		#endregion
		/// <summary>
		/// 判断合并范围是否至少有2个企业
		/// </summary>
		/// <param name="instanceData">实例数据</param>
		/// <returns>是否</returns>
		private bool JudegeRangeFirmCount(ConsolidateInstanceData instanceData) {
			// Throws Error_RangeFirmCount when the instance has zero or one member row, so a valid
			// range has at least two firms.
			DataTable tableChooseList=instanceData.Tables["ConsolidateInstanceSon"];
			int count=tableChooseList.Rows.Count;
			if(count<=1) {
				CommonException  ex=new CommonException(Error_RangeFirmCount);
				throw ex;
			}
			return true;
		}
		#endregion
	}
}
