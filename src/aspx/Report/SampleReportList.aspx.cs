/*
 * Lists the samples assigned for reporting to the logged-in firm in a paged TableCtl. OnInit
 * builds the grid columns and subscribes the paging handlers before base.OnInit, so they exist on
 * every request. The first load fetches page index 0 and sets the page count and number. Each
 * paging handler asks SampleAssignSystem.RetrieveReportSampleList for a zero-based page,
 * recomputes the page count from the returned row total and rebinds the "SampleOperate" table. The
 * control's page numbers are one-based, so each request passes the page number minus one.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState; 
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// SampleReportList 的摘要说明。
	/// </summary>
	public class SampleReportList : SELSARO.HBBB.Web.common.PageBase
	{
        protected System.Web.UI.WebControls.Label Label1;
        protected modules.component.TableCtl UC_SampleReportList;
        protected bool isWriterRole = false; 

        /// <summary>
        /// Column captions and sample-type labels shown in the grid.
        /// </summary>
        private const String NEWREPORT = "新建填报";
        private const String SAMPLEID = "样表名";
        private const String ASSIGNFLOW = "下发流程";
        private const String SAMPLETYPE = "样表类型";
        private const String SAMPLEOPERATEID = "样表下发批次";
        private const String FIRMOFASSIGN = "下发公司";
        private const String HYPOFIRM = "所属公司";
        private const String PEROIDREPOET = "期报";
        private const String EXACT = "精确";
        private const String DACK = "模糊";
        private const String DAY="日报";
        private const String YEAR = "年报";
        private const String HALFYEAR = "半年报";
        private const String QUARTER = "季报";
        private const String MONTH = "月报";

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Set before the postback check, so it applies on every request.
            this.FunctionCode = "ReceiveSampleReportList";  
            if(!IsPostBack)
            {
                GetInitializeData();
            }
		}
        /// <summary>
        /// Requests page index 0 and resets the page count and current page through InitIndex
        /// before binding; First reuses it to return to page 1.
        /// </summary>
        public void GetInitializeData()
        {
            string firmCode = GetSessionStringValue(SESSION_FIRMCODE);
            int nRowCount = 0;
            SampleAssignSystem system = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            SampleAssignData data = system.RetrieveReportSampleList(firmCode, 0, out  nRowCount);
            InitIndex(nRowCount);

            UC_SampleReportList.DataSource = data;
            UC_SampleReportList.DataMember = "SampleOperate";                                      
            UC_SampleReportList.DataBind();
        }

        /// <summary>
        /// Adds, in order, a new-report link opening TempCell.htm in a new window with SampleID,
        /// SampleGUID and Type=A. Next come a sample-name link to PeriodReportList.aspx with
        /// SampleID and SType, a sample-type column, the assigning firm's name, and a hidden
        /// SampleID column.
        /// </summary>
        private void InitializeTable()
        {
            UC_SampleReportList.OnPagingFirstHandler += new modules.component.TableCtl.PagingFirstHandler(this.First);
            UC_SampleReportList.OnPagingFrontHandler += new modules.component.TableCtl.PagingFrontHandler(this.Front);
            UC_SampleReportList.OnPagingNextHandler += new modules.component.TableCtl.PagingNextHandler(this.Next);
            UC_SampleReportList.OnPagingLastHandler += new modules.component.TableCtl.PagingLastHandler(this.Last);
            UC_SampleReportList.OnPagingTurnToHandler += new modules.component.TableCtl.PagingTurnToHandler(this.GoTo); 

            TemplateColumn hyperLinkNewColumn = UC_SampleReportList.AddHyperLinkColumn("../../aspx/Report/TempCell.htm", "../../../Image/hbbb/Table/Add.gif", NEWREPORT);
            (hyperLinkNewColumn.ItemTemplate as modules.component.HyperLinkColumnTemplate).IdentityColumnCaptions = new string[2] { "SampleID", "SampleGUID"};
            (hyperLinkNewColumn.ItemTemplate as modules.component.HyperLinkColumnTemplate).AppendArgument = "Type=A";
            (hyperLinkNewColumn.ItemTemplate as modules.component.HyperLinkColumnTemplate).Target = "_blank";

            TemplateColumn hyperLinkIdColumn = UC_SampleReportList.AddHyperLinkDataColumn(SAMPLEID, "../../aspx/Report/PeriodReportList.aspx");
            (hyperLinkIdColumn.ItemTemplate as modules.component.HyperLinkDataColumnTemplate).BindColumnCaption="SName";
            (hyperLinkIdColumn.ItemTemplate as modules.component.HyperLinkDataColumnTemplate).IdentityColumnCaptions = new string[2] { "SampleID", "SType"  };

            // Code and label pairs: each SType code in the data is shown as the label that follows
            // it.
            string[] sampletypes = new string[10]{ "Y", YEAR, "H", HALFYEAR, "S", QUARTER, "M", MONTH, "D", DAY };
            TemplateColumn typeColumn = UC_SampleReportList.AddDataColumn(SAMPLETYPE, sampletypes);
            (typeColumn.ItemTemplate as modules.component.DataColumnTemplate).BindColumnCaption = "SType";

            TemplateColumn assignColumn = UC_SampleReportList.AddDataColumn(FIRMOFASSIGN);
            (assignColumn.ItemTemplate as modules.component.DataColumnTemplate).BindColumnCaption = "AssignFirmName";

            // Hidden column that keeps SampleID in each row; SampleID is also the grid's identity
            // column.
            TemplateColumn sampleAssignID = UC_SampleReportList.AddDataColumn("");
            (sampleAssignID.ItemTemplate as modules.component.DataColumnTemplate).BindColumnCaption = "SampleID";
            (sampleAssignID as DataGridColumn).Visible = false;

            UC_SampleReportList.IdentityColumnCaption = "SampleID";
        }

        private void First(object sender, System.EventArgs e)
        {
            GetInitializeData();
        }

        /// <summary>
        /// Does nothing on page 1. Otherwise it moves back one page: CurrentPageNo 3 becomes 2 and
        /// index 1 is requested.
        /// </summary>
        private void Front(object sender,System.EventArgs e)
        {
            SELSARO.HBBB.BusinessFacade.SampleAssignSystem system = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int nCount = 0;
            string firmcode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
            if (UC_SampleReportList.CurrentPageNo > 1)
            {
                SampleAssignData data = system.RetrieveReportSampleList(firmcode, --UC_SampleReportList.CurrentPageNo - 1, out nCount);
                SetPageCount(nCount);

                UC_SampleReportList.DataSource = data;
                UC_SampleReportList.DataMember = "SampleOperate";
                UC_SampleReportList.DataBind();
            }
        }

        /// <summary>
        /// Does nothing on the last page. Otherwise CurrentPageNo 2 of 5 becomes 3 and index 2 is
        /// requested.
        /// </summary>
        private void Next(object sender,System.EventArgs e)
        {
            SELSARO.HBBB.BusinessFacade.SampleAssignSystem system = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int nCount = 0;
            if(UC_SampleReportList.CurrentPageNo < UC_SampleReportList.PageCount)
            {
                string firmcode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
                SampleAssignData data = system.RetrieveReportSampleList(firmcode, ++UC_SampleReportList.CurrentPageNo - 1, out nCount);
                SetPageCount(nCount);

                UC_SampleReportList.DataSource = data;
                UC_SampleReportList.DataMember = "SampleOperate";
                UC_SampleReportList.DataBind();
            }
        }
        
        /// <summary>
        /// Requests the last index from the page count held before this call. After SetPageCount
        /// recomputes it, CurrentPageNo is set to the new count.
        /// </summary>
        private void Last(object sender,System.EventArgs e)
        {
            SELSARO.HBBB.BusinessFacade.SampleAssignSystem system = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int nCount = 0;
            string firmcode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
            SampleAssignData data = system.RetrieveReportSampleList(firmcode, UC_SampleReportList.PageCount - 1, out nCount);
            SetPageCount(nCount);
            UC_SampleReportList.CurrentPageNo = UC_SampleReportList.PageCount;

            UC_SampleReportList.DataSource = data;
            UC_SampleReportList.DataMember = "SampleOperate";
            UC_SampleReportList.DataBind();
        }

        /// <summary>
        /// Both navigation bars offer a go-to box, and the larger GotoIndex wins; on a tie the
        /// bottom bar is used. For example, top 4 and bottom 0 requests index 3 and shows page 4. A
        /// target of 0 or less, or past PageCount, leaves the grid unchanged.
        /// </summary>
        private void GoTo(object sender,System.EventArgs e)
        {
            int topGotoIndex = UC_SampleReportList.NavigationBarTop.GotoIndex;
            int buttomGotoIndex = UC_SampleReportList.NavigationBarButtom.GotoIndex;
            SELSARO.HBBB.BusinessFacade.SampleAssignSystem system = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int nCount = 0;
            string firmcode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));

            if (topGotoIndex > buttomGotoIndex)
            {
                if (topGotoIndex > 0 && topGotoIndex <= UC_SampleReportList.PageCount)
                {
                    SampleAssignData data = system.RetrieveReportSampleList(firmcode, topGotoIndex - 1, out nCount);
                    SetPageCount(nCount);
                    UC_SampleReportList.CurrentPageNo = topGotoIndex;

                    UC_SampleReportList.DataSource = data;
                    UC_SampleReportList.DataMember = "SampleOperate";
                    UC_SampleReportList.DataBind();
                }
            }
            else
            {
                if (buttomGotoIndex > 0 && buttomGotoIndex <= UC_SampleReportList.PageCount)
                {
                    SampleAssignData data = system.RetrieveReportSampleList(firmcode, buttomGotoIndex - 1, out nCount);
                    SetPageCount(nCount);
                    UC_SampleReportList.CurrentPageNo = buttomGotoIndex;

                    UC_SampleReportList.DataSource = data;
                    UC_SampleReportList.DataMember = "SampleOperate";
                    UC_SampleReportList.DataBind();
                }
            }
            
        }

        /// <summary>
        /// Zero rows give page 0, so an empty list shows no current page; otherwise the list starts
        /// at page 1.
        /// </summary>
        private void InitIndex(int RowCount)
        {
            int pageCount = SetPageCount(RowCount);
            if (pageCount == 0)
            {
                SetPageNo(0);
            }
            else
            {
                SetPageNo(1);
            }
        }

        /// <summary>
        /// Rounds up rows divided by the configured lines per page: 45 rows at 20 per page gives
        /// 2.25, so 3 pages. The result is stored on the control and returned.
        /// </summary>
        private int SetPageCount(int RowCount)
        {
            HBBBSysParaSystem sys = new HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int pageSize = sys.LineNumPerPage;
            int pageCount = (int)Math.Ceiling((double)RowCount / pageSize);
            UC_SampleReportList.PageCount = pageCount;
            return pageCount;
        }

        private void SetPageNo(int CurrentNo)
        {
            UC_SampleReportList.CurrentPageNo = CurrentNo;
        } 

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeTable runs here, so columns and paging handlers are rebuilt on every request,
		/// postbacks included, before paging events are raised.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
            this.FunctionCode = "ReceiveSampleReportList";  
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
            InitializeTable();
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
