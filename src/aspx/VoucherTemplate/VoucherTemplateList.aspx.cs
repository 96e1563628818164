/*
 * Lists the current firm's voucher templates in a paged TableCtl grid with a delete and an edit
 * button on each row. Every request reads the connection string from session in Page_Load. The
 * first request binds page one. Later postbacks rebind only the page that a navigation handler
 * asks for. Each fetch from VoucherTemplateSystem returns one page of rows plus the total row
 * count. That count, with the system's lines-per-page setting, gives the page count. A successful
 * delete reloads the grid from page one.
 */
namespace SELSARO.HBBB.Web.aspx.VoucherTemplate
{
	using System;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Web.modules.component;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Web.common;

	/// <summary>
	///		VoucherTemplateList 的摘要说明。
	/// </summary>
    public class VoucherTemplateList : PageBase
	{
        /// <summary>
        /// Supplies the column captions, button tooltips, the delete confirmation text and the
        /// error message used below.
        /// </summary>
        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;		

        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Label Label2;

        /// <summary>
        /// Holds the page of rows last fetched. Each load or navigation handler reassigns it, and
        /// it lives only for the current request.
        /// </summary>
        private SELSARO.HBBB.Common.Data.VoucherTemplateData voucherTemplateData = null;
        /// <summary>
        /// Set from session in Page_Load on every request. The delete and navigation handlers
        /// depend on it already holding the connection string when they run.
        /// </summary>
        private string strCnn = "";

        protected TableCtl VoucherTemplateTable;

        //错误提示
        private const int ERROR_EDITOPRATIONFORBIDDEN     = 2049;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

            FunctionCode = "VoucherTemplate"; 

            // Read on postbacks too, because ASP.NET raises Load before the postback event
            // handlers that use strCnn.
            strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);

            // Only the first request binds here. On a postback, whichever navigation or
            // row-command handler fires does the rebinding.
            if (!IsPostBack)
            {
                VoucherTemplateSystem systemVoucherTemplate = new VoucherTemplateSystem(strCnn);
                int nRowCount = 0;

                string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                // The last argument is a zero-based page index, so 0 asks for the first page.
                // nRowCount comes back as the total number of templates, not just the rows on this
                // page.
                voucherTemplateData = systemVoucherTemplate.GetVoucherTemplateList(strFirmCode, out nRowCount, 0);
                
                VoucherTemplateTable.DataSource = voucherTemplateData; 
                VoucherTemplateTable.DataMember = "VoucherTemplate";
                // Sets PageCount and CurrentPageNo from the total row count before the grid is
                // bound.
                InitIndex(nRowCount);
                
                VoucherTemplateTable.DataBind(); 
            }
		}


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // Set here as well as in Page_Load, so it already holds from Init onward, before
            // Page_Load runs.
            FunctionCode = "VoucherTemplate"; 

            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // Columns and paging handlers are added on every request, postbacks included. Event
            // subscriptions are not kept between requests, and the handlers must exist when
            // postback events are raised.
            InitializeTable();

            base.OnInit(e);
        }
		
        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Wires the grid's paging and row-command events to this page, then builds the columns in
        /// display order: two hidden data columns, a delete button, an edit button and four visible
        /// data columns. The delete button carries a confirmation text and the command name Delete,
        /// which ItemCommand checks. The edit button's script opens EditVoucherTemplate.aspx in the
        /// same window and ends with return false, which cancels the button's own postback.
        /// </summary>
        private void InitializeTable()
        {
            this.VoucherTemplateTable.OnPagingFirstHandler += new TableCtl.PagingFirstHandler(this.First);
            this.VoucherTemplateTable.OnPagingFrontHandler += new TableCtl.PagingFrontHandler(this.Front);
            this.VoucherTemplateTable.OnPagingNextHandler += new TableCtl.PagingNextHandler(this.Next);
            this.VoucherTemplateTable.OnPagingLastHandler += new TableCtl.PagingLastHandler(this.Last);
            this.VoucherTemplateTable.OnPagingTurnToHandler += new TableCtl.PagingTurnToHandler(this.GoTo);
            this.VoucherTemplateTable.OnItemCommandHandler += new TableCtl.ItemCommandHandler(this.ItemCommand);

            // 不可见列：VoucherTemplateID
            System.Web.UI.WebControls.TemplateColumn templateColumnOne = this.VoucherTemplateTable.AddDataColumn("");
            // Hidden from view. ItemCommand reads the VoucherID label from the clicked row to
            // learn which template to delete.
            templateColumnOne.Visible = false;
            ((DataColumnTemplate)templateColumnOne.ItemTemplate).BindColumnCaption = "VoucherID";

            // 不可见列：VoucherTimeStamp
            System.Web.UI.WebControls.TemplateColumn templateColumnThree = this.VoucherTemplateTable.AddDataColumn("");
            // Hidden as well. Its VoucherTimeStamp text is passed together with the ID when a row
            // is deleted.
            templateColumnThree.Visible = false;
            ((DataColumnTemplate)templateColumnThree.ItemTemplate).BindColumnCaption = "VoucherTimeStamp";

            // 第一列：[删除]（图片按钮）
            System.Web.UI.WebControls.TemplateColumn templateColumnFour = this.VoucherTemplateTable.AddImageButtonColumn(@"../../../image/hbbb/table/delete.gif", this.resMgr.GetString("Content.Delete"), this.resMgr.GetString("Info.VoucherTemplateDeleteConfirm"), "Delete");

            // 第二列：[编辑]（图片按钮）
            System.Web.UI.WebControls.TemplateColumn templateColumnFive = this.VoucherTemplateTable.AddImageButtonColumn(@"../../../image/hbbb/Table/modify.gif", this.resMgr.GetString("Content.ModiVoucherTemplate"), "Modify");
            ((ImageButtonColumnTemplate)templateColumnFive.ItemTemplate).EventName = "OnClick";
            ((ImageButtonColumnTemplate)templateColumnFive.ItemTemplate).ScriptBlock = "javascript:window.open('EditVoucherTemplate.aspx?TemplateID=%VoucherID%&Stamp=%VoucherTimeStamp%','_self','location=no,menubar=no,toolbar=no,resizable=yes');return false;";

            // 第三列：[凭证模板编码]
            System.Web.UI.WebControls.TemplateColumn templateColumnTwo = this.VoucherTemplateTable.AddDataColumn(this.resMgr.GetString("Content.VoucherTemplateCode"));
            ((DataColumnTemplate)templateColumnTwo.ItemTemplate).BindColumnCaption = "VoucherCode";

            // 第四列：[凭证模板名称]
            System.Web.UI.WebControls.TemplateColumn templateColumnSix = this.VoucherTemplateTable.AddDataColumn(this.resMgr.GetString("Content.VoucherTemplateName"));
            ((DataColumnTemplate)templateColumnSix.ItemTemplate).BindColumnCaption = "VoucherName";

            // 第五列：[制单人]
            System.Web.UI.WebControls.TemplateColumn templateColumnSeven = this.VoucherTemplateTable.AddDataColumn(this.resMgr.GetString("Content.ConsolidateSortCreater"));
            ((DataColumnTemplate)templateColumnSeven.ItemTemplate).BindColumnCaption = "Filler";

            // 第六列：[制单日期]
            System.Web.UI.WebControls.TemplateColumn templateColumnEight = this.VoucherTemplateTable.AddDataColumn(this.resMgr.GetString("Content.SampleHeaderCreateDate"));
            ((DataColumnTemplate)templateColumnEight.ItemTemplate).BindColumnCaption = "DateFill";

            // Names the same field that the first hidden column binds.
            this.VoucherTemplateTable.IdentityColumnCaption = "VoucherID";
        }

        /// <summary>
        /// Handles the grid's row buttons. Only the Delete command does work here, since the edit
        /// button navigates on the client and never posts back.
        /// </summary>
        private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            #region [变量赋值]
            // Looks up the controls named VoucherID and VoucherTimeStamp in the clicked row, the
            // same names the hidden columns bind. The cast assumes each one is a Label.
            System.Web.UI.Control c = e.Item.FindControl("VoucherID");
            string strVoucherID = ((System.Web.UI.WebControls.Label)c).Text;

            c = e.Item.FindControl("VoucherTimeStamp");
            string strVoucherTimeStamp = ((System.Web.UI.WebControls.Label)c).Text;
            #endregion

            #region [执行删除操作]
            if (e.CommandName == "Delete")
            {
                strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);

                string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);

                SELSARO.HBBB.BusinessFacade.VoucherTemplateSystem _sys = new VoucherTemplateSystem(strCnn);
                // HBBBString.ToInt converts the hidden ID text to a number, and the stamp is
                // passed on unchanged as text.
                bool bDelete = false;
                //删除选中的行
                bDelete = _sys.DeleteSingleVoucherTemplate(strFirmCode, HBBBString.ToInt(strVoucherID), strVoucherTimeStamp);
                // On false, the grid is not reloaded and only the failure message is shown.
                if (bDelete)
                {
                    //重新加载数据
                    InitializePage();
                    // InitializePage sets the data source and page indexes but does not bind, so
                    // DataBind is needed here. After a delete, the grid returns to page one
                    // whatever page was showing.
                    VoucherTemplateTable.DataBind();
                }
                else
                {
                    //删除操作
                    lblMessage.Text = resMgr.GetString("Error.DeleteVoucherTemplateFailed");
                }
            }
            #endregion
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitializePage()
        {
            // Fetches page index 0 and resets paging through InitIndex, leaving DataBind to the
            // caller.
            VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);
            int nRowCount = 0;

            string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
            voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, 0);

            VoucherTemplateTable.DataSource = voucherTemplateData;
            VoucherTemplateTable.DataMember = "VoucherTemplate";
            InitIndex(nRowCount);
        }

        /// <summary>
        /// Shows page 1, or page 0 when there are no rows. For example, 0 templates give 0 pages
        /// and page number 0, while 5 templates give at least one page and page number 1.
        /// </summary>
        private void InitIndex(int RowCount)
        {
            int nPageCount = SetPageCount(RowCount);
            if (nPageCount == 0)
            {
                SetPageNo(0);
            }
            else
            {
                SetPageNo(1);
            }
        }

        /// <summary>
        /// Rounds the row count up to whole pages using the system's lines-per-page setting, stores
        /// the result on the grid and returns it. For example, 45 rows at 20 lines per page give 45
        /// / 20 = 2.25, which rounds up to 3 pages.
        /// </summary>
        private int SetPageCount(int nRowCount)
        {
            HBBBSysParaSystem sys = new HBBBSysParaSystem(strCnn);
            int nMaxRow = sys.LineNumPerPage;
            int nPageCount = (int)Math.Ceiling((double)nRowCount / (double)nMaxRow);
            VoucherTemplateTable.PageCount = nPageCount;
            return nPageCount;
        }

        private void SetPageNo(int CurrentNo)
        {
            VoucherTemplateTable.CurrentPageNo = CurrentNo;
        }

        #region 表格导航
        /// <summary>
        /// Refetches index 0 together with a fresh row count, so the page count reflects the rows
        /// as they are now.
        /// </summary>
        private void First(object sender, System.EventArgs e)
        {
            VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);
            int nRowCount = 0;

            string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
            voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, 0);
            SetPageCount(nRowCount);
            VoucherTemplateTable.CurrentPageNo = 1;
            VoucherTemplateTable.DataSource = voucherTemplateData;
            VoucherTemplateTable.DataMember = "VoucherTemplate";
            VoucherTemplateTable.DataBind();
        }

        private void Front(object sender, System.EventArgs e)
        {
            // Does nothing when already on page 1 or lower.
            if (VoucherTemplateTable.CurrentPageNo > 1)
            {
                VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);
                int nRowCount = 0;

                string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                // The compound assignment moves the grid back one page and yields the new page
                // number, and subtracting one gives the zero-based index. From page 3,
                // CurrentPageNo becomes 2 and index 1 is fetched.
                voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, (VoucherTemplateTable.CurrentPageNo -= 1) - 1);
                SetPageCount(nRowCount);
                VoucherTemplateTable.DataSource = voucherTemplateData;
                VoucherTemplateTable.DataMember = "VoucherTemplate";
                VoucherTemplateTable.DataBind();
            }
        }
        
        private void Next(object sender, System.EventArgs e)
        {
            // Does nothing on the last page, judged by the PageCount the grid holds when this
            // handler starts.
            if (VoucherTemplateTable.CurrentPageNo < VoucherTemplateTable.PageCount)
            {
                VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);
                int nRowCount = 0;

                string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                // From page 2 of 3, CurrentPageNo becomes 3 and index 2 is fetched.
                voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, (VoucherTemplateTable.CurrentPageNo += 1) - 1);
                SetPageCount(nRowCount);
                VoucherTemplateTable.DataSource = voucherTemplateData;
                VoucherTemplateTable.DataMember = "VoucherTemplate";
                VoucherTemplateTable.DataBind();
            }
        }
                
        private void Last(object sender, System.EventArgs e)
        {
            VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);
            int nRowCount = 0;

            string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
            // The index comes from the page count held before SetPageCount refreshes it. The page
            // number is then set from the refreshed count.
            voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, VoucherTemplateTable.PageCount - 1);
            SetPageCount(nRowCount);
            VoucherTemplateTable.CurrentPageNo = VoucherTemplateTable.PageCount;
            VoucherTemplateTable.DataSource = voucherTemplateData;
            VoucherTemplateTable.DataMember = "VoucherTemplate";
            VoucherTemplateTable.DataBind();
        }

        private void GoTo(object sender, System.EventArgs e)
        {
            // Reading GotoIndex clears that bar's box and gives -1 for an empty or non-numeric
            // entry, so each bar is read exactly once. The larger of the two values tells which
            // box the user filled. For example, 4 in the top box and an empty bottom box give 4
            // and -1, so the top branch runs.
            int top = VoucherTemplateTable.NavigationBarTop.GotoIndex;

            int buttom = VoucherTemplateTable.NavigationBarButtom.GotoIndex;

            VoucherTemplateSystem system = new VoucherTemplateSystem(strCnn);

            if (top > buttom)
            {
                // A number outside 1 to PageCount is ignored and the grid is not rebound in this
                // handler.
                if (top > 0 && top <= VoucherTemplateTable.PageCount)
                {
                    int nRowCount;
                    
                    string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                    voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, top - 1);
                    SetPageCount(nRowCount);
                    VoucherTemplateTable.CurrentPageNo = top;
                    VoucherTemplateTable.DataSource = voucherTemplateData;
                    VoucherTemplateTable.DataMember = "VoucherTemplate";
                    VoucherTemplateTable.DataBind();
                }
            }
            else
            {
                // Also reached when both boxes are empty, in which case -1 fails this range check.
                if (buttom > 0 && buttom <= VoucherTemplateTable.PageCount)                    
                {
                    int nRowCount;
                    string strFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
                    voucherTemplateData = system.GetVoucherTemplateList(strFirmCode, out nRowCount, buttom - 1);
                    SetPageCount(nRowCount);
                    VoucherTemplateTable.CurrentPageNo = buttom;
                    VoucherTemplateTable.DataSource = voucherTemplateData;
                    VoucherTemplateTable.DataMember = "VoucherTemplate";
                    VoucherTemplateTable.DataBind();
                }
            }
        }
        #endregion
	}
}
