/*
 * Lists the firms that a sample was assigned to under one assignment operation, in a paged table
 * control with a cancel button on each row. OnInit sets up the columns and wires the paging and
 * item-command handlers on every request. The first Load reads SampleID and SampleOperateID from
 * the request and stores them with SetAssistantData under the page's key. Postback handlers read
 * them back from there instead of from the request. Each paging handler fetches one page by
 * zero-based index, recomputes the page count from the returned total, and sets CurrentPageNo
 * before DataBind. Cancelling a row calls CancelAssignOfSample and rebinds the first page.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data.Tables;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// AssignFirmDetailList 的摘要说明。
	/// </summary>
	public class AssignFirmDetailList : SELSARO.HBBB.Web.common.PageBase
	{
        //资源管理
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.HtmlControls.HtmlForm AssignStatDetailList;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.WebControls.Label lblSample;
        /// <summary>
        /// This table control carries the paging state between handlers through its CurrentPageNo
        /// and PageCount properties.
        /// </summary>
        protected SELSARO.HBBB.Web.modules.component.TableCtl UC_AssignFirmDetailList;
        /// <summary>
        /// Shows the message when a cancel call returns false.
        /// </summary>
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label lblSampleName;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//防止客户端保存
			Response.Buffer = true; 
			// An absolute expiry of now makes the browser treat the page as already stale instead
			// of reusing a cached copy.
			Response.ExpiresAbsolute = System.DateTime.Now ; 
			// This overwrites the value OnInit assigned earlier in the same request.
			FunctionCode = "AssignFirmDetailList";
            SELSARO.HBBB.Common.Data.SampleAssignData sampleAssignData = new SampleAssignData();
			
			 // Only the first request reads the request parameters. Postbacks rely on the stored
			 // assistant data and the table control's state.
			 if(!IsPostBack)
			{
				String strForward="";
                strForward = HBBBString.Trim(Request["ForwardPage"]);
                string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                String sampleID = HBBBString.Trim(Request["SampleID"]);

                //点击别的报告单位其详细分配的报告单位也要随着改变
                SampleAttribSystem sampleSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                // Int32.Parse needs a numeric SampleID, and Rows[0] needs the sample to exist;
                // otherwise an exception ends the request.
                String sampleName = HBBBString.ToString(sampleSys.GetSampleAttribByID(Int32.Parse(sampleID)).Tables["SampleAttrib"].Rows[0]["SName"]);
                String SampleOperateID = HBBBString.Trim(Request["SampleOperateID"]);
                // Later handlers read SampleID and SampleOperateID back using these exact page and
                // key strings.
                SetAssistantData("AssignFirmDetailList","SampleID",sampleID);
                SetAssistantData("AssignFirmDetailList","SampleName",sampleName);
                SetAssistantData("AssignFirmDetailList","SampleOperateID",SampleOperateID);
                SetAssistantData("AssignFirmDetailList","ForwordPage",strForward);
                lblSample.Text = sampleName;
                // The first load always starts at page index 0.
                GetInitializeData(sampleID,SampleOperateID,assignFirmCode);
			}
		}
		#region 初始化数据
		/// <summary>
		/// 初始化数据
		/// </summary>
        /// <param name="sampleID">样本ID</param>
        /// <param name="sampleOperateID">样本作业ID</param>
		private void GetInitializeData(string sampleID, string sampleOperateID, string assignFirmCode)
		{
			int intRowCount=0;
			SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            // The index argument is zero-based, so 0 asks for the first page. intRowCount returns
            // the total number of matching rows, not just the rows on this page.
            SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, sampleOperateID, assignFirmCode, 0, out intRowCount);		
			// The total row count sets PageCount and resets CurrentPageNo to 1, or to 0 when there
			// are no rows.
			InitIndex(intRowCount);
			//基本信息
			UC_AssignFirmDetailList.DataSource = sampleOperateData;
            // The control binds to the SampleOperate table inside the returned data set.
            UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
            UC_AssignFirmDetailList.DataBind();
		}
		#endregion
		#region 初始化表控件
		/// <summary>
		/// 设置添加列Attribute
		/// </summary>
		private void InitializeTable()
		{		
			// Handlers are attached in OnInit on every request, so events raised by a postback
			// find them.
			UC_AssignFirmDetailList.OnPagingFirstHandler += new TableCtl.PagingFirstHandler(First);
			UC_AssignFirmDetailList.OnPagingFrontHandler += new TableCtl.PagingFrontHandler(Front);
			UC_AssignFirmDetailList.OnPagingNextHandler += new TableCtl.PagingNextHandler(Next);
			UC_AssignFirmDetailList.OnPagingLastHandler += new TableCtl.PagingLastHandler(Last);
			UC_AssignFirmDetailList.OnPagingTurnToHandler += new TableCtl.PagingTurnToHandler(GoTo);			
			//OnItemCommand事件
			UC_AssignFirmDetailList.OnItemCommandHandler += new TableCtl.ItemCommandHandler(this.ItemCommand);

            System.Web.UI.WebControls.TemplateColumn templateColumn = null;
			//取消分配按钮列
            templateColumn = UC_AssignFirmDetailList.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif",resMgr.GetString("Report.Cancel"),resMgr.GetString("Report.CancelConfirm"),"Cancel");
			//分配ID
            templateColumn = UC_AssignFirmDetailList.AddDataColumn(resMgr.GetString("Report.AssignID"));
            ((DataColumnTemplate)templateColumn.ItemTemplate).BindColumnCaption = "SampleOperateID";
			//分配时间
            templateColumn = UC_AssignFirmDetailList.AddDataColumn(resMgr.GetString("Report.AssignTime"));
            ((DataColumnTemplate)templateColumn.ItemTemplate).BindColumnCaption = "AssignTime";

			//操作员
			templateColumn = UC_AssignFirmDetailList.AddDataColumn(resMgr.GetString("Report.Oper"));
			((DataColumnTemplate)templateColumn.ItemTemplate).BindColumnCaption = "OperatorID";
			//接收单位
			templateColumn = UC_AssignFirmDetailList.AddDataColumn(resMgr.GetString("Report.AcceptFirm"));
			((DataColumnTemplate)templateColumn.ItemTemplate).BindColumnCaption = "retrievableFirmName";
			//接收单位代码（隐藏）
			templateColumn = UC_AssignFirmDetailList.AddDataColumn("");
			((DataColumnTemplate)templateColumn.ItemTemplate).BindColumnCaption = "retrievableFirmCode";
			// The firm-code column is hidden rather than left out, so each row still carries the
			// code that ItemCommand looks up by this name.
			templateColumn.Visible = false;
			UC_AssignFirmDetailList.IdentityColumnCaption = "SampleOperateID";
		}

		#endregion
        #region override OnInit

        /// <summary>
        /// FunctionCode is set before base.OnInit, and InitializeTable runs before it too, so the
        /// columns exist before the control restores state on postback.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //设置权限控制页面ID
            this.FunctionCode = "SampleList";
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
            // 在此处放置用户代码以初始化页面
            this.ID="PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region 页码控制

		/// <summary>
		/// 首页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void First(object sender,EventArgs e)
		{
			// The list is refetched from index 0. SetPageCount then recomputes the pages, and
			// CurrentPageNo is set to 1 even when there are no rows.
			SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int intRowCount = 0;
			String sampleID = GetAssistantData("AssignFirmDetailList","SampleID");
            string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			String SampleOperateID = GetAssistantData("AssignFirmDetailList","SampleOperateID");
            SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID,assignFirmCode, 0, out intRowCount);
			SetPageCount(intRowCount);
			//此句一定要放在BindData语句之前，否则第一页的Index为最后一页Index
			UC_AssignFirmDetailList.CurrentPageNo = 1;
			//绑定数据到控件中
			UC_AssignFirmDetailList.DataSource = sampleOperateData;
			UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
			UC_AssignFirmDetailList.DataBind();
		}
		/// <summary>
		/// 上一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Front(object sender,EventArgs e)
		{
			//判断现在的页是否是首页
			if (UC_AssignFirmDetailList.CurrentPageNo > 1)
			{
				// This only runs when the current page is above 1, so from page 1 nothing is
				// fetched.
				SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				int intRowCount = 0;
				String sampleID = GetAssistantData("AssignFirmDetailList","SampleID");
                string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				String SampleOperateID = GetAssistantData("AssignFirmDetailList","SampleOperateID");
                // Decrements the page before fetching, so leaving page 3 requests index 1, which
                // is page 2.
                SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID, assignFirmCode, (--UC_AssignFirmDetailList.CurrentPageNo) - 1, out intRowCount);
				// The new page number is saved before SetPageCount, because SetPageCount resets
				// CurrentPageNo to 1. SetPageNo then restores it. For example, from page 3 the
				// number drops to 2, index 1 is fetched, and after the reset page 2 is put back.
				int currentPageNo = UC_AssignFirmDetailList.CurrentPageNo;
				SetPageCount(intRowCount);
				SetPageNo(currentPageNo);
				//绑定数据到控件中
				UC_AssignFirmDetailList.DataSource = sampleOperateData;
				UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
				UC_AssignFirmDetailList.DataBind();
			}
		}
		/// <summary>
		/// 下一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Next(object sender,EventArgs e)
		{
			SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int intRowCount = 0;
			//判断现在的页是否是末页
			if (UC_AssignFirmDetailList.CurrentPageNo < UC_AssignFirmDetailList.PageCount)
			{
				String sampleID = GetAssistantData("AssignFirmDetailList","SampleID");
                string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				String SampleOperateID = GetAssistantData("AssignFirmDetailList","SampleOperateID");
                SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID, assignFirmCode, (++UC_AssignFirmDetailList.CurrentPageNo) - 1, out intRowCount);
				// As in Front, the page number is saved and restored around SetPageCount's reset
				// to 1.
				int currentPageNo = UC_AssignFirmDetailList.CurrentPageNo;
				SetPageCount(intRowCount);
				SetPageNo(currentPageNo);
				//绑定数据到控件中
				UC_AssignFirmDetailList.DataSource = sampleOperateData;
				UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
				UC_AssignFirmDetailList.DataBind();
			}
		}
		/// <summary>
		/// 尾页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Last(object sender,EventArgs e)
		{
			SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int intRowCount = 0;

            String sampleID = GetAssistantData("AssignFirmDetailList","SampleID");
            string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			String SampleOperateID = GetAssistantData("AssignFirmDetailList","SampleOperateID");			
            // The index comes from the PageCount before the refetch, so with 5 pages index 4 is
            // fetched. CurrentPageNo is then set from the recomputed PageCount.
            SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID, assignFirmCode, (UC_AssignFirmDetailList.PageCount - 1), out intRowCount);
			SetPageCount(intRowCount);
			//此句一定要放在BindData语句之前，否则最后一页Index为第一页Index
			UC_AssignFirmDetailList.CurrentPageNo = UC_AssignFirmDetailList.PageCount;
			//绑定数据到控件中
			UC_AssignFirmDetailList.DataSource = sampleOperateData;
			UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
			UC_AssignFirmDetailList.DataBind();
		}
		/// <summary>
		/// 转到
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GoTo(object sender,EventArgs e)
		{
			// Each of the two navigation bars has its own target box, and the larger value wins.
			// For example, top 4 and bottom 0 go to page 4. When the two values are equal, the
			// bottom bar's value is used.
			int indexTop = UC_AssignFirmDetailList.NavigationBarTop.GotoIndex;
			int indexButtom = UC_AssignFirmDetailList.NavigationBarButtom.GotoIndex;
			SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int intRowCount = 0;

            String sampleID = GetAssistantData("AssignFirmDetailList","SampleID");
            string assignFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			String SampleOperateID = GetAssistantData("AssignFirmDetailList","SampleOperateID");
			if(indexTop > indexButtom) 
			{
				// Targets outside 1 to PageCount do nothing. A valid 1-based page is passed on as
				// page minus 1.
				if(indexTop > 0 && indexTop <= UC_AssignFirmDetailList.PageCount)
				{
                    SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID, assignFirmCode, indexTop - 1, out intRowCount);
					SetPageCount(intRowCount);
					UC_AssignFirmDetailList.CurrentPageNo = indexTop;
					//绑定数据到控件中
					UC_AssignFirmDetailList.DataSource = sampleOperateData;
					UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
					UC_AssignFirmDetailList.DataBind();
				}
			} 
			else 
			{
				// This applies the same range check to the bottom bar's value.
				if (indexButtom > 0 && indexButtom <= UC_AssignFirmDetailList.PageCount)
				{
                    SELSARO.HBBB.Common.Data.SampleAssignData sampleOperateData = sampleAssignSystem.RetrieveAssignFirmList(sampleID, SampleOperateID, assignFirmCode, indexButtom - 1, out intRowCount);					
					SetPageCount(intRowCount);
					UC_AssignFirmDetailList.CurrentPageNo = indexButtom;
					//绑定数据到控件中
					UC_AssignFirmDetailList.DataSource = sampleOperateData;
					UC_AssignFirmDetailList.DataMember = SELSARO.HBBB.Common.Data.Tables.SampleOperateTable.TABLE_NAME;
					UC_AssignFirmDetailList.DataBind();
				}
			}	
		}

		/**
		 * 每次装载表格时根据行数决定是否初始化表格页码。
		 * 第一次数据量为零，以后每次查询结束判断是否初始化表格页码和其他条件状态。
		 */
		private void InitIndex(int RowCount)
		{
			// The initial load and the paging handlers share SetPageCount, so they compute the
			// page count the same way.
			SetPageCount(RowCount);
		}
		/**
		 * 每次装载表格时根据页数决定是否显示显示表格页码，及相关状态。
		 */

		private void SetPageCount(int RowCount)
		{
			// The rows-per-page setting is read through HBBBSysParaSystem on every call and must
			// be positive. A value of 0 gives an infinite or NaN quotient, which Convert.ToInt32
			// rejects.
			SELSARO.HBBB.BusinessFacade.HBBBSysParaSystem sysParaSystem = new SELSARO.HBBB.BusinessFacade.HBBBSysParaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			int PageLineCount = sysParaSystem.LineNumPerPage;//每页显示行数			
			// The count is rounded up: 45 rows at 20 per page gives 2.25, so 3 pages. Zero rows
			// gives 0 pages and current page 0.
			int PageNo = Convert.ToInt32(Math.Ceiling(((double)RowCount) / (double)PageLineCount));
			UC_AssignFirmDetailList.PageCount = PageNo;
			if(PageNo == 0)
			{
				SetPageNo(0);
			}		
			else
			{
				SetPageNo(1);
			}
		}
		/**
		 * 每次装载表格时根据页数决定是否显示显示表格页码，及相关状态。
		 */
		private void SetPageNo(int CurrentNo)
		{
			// This only sets the control's property. Callers that page away from page 1 rely on
			// calling it after SetPageCount.
			UC_AssignFirmDetailList.CurrentPageNo = CurrentNo;		  			
		}
		#endregion
        #region OnItemCommand
        private void ItemCommand(object source,DataGridCommandEventArgs e)
        {
            // Only the Cancel image-button command is handled; other command names are ignored.
            if(e.CommandName=="Cancel")
            {
                String sampleID=GetAssistantData("AssignFirmDetailList","SampleID");
                string assignFirmCode=GetSessionStringValue(SESSION_FIRMCODE);
                // The row must contain labels named SampleOperateID and retrievableFirmCode,
                // because their trimmed text identifies the assignment to cancel.
                Label SampleOperateID=(Label)e.Item.FindControl("SampleOperateID");
                string strSampleOperateID=HBBBString.Trim(SampleOperateID.Text);
                Label retrievableFirmCode=(Label)e.Item.FindControl("retrievableFirmCode");
                string strRetrievableFirmCode=HBBBString.Trim(retrievableFirmCode.Text);
                //对重复发布判断
                SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleAssignSystem = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                bool cancelNull=false;
                // The firm code in session, the stored sample, and the row's operation and
                // receiving firm are all passed in.
                cancelNull=sampleAssignSystem.CancelAssignOfSample(assignFirmCode,sampleID,strSampleOperateID,strRetrievableFirmCode);
                if(cancelNull==true)
                {
                    SetPageTip(resMgr.GetString("Report.CancelOK"));
                    String AssignID = GetAssistantData("AssignFirmDetailList","SampleOperateID");
                    // On success the list is rebound from page index 0, using the operation ID
                    // stored at first load.
                    GetInitializeData(sampleID, AssignID, assignFirmCode);
                }	
                else
                {
                    // On failure the list is rebound from index 0 using the row's own operation
                    // ID, and then the CancelNull message is shown.
                    GetInitializeData(sampleID, strSampleOperateID, assignFirmCode);
                    MessageLabel.Text=resMgr.GetString("Report.CancelNull");
                }
            }
        }
        #endregion
    }
}
