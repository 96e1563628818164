/*
 * Shows one reporting firm's per-period report list for a sample and lets the user delete period
 * data or flip a period's submission state. Page_Load reads the sample, firm and sample class from
 * the query string and stores the sample id as assistant data. It then calls GetInitializeData,
 * which fetches page one of the period report states and binds the TableCtl grid. InitializeTable
 * runs in OnInit on every request, so the grid's columns and paging and command handlers exist
 * before postback events fire. Each paging handler re-queries one zero-based page and updates the
 * grid's page number, while ItemCommand handles the Delete and States row commands and then
 * reloads page one.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.Report
{
    public class ReportListToAnalyse : PageBase
    {

        /// <summary>
        /// Resource manager used only for the success messages that ItemCommand shows after a
        /// delete or a state change.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        /// <summary>
        /// Chinese display texts for tooltips, captions and confirmation prompts; several also act
        /// as lookup keys, so changing a value changes behaviour as well as wording.
        /// </summary>
        private const string	DELETE			= "删除";
        private const string	STATEDEAL		= "状态处理";
        private const string	REPORTFIMR		= "填报期间";
        private const string	STATE			= "状态";
        private const string	HURRYREPORT		= "催报";
        private const string	FORCEREPORT		= "强制上报";
        private const string	MODIFYREPORT	= "更改填报";
        private const string	NOMODIFYREPORT	= "不能更改填报！";
        private const string	MODIFY_AFFIRM	= "你确认要更改填报吗？";
        private const string	DELETE_AFFIRM   = "确定要删除吗？";
        /// <summary>
        /// State display texts: the state text column maps state codes 0 to 7 onto these, and
        /// ItemCommand compares a row's shown text against them to pick the new state code.
        /// </summary>
        private const string	IS_ASSIGN		= "未填报";
        private const string	REPORT			= "已填报";
        private const string	NO_PASS			= "审核未通过";
        private const string	PASS			= "已上报";
        private const string	CANCEL			= "取消上报";
        private const string	FORCE		    = "强制上报";
        private const string	APPLYCANCEL     = "申请取消上报";
        private const string	NOTMOVE         = "已封账";
        private const string    CANCEL_AFFIRM   = "您确定要取消上报吗？";
        private const string	FORCE_AFFIRM    = "您确定要强制上报吗？";
        private const string    NO_AFFIRM       = "不能更改状态！";
        /// <summary>
        /// Names for sample classes, returned by GetTypeName for the one-letter codes D, Y, H, S
        /// and M.
        /// </summary>
        private const string    	DAY             ="日报";
        private const string	YEAR		="年报";
        private const string	HALFYEAR	="半年报";
        private const string	QUARTER		="季报";
        private const string	MONTH		="月报";
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.WebControls.Label lblSampleClass;

        protected System.Web.UI.WebControls.Label lblReportFirm;

        protected SELSARO.HBBB.Web.modules.component.TableCtl UC_ReportListToAnalyse;
        /// <summary>
        /// Passed unchanged to every RetrievePeriodReportStateList call; nothing in this class sets
        /// it to true.
        /// </summary>
        protected bool isAnalyseFirm = false;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSample;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label lblReportFirmName;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // FunctionCode is set here on every load, after OnInit has already set it to a
            // different value.
            this.FunctionCode = "ReportListToAnalyse";
            if(!this.IsPostBack)
            {
                // The query string supplies SampleID, ReportFirmCode, SampleClass and TypeValue;
                // the same values are read again on postbacks by the data and paging methods.
                string SampleID=HBBBString.Trim(Request["SampleID"]);
                string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
                SampleAttribSystem	rs=new SampleAttribSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
                // int.Parse throws if SampleID is missing or not numeric, and Rows[0] assumes the
                // sample exists, so a bad id fails here before anything is bound.
                string SampleName=HBBBString.ToString(rs.GetSampleAttribByID(int.Parse(SampleID)).Tables["SampleAttrib"].Rows[0]["SName"]);
                string SampleClass=HBBBString.Trim(Request["SampleClass"]);
                string SessionFirmCode = this.GetSessionStringValue(SESSION_FIRMCODE);
                string userCode=this.GetSessionStringValue(SESSION_USERCODE);
                // Assistant data keeps the sample id under the page key so later handlers can read
                // it; the SessionFirmCode entry holds the report firm code from the query string,
                // not the session firm code.
                this.SetAssistantData("ReportListToAnalyse","SampleID",SampleID);
                this.SetAssistantData("ReportListToAnalyse","SessionFirmCode",ReportFirmCode);
                this.SetAssistantData("ReportListToAnalyse","SessionUserCode",userCode);
                lblSample.Text=SampleName;
                lblSampleClass.Text=GetTypeName(SampleClass);
                FirmSystem firmRs=new FirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                SELSARO.HBBB.Common.Data.FirmData firmDs=new SELSARO.HBBB.Common.Data.FirmData();
                // A firm lookup with no Company row is treated as a firm deleted by hbbb; in that
                // case the label is filled later from the report state data.
                firmDs=firmRs.GetFirmByCode(ReportFirmCode);
                //是否已被 hbbb 删除
                bool firmIsDeleted = false; 
                if(firmDs.Tables["Company"].Rows.Count > 0)
                {
                    lblReportFirm.Text=HBBBString.ToString(firmDs.Tables["Company"].Rows[0]["cComAbbName"]);
                }
                else
                {
                    firmIsDeleted = true;
                }
                // Runs before Period is stored, so the first data load does not depend on
                // TypeValue.
                GetInitializeData(firmIsDeleted);
                string typeValue=HBBBString.ToString(Request["TypeValue"]);//报表取数标志
                this.SetAssistantData("ReportListToAnalyse","Period",typeValue);
                this.SetAssistantData("ReportListToAnalyse","SampleID",SampleID);
            }
        }
        /* 获取相关的初始数据
         * PARAMETER：firmIsDeleted：单位是否已被 hbbb 删除
         */
        private void GetInitializeData(bool firmIsDeleted)
        {
            string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
            string SampleClass=HBBBString.Trim(Request["SampleClass"]);
            string SampleID=this.GetAssistantData("ReportListToAnalyse","SampleID");
            int RowCount=0;
            ReportStateSystem rsyt=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // Page index 0 asks for the first page; RowCount comes back through the ref parameter
            // as the total row count and drives the page count.
            ReportStateData rd=rsyt.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,this.isAnalyseFirm, 0,ref RowCount);
            // Must follow the query so the total is known; with zero rows the page number becomes
            // 0 instead of 1.
            InitIndex(RowCount);	//初始化总页数和当前页数
            if(firmIsDeleted)
            {
                // Takes the firm name from the first report state row, so this branch expects at
                // least one row to be returned.
                this.lblReportFirm.Text = HBBBString.ToString(rd.Tables["ReportState"].Rows[0]["ReportFirmName"]);
            }
            // Every call rebinds from page one, which is why deletes and state changes send the
            // user back to the first page.
            this.UC_ReportListToAnalyse.DataSource=rd;
            this.UC_ReportListToAnalyse.DataMember="ReportState";
            this.UC_ReportListToAnalyse.DataBind();
        }
        /* 初始化DataGrid
         */
        private void InitializeTable()
        {
            string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
            string SampleID = Request["SampleID"];
            SampleAttribSystem ss=new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // The sample GUID is looked up here because the edit scripts and the period hyperlink
            // both pass it to TempCell.htm.
            string SampleGuid=HBBBString.ToString(ss.GetSampleAttribByID(Int32.Parse(SampleID)).Tables["SampleAttrib"].Rows[0]["SampleGuid"]);
            // Values are encoded once here and reused in every edit script built below.
            string scriptSampleID=ScriptUrlValue(SampleID);
            string scriptSampleGuid=ScriptUrlValue(SampleGuid);
            string scriptReportFirmCode=ScriptUrlValue(ReportFirmCode);
            // Handlers are attached during OnInit on every request; if they were attached only on
            // first load, paging and row clicks on postback would have no handler.
            this.UC_ReportListToAnalyse.OnPagingFirstHandler += new TableCtl.PagingFirstHandler(this.First);
            this.UC_ReportListToAnalyse.OnPagingFrontHandler += new TableCtl.PagingFrontHandler(this.Front);
            this.UC_ReportListToAnalyse.OnPagingNextHandler += new TableCtl.PagingNextHandler(this.Next);
            this.UC_ReportListToAnalyse.OnPagingLastHandler += new TableCtl.PagingLastHandler(this.Last);
            this.UC_ReportListToAnalyse.OnPagingTurnToHandler += new TableCtl.PagingTurnToHandler(this.GoTo);
            this.UC_ReportListToAnalyse.OnItemCommandHandler += new TableCtl.ItemCommandHandler(this.ItemCommand);
            // Delete column with a confirmation prompt; its command name Delete is what
            // ItemCommand matches.
            TemplateColumn imageColumn=this.UC_ReportListToAnalyse.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif",DELETE,DELETE_AFFIRM,"Delete");
            // One entry per state code 0 to 7; codes 0, 1, 2 and 4 get the edit image and a click
            // script, while 3, 5, 6 and 7 get the other image, the cannot-change tooltip and no
            // event.
            State[] editState=new State[8];
            editState[0].Value="0";
            editState[0].Enabled=true;
            editState[0].ToolTip=MODIFYREPORT;
            editState[0].ImageUrl="../../../image/hbbb/table/edit.gif";
            editState[0].EventName="OnClick";
            // Opens TempCell.htm in a new window with Type=M and PageType=M; the %SurfaceID% and
            // %STimeStamp% markers are not filled in by this method.
            editState[0].ScriptBlock="javascript:window.open('TempCell.htm?SampleID="+scriptSampleID+"&SurfaceID=%SurfaceID%&SampleGUID="+scriptSampleGuid+"&FirmReportCode="+scriptReportFirmCode+"&STimeStamp=%STimeStamp%&Type=M&PageType=M','_blank');return false;";
            editState[1].Value="1";
            editState[1].Enabled=true;
            editState[1].ToolTip=MODIFYREPORT;
            editState[1].ImageUrl="../../../image/hbbb/table/edit.gif";
            editState[1].EventName="OnClick";
            editState[1].ScriptBlock="javascript:window.open('TempCell.htm?SampleID="+scriptSampleID+"&SurfaceID=%SurfaceID%&SampleGUID="+scriptSampleGuid+"&FirmReportCode="+scriptReportFirmCode+"&STimeStamp=%STimeStamp%&Type=M&PageType=M','_blank');return false;";
            editState[2].Value="2";
            editState[2].Enabled=true;
            editState[2].ToolTip=MODIFYREPORT;
            editState[2].ImageUrl="../../../image/hbbb/table/edit.gif";
            editState[2].EventName="OnClick";
            editState[2].ScriptBlock="javascript:window.open('TempCell.htm?SampleID="+scriptSampleID+"&SurfaceID=%SurfaceID%&SampleGUID="+scriptSampleGuid+"&FirmReportCode="+scriptReportFirmCode+"&STimeStamp=%STimeStamp%&Type=M&PageType=M','_blank');return false;";
            editState[3].Value="3";
            editState[3].Enabled=true;
            editState[3].ToolTip=NOMODIFYREPORT;
            editState[3].ImageUrl="../../../image/hbbb/table/Employ.gif";
            editState[4].Value="4";
            editState[4].Enabled=true;
            editState[4].ToolTip=MODIFYREPORT;
            editState[4].ImageUrl="../../../image/hbbb/table/edit.gif";
            editState[4].EventName="OnClick";
            editState[4].ScriptBlock="javascript:window.open('TempCell.htm?SampleID="+scriptSampleID+"&SurfaceID=%SurfaceID%&SampleGUID="+scriptSampleGuid+"&FirmReportCode="+scriptReportFirmCode+"&STimeStamp=%STimeStamp%&PageType=M&Type=M','_blank');return false;";
            editState[5].Value="5";
            editState[5].Enabled=true;
            editState[5].ToolTip=NOMODIFYREPORT;
            editState[5].ImageUrl="../../../image/hbbb/table/Employ.gif";
            editState[6].Value="6";
            editState[6].Enabled=true;
            editState[6].ToolTip=NOMODIFYREPORT;
            editState[6].ImageUrl="../../../image/hbbb/table/Employ.gif";
            editState[7].Value="7";
            editState[7].Enabled=true;
            editState[7].ToolTip=NOMODIFYREPORT;
            editState[7].ImageUrl="../../../image/hbbb/table/Employ.gif";
            // The multi-state edit column chooses which entry to show from each row's State value.
            imageColumn=this.UC_ReportListToAnalyse.AddMultiState2Column(editState,"Update");
            ((MultiStateColumnTemplate2)imageColumn.ItemTemplate).BindColumnCaption="State";
            // Entries are added in groups of four: a state code, an image path, an action label
            // and a confirmation text; codes 1, 2 and 4 offer a forced submit, 3, 5 and 6 offer
            // cancellation, and 0 and 7 show the cannot-change text twice.
            ArrayList imageState=new ArrayList();
            imageState.Add("0");
            imageState.Add("../../../Image/hbbb/Table/Cease.gif");
            imageState.Add(NO_AFFIRM);
            imageState.Add(NO_AFFIRM);
            imageState.Add("1");
            imageState.Add("../../../Image/hbbb/Table/Checkout.gif");
            imageState.Add("强制上报");
            imageState.Add(FORCE_AFFIRM);
            imageState.Add("2");
            imageState.Add("../../../Image/hbbb/Table/Checkout.gif");
            imageState.Add("强制上报");
            imageState.Add(FORCE_AFFIRM);
            imageState.Add("3");
            imageState.Add("../../../Image/hbbb/Table/Checkin.gif");
            imageState.Add(CANCEL);
            imageState.Add(CANCEL_AFFIRM);
            imageState.Add("4");
            imageState.Add("../../../Image/hbbb/Table/Checkout.gif");
            imageState.Add("强制上报");
            imageState.Add(FORCE_AFFIRM);
            imageState.Add("5");
            imageState.Add("../../../Image/hbbb/Table/Checkin.gif");
            imageState.Add(CANCEL);
            imageState.Add(CANCEL_AFFIRM);
            imageState.Add("6");
            imageState.Add("../../../Image/hbbb/Table/Checkin.gif");
            imageState.Add(CANCEL);
            imageState.Add(CANCEL_AFFIRM);
            imageState.Add("7");
            imageState.Add("../../../Image/hbbb/Table/Cease.gif");
            imageState.Add(NO_AFFIRM);
            imageState.Add(NO_AFFIRM);
            // Clicks in this column raise the States command that ItemCommand handles.
            imageColumn=this.UC_ReportListToAnalyse.AddMultiStateColumn(imageState,"States");
            ((MultiStateColumnTemplate)imageColumn.ItemTemplate).BindColumnCaption="State";
            // The period column links to TempCell.htm with SurfaceID and STimeStamp as row
            // identity values and Type=S, opening in a new window.
            imageColumn=this.UC_ReportListToAnalyse.AddHyperLinkDataColumn(REPORTFIMR,//标题
                "../../aspx/Report/TempCell.htm");//url
            ((HyperLinkDataColumnTemplate)imageColumn.ItemTemplate).BindColumnCaption="TypeName";
            ((HyperLinkDataColumnTemplate)imageColumn.ItemTemplate).IdentityColumnCaptions=new String[]{"SurfaceID","STimeStamp"};
            ((HyperLinkDataColumnTemplate)imageColumn.ItemTemplate).AppendArgument="FirmReportCode="+ReportFirmCode+"&SampleID="+SampleID+"&SampleGUID="+SampleGuid+"&PageType=M&Type=S";
            ((HyperLinkDataColumnTemplate)imageColumn.ItemTemplate).Target="_blank";
            // Alternating code and text pairs map each State code to its display text, for example
            // 3 to the already-submitted text and 6 to the cancellation-requested text.
            string[] imgDataField=new string[]{"0",IS_ASSIGN,"1",REPORT,"2",NO_PASS,"3",PASS,"4",CANCEL,"5","强制上报","6",APPLYCANCEL,"7",NOTMOVE};
            imageColumn=this.UC_ReportListToAnalyse.AddDataColumn(STATE,imgDataField);
            ((DataColumnTemplate)imageColumn.ItemTemplate).BindColumnCaption="State";
            // Hidden SurfaceID and STimeStamp columns carry each row's keys; ItemCommand looks up
            // labels with these names to know which period was clicked.
            imageColumn=this.UC_ReportListToAnalyse.AddDataColumn("");
            ((DataColumnTemplate)imageColumn.ItemTemplate).BindColumnCaption="SurfaceID";
            imageColumn.Visible=false;
            imageColumn=this.UC_ReportListToAnalyse.AddDataColumn("");
            ((DataColumnTemplate)imageColumn.ItemTemplate).BindColumnCaption="STimeStamp";
            imageColumn.Visible=false;
            // SurfaceID is the row identity used by the grid control.
            this.UC_ReportListToAnalyse.IdentityColumnCaption="SurfaceID";
        }

        /* 将查询参数值编码后用于脚本中的字符串
         */
        private static string ScriptUrlValue(string value)
        {
            // URL encoding comes first so a value such as A&B becomes A%26B and cannot split the
            // query string; JavaScript string encoding then keeps the result inside the quoted
            // literal. Null becomes an empty string.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        /* 点首页
         */
        private void First(object sender, System.EventArgs e)
        {
            // First page is just a full reload from page one, the same as the initial load.
            GetInitializeData(false);
        }
        /* 点前一页
         */
        private void Front(object sender, System.EventArgs e)
        {
            // At page 1 or below nothing happens, so there is no request for a negative page.
            if(this.UC_ReportListToAnalyse.CurrentPageNo > 1)
            {
                ReportStateSystem rs=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                int RowCount=0;
                string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
                string SampleClass=HBBBString.Trim(Request["SampleClass"]);
                string SampleID = this.GetAssistantData("ReportListToAnalyse","SampleID");
                // The assignment expression lowers the current page number first and then
                // subtracts one more to get a zero-based index; going back from page 3 sets the
                // page to 2 and requests index 1.
                ReportStateData rd=rs.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,isAnalyseFirm,(UC_ReportListToAnalyse.CurrentPageNo=UC_ReportListToAnalyse.CurrentPageNo-1)-1,ref RowCount);
                // The page count is recomputed from the returned total, so rows added or removed
                // since the last load are reflected.
                SetPageCount(RowCount);
                UC_ReportListToAnalyse.DataSource=rd;
                UC_ReportListToAnalyse.DataBind();
            }
        }
        /* 点后一页
         */
        private void Next(object sender, System.EventArgs e)
        {
            ReportStateSystem rs=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int RowCount=0;
            // On the last page, or with zero pages, the click is ignored.
            if(this.UC_ReportListToAnalyse.CurrentPageNo < this.UC_ReportListToAnalyse.PageCount)
            {
                string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
                string SampleClass=HBBBString.Trim(Request["SampleClass"]);
                string SampleID = this.GetAssistantData("ReportListToAnalyse","SampleID");
                // Raises the page number first and then converts it to a zero-based index; from
                // page 2 of 5 the page becomes 3 and index 2 is fetched.
                ReportStateData rd=rs.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,isAnalyseFirm,(UC_ReportListToAnalyse.CurrentPageNo=UC_ReportListToAnalyse.CurrentPageNo+1)-1,ref RowCount);
                SetPageCount(RowCount);
                UC_ReportListToAnalyse.DataSource=rd;
                UC_ReportListToAnalyse.DataBind();
            }
        }
        /* 点末页
         */
        private void Last(object sender, System.EventArgs e)
        {
            ReportStateSystem rs=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int RowCount=0;
            string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
            string SampleClass=HBBBString.Trim(Request["SampleClass"]);
            string SampleID = this.GetAssistantData("ReportListToAnalyse","SampleID");
            // Uses the page count stored before this call to pick the zero-based last index; with
            // 3 pages index 2 is fetched.
            ReportStateData rd=rs.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,this.isAnalyseFirm,UC_ReportListToAnalyse.PageCount-1,ref RowCount);
            SetPageCount(RowCount);
            // The page number is set after SetPageCount, so it matches the freshly computed count.
            UC_ReportListToAnalyse.CurrentPageNo=UC_ReportListToAnalyse.PageCount;
            UC_ReportListToAnalyse.DataSource=rd;
            UC_ReportListToAnalyse.DataBind();
        }
        /* 点跳转
         */
        private void GoTo(object sender, System.EventArgs e)
        {
            // The grid has top and bottom navigation bars, each with its own go-to index.
            int GotoTop=UC_ReportListToAnalyse.NavigationBarTop.GotoIndex;
            int GotoButtom=UC_ReportListToAnalyse.NavigationBarButtom.GotoIndex;
            ReportStateSystem rs=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int RowCount=0;
            string ReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
            string SampleClass=HBBBString.Trim(Request["SampleClass"]);
            string SampleID = this.GetAssistantData("ReportListToAnalyse","SampleID");
            // The larger of the two indexes wins; for example top 4 and bottom 0 jumps to page 4,
            // and when they are equal the bottom value is used.
            if(GotoTop > GotoButtom)
            {
                // Page numbers outside 1 to PageCount are ignored and the grid stays as it was.
                if(GotoTop > 0 && GotoTop <= UC_ReportListToAnalyse.PageCount)
                {
                    ReportStateData rd=rs.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,this.isAnalyseFirm,GotoTop-1,ref RowCount);
                    SetPageCount(RowCount);
                    UC_ReportListToAnalyse.CurrentPageNo=GotoTop;
                    UC_ReportListToAnalyse.DataSource=rd;
                    UC_ReportListToAnalyse.DataBind();
                }
            }
            else
            {
                if(GotoButtom > 0 && GotoButtom <= UC_ReportListToAnalyse.PageCount)
                {
                    ReportStateData rd=rs.RetrievePeriodReportStateList(ReportFirmCode,SampleID,SampleClass,this.isAnalyseFirm,GotoButtom-1,ref RowCount);
                    SetPageCount(RowCount);
                    UC_ReportListToAnalyse.CurrentPageNo=GotoButtom;
                    UC_ReportListToAnalyse.DataSource=rd;
                    UC_ReportListToAnalyse.DataBind();
                }
            }
        }
        /* 初始化总页数和当前页数
         */
        private void InitIndex(int RowCount)
        {
            // Zero rows gives zero pages and page number 0; any rows give page number 1.
            int count=SetPageCount(RowCount);
            if(count==0)
            {
                this.SetPageNo(0);
            }
            else
            {
                this.SetPageNo(1);
            }
        }
        /* 初始化总页数
         * PARAMETER：RowCount行数
         */

        private int SetPageCount(int RowCount)
        {
            HBBBSysParaSystem h=new HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // Rows per page is read from system parameters on every call, so a setting change
            // applies on the next query.
            int num=h.LineNumPerPage;
            // Rounds up so a partial page counts: 45 rows at 20 per page gives 2.25, which becomes
            // 3 pages; 0 rows gives 0 pages.
            int pageCount = (int)Math.Ceiling((double)RowCount / (double)num);
            UC_ReportListToAnalyse.PageCount=pageCount;
            return pageCount;
        }
        /* 设置当前页面是第几页
         */
        private void SetPageNo(int CurrentNo)
        {
            UC_ReportListToAnalyse.CurrentPageNo = CurrentNo;
        }
        /*	表格的事件代理，当点击table里面的button的时候的事件
         * PARAMETER:
         * 		 source 原始引用，由UltimateGrid提供
         * 		 e事件对象
         * */
        private void ItemCommand(Object source, DataGridCommandEventArgs e)
        {
            // Stays false for any command other than Delete or States, and for a States click
            // whose text matches no known state.
            bool isSuccess=false;
            if(e.CommandName=="Delete")
            {
                // The row keys come from the hidden SurfaceID and STimeStamp labels in the clicked
                // row; a missing label would fail at the cast.
                Control surfaceIDCtrl=e.Item.FindControl("SurfaceID");
                string SurfaceID=HBBBString.Trim(((Label)surfaceIDCtrl).Text);
                string STimeStamp=HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);
                // Delete reads the sample id from assistant data, while the States branch below
                // reads it from the query string.
                string SampleID=this.GetAssistantData("ReportListToAnalyse","SampleID");
                ReportSystem rs=new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                //删除sampledata数据
                isSuccess=rs.DeleteSampleData(SampleID,SurfaceID,STimeStamp);
                // Only a successful delete shows the message, but both branches reload page one so
                // the grid shows current data.
                if(isSuccess)
                {
                    this.SetPageTip(resMgr.GetString("Report.DeleteOK"));//删除成功！
                    //删除后重新读取页面刷新数据
                    this.GetInitializeData(false);
                }
                else
                {
                    this.GetInitializeData(false);
                }
            }
            if(e.CommandName=="States")
            {
                Control surfaceIDCtrl=e.Item.FindControl("SurfaceID");
                string SurfaceID=HBBBString.Trim(((Label)surfaceIDCtrl).Text);
                string STimeStamp=HBBBString.Trim(((Label)e.Item.FindControl("STimeStamp")).Text);
                // The State label holds display text, not a code, so the comparisons below are
                // against the state text constants.
                string SampleID=HBBBString.Trim(Request["SampleID"]);
                string State=HBBBString.Trim(((Label)e.Item.FindControl("State")).Text);
                ReportStateSystem rsyt=new ReportStateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                // Texts for submitted, forced-submitted and cancellation-requested (codes 3, 5, 6)
                // move the row to code 4, the cancelled state.
                if(State.Equals(PASS) || State.Equals(FORCE) || State.Equals(APPLYCANCEL))
                {
                    State="4";
                    isSuccess=rsyt.setState(SampleID, SurfaceID, State, STimeStamp);
                }
                else if(State.Equals(IS_ASSIGN) || State.Equals(REPORT) || State.Equals(NO_PASS) || State.Equals(CANCEL))
                {
                    // Texts for unfilled, filled, failed-check and cancelled (codes 0, 1, 2, 4)
                    // move the row to code 5, forced submission; the sealed text for code 7
                    // matches neither branch and changes nothing.
                    State="5";
                    isSuccess=rsyt.setState(SampleID, SurfaceID, State, STimeStamp);
                }
                // The grid reloads only on success; otherwise the page keeps the old data and
                // shows no message.
                if(isSuccess)
                {
                    this.SetPageTip(resMgr.GetString("Report.UpdateOK"));
                    //更改后重新读取页面刷新数据
                    this.GetInitializeData(false);
                }
            }
        }
        /*通过SampleClass值返回SampleClassType属性
 */
        private string GetTypeName(string sType)
        {
            // Single-letter sample class codes; Y, H, S, M and D map to year, half-year, quarter,
            // month and day report names.
            if (sType.Equals("Y"))
            {
                return YEAR;
            }
            if (sType.Equals("H"))
            {
                return HALFYEAR;
            }
            if (sType.Equals("S"))
            {
                return QUARTER;
            }
            if (sType.Equals("M"))
            {
                return MONTH;
            }
            if(sType.Equals("D"))
            {
                return DAY;
            }
            // An unknown code leaves the class label empty instead of failing.
            return "";
        }


        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.FunctionCode = "SampleStateList";
            // Wires Page_Load through InitializeComponent before the table is built.
            InitializeComponent();
            // Columns and handlers must be rebuilt on every request, postbacks included, so grid
            // events can be routed back to this page.
            InitializeTable();
            // Session value IsDevolve equal to 1 removes three columns after they have been built.
            if(Convert.ToInt32(Session["IsDevolve"]) == 1)
            {
                // Columns are removed from the highest index down, so removing one does not shift
                // the positions of those still to be removed.
                this.UC_ReportListToAnalyse.Columns.RemoveAt(2);
                this.UC_ReportListToAnalyse.Columns.RemoveAt(1);
                this.UC_ReportListToAnalyse.Columns.RemoveAt(0);
            }
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
