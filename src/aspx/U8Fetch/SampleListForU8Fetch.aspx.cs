/*
 * Shows the firm's report samples in a paged grid whose links open the fetch-formula page in a new
 * window. OnInit builds the columns and subscribes the five paging handlers on every request. The
 * first request binds page 0 and sets the page count and current page. Each paging handler fetches
 * one zero-based page for the session firm and recomputes the page count from the returned total
 * row count. It then sets the one-based CurrentPageNo and rebinds the "SampleOperate" table. Page
 * size comes from the LineNumPerPage system parameter.
 */
namespace SELSARO.HBBB.Web.aspx.U8Fetch
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using SELSARO.HBBB.Common.Security;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.Common.Resources;

	public class SampleListForU8Fetch : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.Label Label1;
		protected TableCtl UC_SampleReportList;
		private const string NEWREPORT = "新建填报";
	    private const string SAMPLEID = "样表名";
		private const string ASSIGNFLOW = "下发流程";
		private const string SAMPLETYPE = "样表类型";
		private const string SAMPLEOPERATEID = "样表下发批次";
		private const string FIRMOFASSIGN ="下发公司";
		private const string HYPOFIRM = "所属公司";
		private const string PEROIDREPOET = "期报";
		private const string EXACT = "精确";
		private const string DACK = "模糊";
		private const string DAY = "日报";
		private const string YEAR = "年报";
		private const string HALFYEAR = "半年报";
		private const string QUARTER = "季报";
		private const string MONTH = "月报";
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				GetInitializeData();				
			}
		}

		/// <summary>
		/// 获取初始化数据
		/// </summary>
		public void GetInitializeData()
		{
			string firmCode = GetSessionStringValue(SESSION_FIRMCODE);

			int rowCount = 0;

			//绑定表长位数据
			SampleAssignSystem sys=new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // Page index 0 is the first page. rowCount receives the total number of rows, not the
            // rows on this page.
            SampleAssignData sampleReportListData = sys.RetrieveReportSampleList(firmCode,0, out rowCount);
			// Page count and current page are set before binding so the grid's navigation reflects
			// the new data.
			InitIndex(rowCount);
			UC_SampleReportList.DataSource = sampleReportListData;
			UC_SampleReportList.DataMember = "SampleOperate";
			UC_SampleReportList.DataBind();
		}
		/// <summary>
		/// 初始化表格列
		/// </summary>
		private void InitializeTable()
		{
            //样表报表运营
            ReportSystem reportFacde = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			//登陆用户代码
			string userCode=HBBBString.ToString(GetSessionStringValue("UserCode"));

			//注册表格控件相关事件的事件句柄
            this.UC_SampleReportList.OnPagingFirstHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFirstHandler(First);
            // Registered before base.OnInit so the navigation bar events raised on postback reach
            // these methods.
            this.UC_SampleReportList.OnPagingFrontHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFrontHandler(Front);
            this.UC_SampleReportList.OnPagingNextHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingNextHandler(Next);
            this.UC_SampleReportList.OnPagingLastHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingLastHandler(Last);
			this.UC_SampleReportList.OnPagingTurnToHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingTurnToHandler(GoTo);

            //取数公式定义
			HyperLinkColumnTemplate hyperLinkColumnTemp1 = (HyperLinkColumnTemplate)this.UC_SampleReportList.AddHyperLinkColumn("../../aspx/U8Fetch/SampleFetchFormula.aspx","../../../Image/hbbb/Table/edit.gif","取数公式定义").ItemTemplate;
            // The icon link passes SampleID and SampleGUID with Type=A. The name column below
            // passes SampleID, SType and SampleGUID with Type=P, giving two entry modes to the
            // same page.
            hyperLinkColumnTemp1.IdentityColumnCaptions = new string[]{"SampleID","SampleGUID"};
			hyperLinkColumnTemp1.AppendArgument = "Type=A";
			hyperLinkColumnTemp1.Target = "_blank";
			hyperLinkColumnTemp1.Features = @"location=no,menubar=no,toolbar=no,resizable=yes,top=0,left=0,width='+window.screen.width+',height='+window.screen.height+'";
	

			//样表名称
            HyperLinkDataColumnTemplate hyperLinkColumnTemp = (HyperLinkDataColumnTemplate)this.UC_SampleReportList.AddHyperLinkDataColumn(SAMPLEID,"../../aspx/U8Fetch/SampleFetchFormula.aspx").ItemTemplate;
			hyperLinkColumnTemp.BindColumnCaption = "SName";
			hyperLinkColumnTemp.IdentityColumnCaptions = new string[]{"SampleID","SType","SampleGUID"};//标识传递列
			hyperLinkColumnTemp.AppendArgument = "Type=P";
			hyperLinkColumnTemp.Target = "_blank";
			hyperLinkColumnTemp.Features = @"location=no,menubar=no,toolbar=no,resizable=yes,top=0,left=0,width='+window.screen.width+',height='+window.screen.height+'";


			//样表类型
			DataColumnTemplate dataColumnTemp1 =(DataColumnTemplate)this.UC_SampleReportList.AddDataColumn(SAMPLETYPE,new String[]{"Y",YEAR,"H",HALFYEAR,"S",QUARTER,"M",MONTH,"D",DAY}).ItemTemplate;
			dataColumnTemp1.BindColumnCaption = "SType";
			
             //下发公司
			DataColumnTemplate dataColumnTemp2 =(DataColumnTemplate)this.UC_SampleReportList.AddDataColumn(FIRMOFASSIGN).ItemTemplate;
            dataColumnTemp2.BindColumnCaption = "AssignFirmName";

			//样表ID
			DataColumnTemplate dataColumnTemp3 =(DataColumnTemplate)this.UC_SampleReportList.AddDataColumn("").ItemTemplate;
            dataColumnTemp3.BindColumnCaption = "SampleID";
            // Index 4 is the fifth column added (icon link, name, type, assigning firm, SampleID),
            // so only the SampleID column is hidden.
            this.UC_SampleReportList.Columns[4].Visible = false;
            this.UC_SampleReportList.IdentityColumnCaption = "SampleID";
			
		}
		#region 事件

		//点击第一页,前一页，后一页，最后一页
	    private void First(Object sender, System.EventArgs e)
		{
			// First rebuilds from page 0 through GetInitializeData, which also resets page count
			// and current page.
			GetInitializeData();
		}
		private void Front(Object sender, System.EventArgs e)
		{
			if(this.UC_SampleReportList.CurrentPageNo > 1)
			{

                SampleAssignSystem sys=new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				int line = 0;
				string firmCode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
				// The one-based page number is decremented in place, then 1 is subtracted for the
				// zero-based index. On page 3, CurrentPageNo becomes 2 and index 1 is fetched. The
				// > 1 guard keeps it from going below 1.
				DataTable table=sys.RetrieveReportSampleList(firmCode,--this.UC_SampleReportList.CurrentPageNo-1, out line)
                    .Tables["SampleOperate"];
				SetPageCount(line);
				this.UC_SampleReportList.DataSource = table;
				this.UC_SampleReportList.DataMember = "SampleOperate";
				this.UC_SampleReportList.DataBind();
			}
		}

		private void Next(Object sender, System.EventArgs e)
		{


            SampleAssignSystem sys=new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int line = 0;
			if(this.UC_SampleReportList.CurrentPageNo < this.UC_SampleReportList.PageCount)
			{
				string firmCode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
				// Increments the one-based page number in place and converts it to an index. On
				// page 2 of 5, CurrentPageNo becomes 3 and index 2 is fetched.
				DataTable table=sys.RetrieveReportSampleList(firmCode,++this.UC_SampleReportList.CurrentPageNo-1, out line)
                    .Tables["SampleOperate"];
				SetPageCount(line);
				this.UC_SampleReportList.DataSource = table;
				this.UC_SampleReportList.DataMember = "SampleOperate";
				this.UC_SampleReportList.DataBind();
			}
		}
		private void Last(Object sender, System.EventArgs e)
		{

            SampleAssignSystem sys=new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			
			int line = 0;
			string firmCode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
			// The fetch uses the page count from before SetPageCount runs. CurrentPageNo is
			// assigned afterwards, so it takes the recomputed count.
			DataTable table=sys.RetrieveReportSampleList(firmCode,this.UC_SampleReportList.PageCount-1, out line)
                .Tables["SampleOperate"];
			SetPageCount(line);
			this.UC_SampleReportList.CurrentPageNo = this.UC_SampleReportList.PageCount;
			this.UC_SampleReportList.DataSource = table;
			this.UC_SampleReportList.DataMember = "SampleOperate";
			this.UC_SampleReportList.DataBind();
		}

		//goto
		private void GoTo(Object sender, System.EventArgs e)
		{
			// The page has a top and a bottom navigation bar. The larger GotoIndex wins, and a tie
			// goes to the bottom bar. For example, top 4 and bottom 0 fetch index 3 and show page
			// 4.
			int gotoIndexTop = this.UC_SampleReportList.NavigationBarTop.GotoIndex;
			int gotoIndexButtom = this.UC_SampleReportList.NavigationBarButtom.GotoIndex;

            SampleAssignSystem sys = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int line = 0;
			string firmCode = HBBBString.Trim(GetSessionStringValue(SESSION_FIRMCODE));
			if(gotoIndexTop>gotoIndexButtom)
			{
				// Targets outside 1..PageCount are ignored and the grid is left unchanged.
				if( gotoIndexTop>0 && gotoIndexTop<=this.UC_SampleReportList.PageCount)
				{
					DataTable dtTop = sys.RetrieveReportSampleList(firmCode,gotoIndexTop-1, out line)
                        .Tables["SampleOperate"];
					SetPageCount(line);
					this.UC_SampleReportList.CurrentPageNo = gotoIndexTop;
					this.UC_SampleReportList.DataSource = dtTop;
					this.UC_SampleReportList.DataMember = "SampleOperate";
					this.UC_SampleReportList.DataBind();
				}
			}
			else
			{
				if( gotoIndexButtom>0 && gotoIndexButtom<=this.UC_SampleReportList.PageCount)
				{
					DataTable dtButtom=sys.RetrieveReportSampleList(firmCode,gotoIndexButtom-1, out line)
                        .Tables["SampleOperate"];
					SetPageCount(line);
					this.UC_SampleReportList.CurrentPageNo = gotoIndexButtom;
					this.UC_SampleReportList.DataSource = dtButtom;
					this.UC_SampleReportList.DataMember = "SampleOperate";
					this.UC_SampleReportList.DataBind();

				}
			}
		}
	
		private void InitIndex(int RowCount)
		{
			// Zero rows give zero pages and a current page of 0. Any rows start on page 1.
			int pagecount = SetPageCount(RowCount);
			if(pagecount == 0)
			{
				SetPageNo(0);
			}
			else
			{
				SetPageNo(1);
			}
		}



        private int SetPageCount(int RowCount)
		{
            // The page size is read from system parameters on every call, so a changed setting
            // applies at the next paging action.
            HBBBSysParaSystem sys=new HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            int LineNumPerPage =sys.LineNumPerPage;
			// Rounds up. For example, 45 rows at 20 per page gives 2.25, which becomes 3 pages,
			// and 0 rows gives 0 pages.
			int pagecount = (int)System.Math.Ceiling((double)RowCount/(double)LineNumPerPage);
			this.UC_SampleReportList.PageCount = pagecount;
			return pagecount;
		}

		private void SetPageNo(int CurrentNo)
		{
			this.UC_SampleReportList.CurrentPageNo = CurrentNo;
		}
		#endregion
		override protected void OnInit(EventArgs e)
		{
			// Uses the same FunctionCode as SampleFetchFormulaForm.
			FunctionCode = "SampleListForU8Fetch";		
			InitializeComponent();
			//初始化表格列
			InitializeTable();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}


	}
}
