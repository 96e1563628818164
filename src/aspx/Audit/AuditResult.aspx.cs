/*
 * Queries stored audit results for one report template, period, formula and filter, and shows them
 * in a grid whose firm codes link to AuditResultDetail.aspx. On the first load, InitPage fills the
 * template and formula dropdowns, preferring the template kept under AuditList_SampleID, and sets
 * up the period control from the template's period type. Every postback first runs
 * InitIndexChange, which enables or disables the filter dropdowns and stores the report type in
 * session before the control events run. A search also stores the period and template ID in
 * session, so the detail page reads all three values from there and the firm code from its own
 * request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Exceptions;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
namespace SELSARO.HBBB.Web.aspx.Audit
{
	/// <summary>
	/// AuditResult 的摘要说明。
	/// </summary>
	public class AuditResult : PageBase
	{
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr; 
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labSample;
		protected System.Web.UI.WebControls.Label labPeriod;
		protected System.Web.UI.WebControls.Label lblReportFirm;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.DropDownList TPLayer;
		protected System.Web.UI.WebControls.DropDownList DDLSampleName;
		protected System.Web.UI.WebControls.DropDownList DDLFormulaName;
		protected System.Web.UI.WebControls.DropDownList DDLReportType;
		protected System.Web.UI.WebControls.DropDownList DDLSearchType;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.Label lblSampleT;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label lblSampleType;
		protected System.Web.UI.WebControls.Label lblPeriod;
		protected System.Web.UI.WebControls.Label lblSearchType;
		protected System.Web.UI.WebControls.Label lblReportType;
		/// <summary>
		/// Result grid; counting in the order InitializeTable adds them, the columns are firm code
		/// link, firm name, pass result, formula name, problem level, audit date and message text,
		/// and btnSearch shows or hides them by index.
		/// </summary>
		protected TableCtlNoNavi UC_AuditResultList;
		protected System.Web.UI.WebControls.Label lblAuditCon;
		protected PeriodCtrl periodCtrl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			FunctionCode = "AuditResult";
			if(!IsPostBack)
			{
				InitPage(null);
			}
			else
			{
				// Click and selection handlers are raised after Load, so the dropdown state and
				// the ReportType session value are settled before they run.
				InitIndexChange();
			}
		}

		private void InitPage(string period)
		{
			// Report type 0 stays in session until a postback stores the dropdown's value through
			// InitIndexChange.
			Session.Add("ReportType",0);
			string strSampleID =InitDDL();
			if(strSampleID.Equals(""))
			{
				throw new Exception("没有已应用的样表，不能执行审核结果查询操作！");
			}

            //载入年月控件，年月单位控件/
            periodCtrl.CurrentTime = HBBBString.ToString(base.Request["Period"]);
            periodCtrl.UCSelfName = "periodCtrl";
            // 样表的类型
            SampleAttribSystem sampleSys = new  SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            SampleAttribData dataType = new SampleAttribData();
            dataType = sampleSys.GetSampleAttribByID(Convert.ToInt32(strSampleID));
            string sType =Convert.ToString(dataType.Tables["SampleAttrib"].Rows[0]["SType"]);
            // The period control needs the template type to offer the matching period units.
            periodCtrl.SampleType = sType;
            //没数据时，通过隐藏字段来获得sampleType
            this.txtSampleType.Text = sType;
            //取年月控件标记和样表中记录类型一致避免不一致！！
            lblSampleType.Text =periodCtrl.SampleTypeName;
		}
		protected override void OnInit(EventArgs e)
		{
			FunctionCode = "AuditResult";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Columns are added before base.OnInit on every request, so the grid has them on
			// postbacks too.
			InitializeTable();
			
			base.OnInit(e);
		}
		
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.DDLSampleName.SelectedIndexChanged += new System.EventHandler(this.DDLSampleName_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        #region 用户自定义函数
        /// <summary>
        /// DDLSampleName初始化
        /// </summary>
        /// <returns>返回样表ID，如果为""表示数据库没有指定可用样表</returns>
        private string InitDDL()
        {
            //获取当前企业
            string strCurrFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
            //样表名称初始化//
            SampleAttribSystem sampleSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            SampleAttribData data = new SampleAttribData();
            data = sampleSys.GetCanUsedSampleByFirmID(strCurrFirmCode);
            this.DDLSampleName.DataSource = data;
            this.DDLSampleName.DataTextField = "SName";
            this.DDLSampleName.DataValueField = "SampleAttribID";
            this.DDLSampleName.DataBind();
            string strSampleID = null;
            //页面刷新等转到当前页面来的时，先要判断下拉列表选择的记录
            if (Session["AuditList_SampleID"] != null)
            {
                strSampleID = Convert.ToString(Session["AuditList_SampleID"]);
                // The stored template is selected by its ID; if it is no longer usable, the current selection is used.
                ListItem savedItem = this.DDLSampleName.Items.FindByValue(strSampleID);
                if (savedItem != null)
                    this.DDLSampleName.SelectedIndex = this.DDLSampleName.Items.IndexOf(savedItem);
                else
                    strSampleID = DDLSampleName.SelectedValue;
            }
            else if (DDLSampleName.SelectedValue == null)
            {
                strSampleID = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SampleAttribID"]);
            }
            else
            {
                strSampleID = DDLSampleName.SelectedValue;
            }

            // An empty list gives an empty selected value, which raises CommonException 1302, so
            // the formula dropdown is never bound for an empty template ID.
            if (strSampleID.Equals(""))
            {
                throw new CommonException(1302L);
            }
            //公式名称初始化//
            InitDDLFormulaName(strSampleID);
			
			return strSampleID;

		}
		/// <summary>
		/// 样表名称索引事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DDLSampleName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			MessageLabel.Text = "";
			// 提示信息//
			//sampale列表索引的变化可能引发periodcontrol的misty年月类型控件的刷新！mark
			string period=periodCtrl.ReturnPeriod;
			// 样表的类型
			SampleAttribSystem sampleSys = new  SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			
			SampleAttribData dataType = new SampleAttribData();
			// The template type is reloaded so Refresh can rebuild the period control for the new
			// type, and then the formula list is rebound for the new template.
			dataType = sampleSys.GetSampleAttribByID(Convert.ToInt32(this.DDLSampleName.SelectedValue));
			string sType =Convert.ToString(dataType.Tables["SampleAttrib"].Rows[0]["SType"]);
			//载入年月控件，年月单位控件/
			periodCtrl.SampleType = sType;
			periodCtrl.Refresh();

			this.txtSampleType.Text = sType;
			//取年月控件标记和样表中记录类型一致避免不一致！！
			lblSampleType.Text =periodCtrl.SampleTypeName;

			//公式名称
			InitDDLFormulaName(DDLSampleName.SelectedValue);
		}
		/// <summary>
		/// 查询按钮的事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			MessageLabel.Text = "";
            // A year the period control rejects stops the search with a message, before anything
            // is stored in session.
            if (!periodCtrl.IsRightYear()) {MessageLabel.Text = "请输入正确的年份！";return;}
			//初始化变量
			DataSet auditData = new DataSet();
			AuditResultSystem auditResultSys = new AuditResultSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			string sampleID = DDLSampleName.SelectedValue;
            string period = periodCtrl.ReturnPeriod;

            //保存搜索时间到Session中：用于详细信息调取//
            Session.Add("DetailPeriod", period);
            // Both values are saved before the period is checked, so even an empty period
            // overwrites what the detail page will read.
            Session.Add("DetailSampleID", sampleID);

            // An empty period ends the search without a message and leaves the grid unchanged.
            if (period.Equals(""))
            {
                //判断“时间填写格式不符”
                return;
            }
            string reportType = DDLReportType.SelectedValue;
            string formulaID = DDLFormulaName.SelectedValue;
			string searchType = DDLSearchType.SelectedValue;
			//检查是否为报表公式
			if(formulaID.Equals(""))
			{
                // An empty formula dropdown has an empty selected value, which is taken to mean
                // the template has no formulas, so no query is made.
                MessageLabel.Text = "此样表没有定义审核公式，无审核结果记录！";
				return;
			}

			auditData = auditResultSys.GetAuditResultData(sampleID,period,reportType,formulaID,searchType);
			// Report type 1 shows formula name, level and message (columns 3, 4 and 6) and hides
			// the pass result (column 2).
			if(reportType.Equals("1"))
			{
				//判断为为公式审核
				UC_AuditResultList.Columns[3].Visible = true;
				UC_AuditResultList.Columns[4].Visible = true;
				UC_AuditResultList.Columns[6].Visible = true;
				UC_AuditResultList.Columns[2].Visible = false;
			}
			else if(reportType.Equals("0"))
			{
				// Under report type 0, search type 0 shows the pass result instead of those three
				// columns, and search type 1 shows the same set as report type 1; any other
				// combination keeps the visibility the grid already had.
				if(searchType.Equals("0"))
				{
					//搜索条件为未通过列表
					UC_AuditResultList.Columns[3].Visible = false;
					UC_AuditResultList.Columns[4].Visible = false;
					UC_AuditResultList.Columns[6].Visible = false;
					UC_AuditResultList.Columns[2].Visible = true;
					//该处修改为指定列名称；
					auditData.Tables[0].Columns.Add("formulaName");
					auditData.Tables[0].Columns.Add("MsgLayer");
					auditData.Tables[0].Columns.Add("MsgContent");
					// Columns.Add throws on a duplicate name, so the three adds above need a
					// result table that has no formulaName, MsgLayer or MsgContent column; the
					// empty columns give the hidden grid columns fields to bind to, and
					// AcceptChanges marks the table unchanged.
					auditData.AcceptChanges();
				}
				else if(searchType.Equals("1"))
				{
					//搜索条件为已通过列表
					UC_AuditResultList.Columns[3].Visible = true;
					UC_AuditResultList.Columns[4].Visible = true;
					UC_AuditResultList.Columns[6].Visible = true;
					UC_AuditResultList.Columns[2].Visible = false;
				}
			}

			UC_AuditResultList.DataSource = auditData;
			UC_AuditResultList.DataMember = auditData.Tables[0].TableName;
			UC_AuditResultList.DataBind();
		}

        #region 表格初始化
        /// <summary>
        /// 表格初始化
        /// </summary>
        private void InitializeTable()
        {
            String period = base.Request["Period"];
            String sampleID = this.DDLSampleName.SelectedValue;
            // Firm code cells link to the detail page, which reads FirmCode from its request;
            // IdentityColumnCaption below also names FirmCode.
            TemplateColumn tpFirmCodeColumn = UC_AuditResultList.AddHyperLinkDataColumn("公司编码", "../../aspx/Audit/AuditResultDetail.aspx");
            ((HyperLinkDataColumnTemplate)(tpFirmCodeColumn.ItemTemplate)).BindColumnCaption = "FirmCode";
            ((HyperLinkDataColumnTemplate)(tpFirmCodeColumn.ItemTemplate)).IdentityColumnCaption = "FirmCode";

            TemplateColumn tpFirmNameColumn = UC_AuditResultList.AddDataColumn("公司名称");
            ((DataColumnTemplate)(tpFirmNameColumn.ItemTemplate)).BindColumnCaption = "FirmName";

            // Laid out as code then caption: IsPass Y is shown as passed and N as failed.
            string[] strIsPass = { "Y", "通过", "N", "未通过" };
            TemplateColumn tpIsPassColumn = UC_AuditResultList.AddDataColumn("审核结果", strIsPass);
            ((DataColumnTemplate)(tpIsPassColumn.ItemTemplate)).BindColumnCaption = "IsPass";

            TemplateColumn tpFormulaNameColumn = UC_AuditResultList.AddDataColumn("审核条件");
            ((DataColumnTemplate)(tpFormulaNameColumn.ItemTemplate)).BindColumnCaption = "formulaName";

            string[] strMsgLayer = { "0", "警告", "1", "错误" };
            TemplateColumn tpMsgLayerColumn = UC_AuditResultList.AddDataColumn("问题级别", strMsgLayer);
            ((DataColumnTemplate)(tpMsgLayerColumn.ItemTemplate)).BindColumnCaption = "MsgLayer";

            TemplateColumn tpAuditDateColumn = UC_AuditResultList.AddDataColumn("审核时间");
            ((DataColumnTemplate)(tpAuditDateColumn.ItemTemplate)).BindColumnCaption = "AuditDate";

            TemplateColumn tpMsgContentColumn = UC_AuditResultList.AddDataColumn("审核提示信息");
            ((DataColumnTemplate)(tpMsgContentColumn.ItemTemplate)).BindColumnCaption = "MsgContent";
            //标识列： 为了方便处理
            UC_AuditResultList.IdentityColumnCaption = "FirmCode";
        }
        #endregion
        /// <summary>
		/// 公式DDL初始化
		/// </summary>
		/// <param name="sampleID"></param>
		private void InitDDLFormulaName(string sampleID)
		{
			// FormulaID becomes the item value that btnSearch reads; a template with no formulas
			// leaves the dropdown empty.
			AuditFormulaDefineSystem auditFormulaSys = new AuditFormulaDefineSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			AuditFormulaData data = new AuditFormulaData();
			data = auditFormulaSys.GetAuditFormulaDataBySampleID(sampleID);
			this.DDLFormulaName.DataSource =  data;
			this.DDLFormulaName.DataTextField = "FormulaName";
			this.DDLFormulaName.DataValueField = "FormulaID";
			this.DDLFormulaName.DataBind();
		}
		/// <summary>
		/// 下拉索引变化
		/// </summary>
		private void InitIndexChange()
		{
			MessageLabel.Text = "";
			// Report type 1 disables both the search type and formula filters and stores 1 in
			// session; report type 0 stores 0, enables the search type, and enables the formula
			// filter only when the search type is 1; other combinations change nothing.
			if(DDLReportType.SelectedValue=="1")
			{
				//记录类型为错误审核信息
				Session.Add("ReportType",1);
				DDLSearchType.Enabled = false;
				DDLFormulaName.Enabled = false;
			}
			else if(DDLReportType.SelectedValue=="0" && DDLSearchType.SelectedValue=="1")
			{
				//记录类型为公式审核
				Session.Add("ReportType",0);
				DDLSearchType.Enabled = true;
				DDLFormulaName.Enabled = true;				
			}
			else if(DDLReportType.SelectedValue=="0" && DDLSearchType.SelectedValue=="0")
			{
				//记录类型为公式审核
				Session.Add("ReportType",0);
				DDLSearchType.Enabled = true;
				DDLFormulaName.Enabled = false;				
			}
		}
        #endregion
    }
}
