/*
 * Code-behind for the firm-by-index search page. On the first request it fills an index tree, a
 * firm tree and a firm-sort tree for the SampleID in the query string. On clicking search it
 * gathers the selections and the period into an IndexSearchesParaInfo, stores that in the session,
 * and opens IndexSearchesRpt.aspx in a new window. The sample ID and search type pass from
 * Page_Load to btnSearches_Click through assistant data. The sample type passes through the
 * txtSampleType box. The rbtFirmSpreadType radio list decides whether firms or firm sorts are
 * searched, and Frm_PreRender attaches its client handler.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.WebControls;
using SELSARO.HBBB.Web.common;


namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
    /// <summary>
    /// 方案内企业*指标   查询(用于比较企业各指标的完成情况)
    /// </summary>
    public class IndexSearchesByTimeIndexFirm : SELSARO.HBBB.Web.common.PageBase
    {
        /// <summary>
        /// 资源管理器
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// 页面控件声明
        /// </summary>
        protected System.Web.UI.WebControls.Label lblSearchesType;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label label11;
        protected System.Web.UI.WebControls.Label label;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.TextBox txtFirmSpreadByFirmSort;
        protected System.Web.UI.WebControls.TextBox txtFirmSpreadTypeCheck;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.TextBox txtSearchesTable;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.Button btnSearches;
        protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
        protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
        protected System.Web.UI.WebControls.RadioButtonList rbtFirmSpreadType;
        /// <summary>
        /// TreeLSIndex offers the sample's indexes, TreeLSFirm offers firms under a sort tree, and
        /// TreeLSFirmSort offers firm sorts only.
        /// </summary>
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirm;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirmSort;
        protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;

        /// <summary>
        /// 访问账套字符串
        /// </summary>
        private string strConn;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks skip this block, so values needed by the click handler are written to text
            // boxes and assistant data before it ends.
            if (!Page.IsPostBack)
            {
                //获取访问账套字符串
                strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR) ;

                //获取企业编码
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

                string sSampleID = HBBBString.ToString(Request.Params["SampleID"]);
                string sSampleName = HBBBString.ToString(Request.Params["SampleName"]);
                string sSearchesTable = HBBBString.ToString(Request.Params["SearchesTable"]);
                string sSampleType = HBBBString.ToString(Request.Params["SampleType"]);
                string sSearchesType = HBBBString.ToString(Request.Params["SearchesType"]);
                // Conversion happens before the empty check below, which looks only at the string.
                int iSampleID = HBBBString.ToInt(sSampleID);

                // An empty SampleID stops the page with a CommonException carrying the
                // Error.ParaIsNull resource text.
                if ((sSampleID == "") || sSampleID.Equals(""))
                {
                    CommonException err = new CommonException();
                    err.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw (err);
                }

                IndexDefineSystem idSys = new IndexDefineSystem(strConn);
                // Index definitions for the tree are fetched with the "complex" option.
                IndexData indexData = idSys.GetDefineIndexNeedDataBySampleID(iSampleID, "complex");
                SetIndexTreeListSelect(indexData);

                IndexSearchesSystem isSys = new IndexSearchesSystem(strConn);
                FirmData firmData;
                // Firms of this sample for the session's firm code; both firm trees are narrowed
                // to them.
                firmData = isSys.GetFirmExactDataBySampleID(iSampleID,firmCode);
                FirmSortData firmSortData = new FirmSortData();
                IndexSearches isClss = new IndexSearches();
               

                // The "TL" firm tree takes sort data including the other-firm list plus firmData
                // for its company list. The "T" sort tree takes data without that list and a null
                // firmData, which only "T" mode accepts.
                firmSortData = isClss.GetExactFirmSortDataForSearches(strConn, firmData, true);
                SetFirmTreeListSelect(firmData, firmSortData, "TL");
                

                firmSortData = isClss.GetExactFirmSortDataForSearches(strConn, firmData, false);
                SetFirmTreeListSelect(null,firmSortData, "T");

                // The period control receives its own name and the sample type; the same type is
                // kept in txtSampleType for the click handler.
                this.periodCtrl.UCSelfName = "periodCtrl";
                this.periodCtrl.SampleType = sSampleType;

                this.txtSampleName.Text = sSampleName;
                this.txtSearchesTable.Text = sSearchesTable;
                this.txtSampleType.Text = sSampleType;
                // Sample ID and search type are kept for later requests; btnSearches_Click reads
                // SampleID back with Int32.Parse, which throws if it is missing.
                SetAssistantData("SampleAttrib", "SampleID", sSampleID);
                SetAssistantData("Searches", "AnalyType", sSearchesType);
            }
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// FunctionCode is set before InitializeComponent and base.OnInit run.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "IndexSearches";
            
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSearches.Click += new System.EventHandler(this.btnSearches_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Frm_PreRender);
        }
        #endregion

        #region 页面操作
        /// <summary>
        /// 设置指标信息
        /// </summary>
        /// <param name="indexData">指标数据集</param>
        private void SetIndexTreeListSelect(IndexData indexData)
        {
            TreeLSIndex.DataSourceTree = new TreeViewBuilderIndex(indexData);
            TreeLSIndex.SelectRule = "Index";

            TreeLSIndex.DataBind();
        }

        /// <summary>
        /// 设置企业信息
        /// </summary>
        /// <param name="firmData">企业集</param>
        /// <param name="firmSortData">企业类别集</param>
        /// <param name="type">企业视图类类型</param>
        private void SetFirmTreeListSelect(FirmData firmData, FirmSortData firmSortData, string type)
        {
            // A type other than "T" binds TreeLSFirm with its sort tree and a left list from the
            // Company table (text cComAbbName, value cComCode), so firmData must be non-null. "T"
            // binds only TreeLSFirmSort and never touches firmData.
            if (type != "T")
            {
                TreeLSFirm.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);
                TreeLSFirm.DataLeftListText = "cComAbbName";
                TreeLSFirm.DataLeftListValue = "cComCode";
                TreeLSFirm.DataSourceLeftList = firmData.Tables["Company"];

                TreeLSFirm.DataBind();
            }

            if (type == "T")
            {
                TreeLSFirmSort.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);

                TreeLSFirmSort.DataBind();
            }

        }
        #endregion

        #region 向前台写入事件
        private void Frm_PreRender(object sender, System.EventArgs e)
        {
            // Clicking the radio list runs rbtFirmSpreadType_OnClick on the client.
            this.rbtFirmSpreadType.Attributes.Add("onclick", "rbtFirmSpreadType_OnClick()");
        }
        #endregion


        #region BtnSearches 报表生成
        /// <summary>
        /// 报表生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearches_Click(object sender, System.EventArgs e)
        {
            //获取访问账套字符串
            strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);

            //获取企业编码
            string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

            //为报表参数赋值
            int iSampleID = Int32.Parse(GetAssistantData("SampleAttrib", "SampleID"));
            // Page fields do not survive between requests, which is why the connection string and
            // firm code are read from the session again above.
            string sSampleType = HBBBString.ToString(this.txtSampleType.Text);
            string period =  this.periodCtrl.ReturnPeriod;
            // The display text of the period feeds both the title and the TimeArray row.
            string strTimeNameChVal = HBBBDate.GetChinesePeriod(period, sSampleType);

            SearchesTypeEnum.IndexSearchesParaInfo para = new SearchesTypeEnum.IndexSearchesParaInfo();
            para.SampleID = iSampleID;
            para.SampleType = sSampleType;

            string firmSpreadType = GetAssistantData("FirmSpreadType", "FirmSort");

            // Index 1 selects the firm-sort spread with index sorts, using the sort tree's
            // right-hand values turned into FirmSortArray. Any other index, including -1, selects
            // the per-firm spread with index sorts, using the codes selected in TreeLSFirm.
            if (this.rbtFirmSpreadType.SelectedIndex == 1)
            {
                para.IndexSearchesType = SearchesTypeEnum.IndexSearchesTypeEnum.AccrossFirmSortAndIndexSortSearches;
                para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.AccrossFirmSort;

                string rightFirmSortSelectedValue = this.TreeLSFirmSort.GetRightValues();
                IndexSearchesSystem iss = new IndexSearchesSystem(strConn);
                para.FirmSortArray = iss.GetSelectedFirmSortArray(rightFirmSortSelectedValue, iSampleID, firmCode);
            }
            else
            {
                para.IndexSearchesType = SearchesTypeEnum.IndexSearchesTypeEnum.AccrossFirmAndIndexSortSearches;
                para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.AccrossFirm;
                para.FirmCodeArray = this.TreeLSFirm.GetSelectedDataArray();
            }

            para.SearchesTableName = this.txtSearchesTable.Text;
            // Title example: the search type name, two spaces, then the period text.
            para.SearchesTypeName = SearchesTypeEnum.GetIndexSearchesTypeName(para.IndexSearchesType) + "  " + strTimeNameChVal;

            string[,] indexDataArray = this.TreeLSIndex.GetSelectedDataArray();

            IndexSearches IndexSearchesClass = new IndexSearches();
            // Each selected index becomes a [code, type, name, label] row through
            // IndexSearches.GetSelectedIndexDataArray.
            para.IndexArray = IndexSearchesClass.GetSelectedIndexDataArray(indexDataArray);

            IndexSearchesSystem isSys = new IndexSearchesSystem(strConn);
            para.SheetIDArray = isSys.GetSheetIDArray(para.SampleID);

            // A single period is searched, so TimeArray holds one row: [period, display text].
            string[,] timeArray = new string[1, 2];
            timeArray[0, 0] = period;
            timeArray[0, 1] = strTimeNameChVal;
            para.TimeArray = timeArray;

            // Total flags are stored as "Y" or "N".
            para.XAxesIsTotal = this.chkXIsTotal.Checked ? "Y" : "N";
            para.YAxesIsTotal = this.chkYIsTotal.Checked ? "Y" : "N";

            // The report URL carries no query values, so the parameters travel in the session
            // under this key; Session.Add overwrites any earlier entry, so each click replaces the
            // previous search.
            Session.Add("IndexSearchesParaInfo", para);


            string url;
                url = "IndexSearchesRpt.aspx?";
            
            // The written script opens the report in a new window without location bar, menu or
            // toolbar when this response loads.
            Response.Write("<script language=\"javascript\">window.open(\"" + url + "\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
        }
        #endregion

    }
}
