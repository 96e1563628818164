/*
 * Code-behind for a search page where the user picks firms or firm sorts, indexes and one period
 * for a sample, then opens the report in a new window. On the first request, Page_Load fills three
 * tree selectors using the SampleID from the query string, and stores that ID and the search type
 * in assistant data. On the button click, btnSearches_Click reads those values back and fills an
 * IndexSearchesParaInfo from the controls. It then puts that object in the session and writes a
 * script that opens IndexSearchesRpt.aspx. The rbtFirmSpreadType radio list chooses between firms
 * and firm sorts, and its client handler is attached in Frm_PreRender.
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
    /// IndexSearchesByTimeFirmIndex 的摘要说明。
    /// </summary>
    public class IndexSearchesByTimeFirmIndex : SELSARO.HBBB.Web.common.PageBase
    {
        /// <summary>
        /// 资源管理器
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// 页面控件声明
        /// </summary>
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label lblSearchesType;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.TextBox txtSearchesTable;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
        protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
        protected System.Web.UI.WebControls.Button btnSearches;
        /// <summary>
        /// TreeLSFirm offers firms under a firm-sort tree, TreeLSIndex offers the sample's indexes,
        /// and TreeLSFirmSort offers firm sorts only.
        /// </summary>
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirm;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirmSort;
        protected System.Web.UI.WebControls.RadioButtonList rbtFirmSpreadType;
        protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;

        /// <summary>
        /// 访问账套字符串
        /// </summary>
        private string strConn;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Loading runs only on the first request, so anything the click handler needs later is
            // kept in text boxes or assistant data here.
            if (!Page.IsPostBack)
            {
                //获取访问账套字符串
                strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);

                //获取企业编码
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);

                string sSampleID = HBBBString.ToString(Request.Params["SampleID"]);
                string sSampleName = HBBBString.ToString(Request.Params["SampleName"]);
                string sSearchesTable = HBBBString.ToString(Request.Params["SearchesTable"]);
                string sSampleType = HBBBString.ToString(Request.Params["SampleType"]);
                string sSearchesType = HBBBString.ToString(Request.Params["SearchesType"]);
                // The ID is converted before the empty check below, which tests only the string
                // form.
                int iSampleID = HBBBString.ToInt(sSampleID);

                // A missing SampleID stops the page with a CommonException whose cause text comes
                // from the resource key Error.ParaIsNull.
                if ((sSampleID == "") || sSampleID.Equals(""))
                {
                    CommonException err = new CommonException();
                    err.ErrorCause = rm.GetString("Error.ParaIsNull");
                    throw (err);
                }

                IndexDefineSystem idSys = new IndexDefineSystem(strConn);
                // The index tree is built from the sample's definitions fetched with the "complex"
                // option.
                IndexData indexData = idSys.GetDefineIndexNeedDataBySampleID(iSampleID, "complex");
                SetIndexTreeListSelect(indexData);

                IndexSearchesSystem isSys = new IndexSearchesSystem(strConn);
                FirmData firmData;
                // firmData holds the firms of this sample for the session's firm code, and both
                // firm trees below are narrowed to it.
                firmData = isSys.GetFirmExactDataBySampleID(iSampleID, firmCode);
                FirmSortData firmSortData = new FirmSortData();
                IndexSearches isClss = new IndexSearches();
                
                // The firm tree ("TL") gets sort data that includes the other-firm list and also
                // needs firmData for its company list. The sort tree ("T") gets data without that
                // list and is passed null firm data, which only "T" mode tolerates.
                firmSortData = isClss.GetExactFirmSortDataForSearches(strConn, firmData, true);
                SetFirmTreeListSelect(firmData, firmSortData, "TL");
               
                firmSortData = isClss.GetExactFirmSortDataForSearches(strConn, firmData, false);
                 SetFirmTreeListSelect(null, firmSortData, "T");

                // The sample type given to the period control is also kept in txtSampleType, where
                // the click handler reads it back.
                this.periodCtrl.UCSelfName = "periodCtrl";
                this.periodCtrl.SampleType = sSampleType;

                this.txtSampleName.Text = sSampleName;
                this.txtSearchesTable.Text = sSearchesTable;
                this.txtSampleType.Text = sSampleType;
                // These entries carry the sample ID and search type to later requests;
                // btnSearches_Click parses SampleID back with Int32.Parse, which throws if it is
                // missing.
                SetAssistantData("SampleAttrib", "SampleID", sSampleID);
                SetAssistantData("Searches", "AnalyType", sSearchesType);
            }
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// FunctionCode is assigned before InitializeComponent and base.OnInit run.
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
        /// <param name="type">企业树显示类型</param>
        private void SetFirmTreeListSelect(FirmData firmData, FirmSortData firmSortData, string type)
        {
            // Any type other than "T" binds TreeLSFirm. Its tree comes from the sort data, and its
            // left list comes from the Company table with cComAbbName shown and cComCode as the
            // value, so firmData must not be null there. "T" binds only TreeLSFirmSort and ignores
            // firmData.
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
            // Page fields such as strConn are not kept between requests, so the connection string
            // and firm code are read from the session again above.
            string sSampleType = HBBBString.ToString(this.txtSampleType.Text);
            string period = this.periodCtrl.ReturnPeriod;
            // strTimeNameChVal is the display text of the chosen period; it goes into the report
            // title and into the second column of TimeArray.
            string strTimeNameChVal = HBBBDate.GetChinesePeriod(period, sSampleType);
            SearchesTypeEnum.IndexSearchesParaInfo para = new SearchesTypeEnum.IndexSearchesParaInfo();
            para.SampleID = iSampleID;
            para.SampleType = sSampleType;

            string firmSpreadType = GetAssistantData("FirmSpreadType", "FirmSort");

            // Index 1 means spreading across firm sorts, where the sort tree's right-hand values
            // are turned into FirmSortArray by the business layer. Any other index, including -1
            // when nothing is chosen, spreads across the firms selected in TreeLSFirm.
            if (this.rbtFirmSpreadType.SelectedIndex == 1)
            {
                para.IndexSearchesType = SearchesTypeEnum.IndexSearchesTypeEnum.AccrossFirmSortAndIndexSearches;
                para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.AccrossFirmSort;

                string rightFirmSortSelectedValue = this.TreeLSFirmSort.GetRightValues();
                IndexSearchesSystem iss = new IndexSearchesSystem(strConn);
                para.FirmSortArray = iss.GetSelectedFirmSortArray(rightFirmSortSelectedValue, iSampleID, firmCode);
            }
            else
            {
                para.IndexSearchesType = SearchesTypeEnum.IndexSearchesTypeEnum.AccrossFirmAndIndexSearches;
                para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.AccrossFirm;
                para.FirmCodeArray = this.TreeLSFirm.GetSelectedDataArray();
            }

            para.SearchesTableName = this.txtSearchesTable.Text;
            // The title is the search type name, two spaces, then the period text.
            para.SearchesTypeName = SearchesTypeEnum.GetIndexSearchesTypeName(para.IndexSearchesType) + "  " + strTimeNameChVal;

            string[,] indexDataArray = this.TreeLSIndex.GetSelectedDataArray();

            
            IndexSearches IndexSearchesClass = new IndexSearches();
            // Index rows become [code, type, name, label]; basic and complex rows are not
            // separated here.
            para.IndexArray = IndexSearchesClass.GetSelectedIndexDataArray(indexDataArray);

            IndexSearchesSystem isSys = new IndexSearchesSystem(strConn);
            para.SheetIDArray = isSys.GetSheetIDArray(para.SampleID);

            // Only one period is searched, so TimeArray has a single row of [period, display
            // text].
            string[,] timeArray = new string[1, 2];
            timeArray[0, 0] = period;
            timeArray[0, 1] = strTimeNameChVal;
            para.TimeArray = timeArray;

            // Total flags travel as the strings "Y" or "N".
            para.XAxesIsTotal = this.chkXIsTotal.Checked ? "Y" : "N";
            para.YAxesIsTotal = this.chkYIsTotal.Checked ? "Y" : "N";

            // The report gets its parameters from the session under this key, since the URL below
            // carries no query values. Session.Add overwrites an existing entry, so each click
            // replaces the previous search.
            Session.Add("IndexSearchesParaInfo", para);


            string url;
            url = "IndexSearchesRpt.aspx?";

            // The script is written into the response, so the browser opens the report in a new
            // window without location bar, menu or toolbar once this postback renders.
            Response.Write("<script language=\"javascript\">window.open(\"" + url + "\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
        }
        #endregion

        #region 向前台写入事件
        private void Frm_PreRender(object sender, System.EventArgs e)
        {
            // Clicking the radio list calls rbtFirmSpreadType_OnClick in the page script.
            this.rbtFirmSpreadType.Attributes.Add("onclick", "rbtFirmSpreadType_OnClick()");
        }
        #endregion


    }
}
