/*
 * Serves a search form that fixes one company or one company-sort entry and then searches over a
 * period range and a set of chosen indexes, passing the finished query to a report window. On the
 * first request Page_Load checks SampleID, fills the index tree from the sample's index
 * definitions, sets up both period controls and saves SampleID, SampleType and SearchesType with
 * SetAssistantData. On a postback, Page_Load copies the FirmRefValue name into txtFirm, and then
 * btnSearches_Click reads the saved entries and the FirmRefValue entries back. From them it builds
 * an IndexSearchesParaInfo, adds it to session under IndexSearchesParaInfo and writes a script
 * that opens IndexSearchesRpt.aspx. GetSearchesType and the spread-type branch in the click
 * handler test the same FirmRefValue Attribute, so the search type and the spread type always
 * match.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;


namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
    /// <summary>
    /// IndexSearchesByFirmTimeIndex 的摘要说明。2004-3-13
    /// </summary>
    public class IndexSearchesByFirmTimeIndex : PageBase
    {
        //控件变量
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lblSearchesType;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txtFirm;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.TextBox txtSearchesTable;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.TextBox txtFirmRefValue;
        /// <summary>
        /// Their Checked states become the "Y"/"N" axis-total flags of the search; Page_Load
        /// disables both when the search type is not Normal.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
        protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
        protected System.Web.UI.WebControls.Button btnSearches;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;

        /// <summary>
        /// Start and end of the searched period; each control's ReturnPeriod fills one row of the
        /// time array.
        /// </summary>
        protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlStart;
        protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlEnd;

        /// <summary>
        /// Supplies the localized Error.ParaIsNull text used when SampleID is missing.
        /// </summary>
        private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Connection string copied from session. A new page object serves each request, so this
        /// field is empty on a postback until btnSearches_Click reloads it.
        /// </summary>
        private string strConn;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Setup runs only on the first request; on postbacks the controls keep their state and
            // the stored assistant entries are reused.
            if (!this.IsPostBack)
            {
                this.strConn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);

                string sampleID = HBBBString.ToString(Request.Params["SampleID"]);
                string sampleName = HBBBString.ToString(Request.Params["SampleName"]);
                string searchesTable = HBBBString.ToString(Request.Params["SearchesTable"]);
                string sampleType = HBBBString.ToString(Request.Params["SampleType"]);
                string searchesType = HBBBString.ToString(Request.Params["SearchesType"]);

                int intSampleID = HBBBString.ToInt(sampleID);

                // A missing SampleID stops the page with a CommonException before any data is
                // loaded.
                if (sampleID == "" || sampleID.Equals(null))
                {
                    CommonException exp = new CommonException();
                    exp.ErrorCause = rm.GetString("Error.ParaIsNull"); ;
                    throw exp;
                }

                //获取表样数据
                IndexDefineSystem indexDefine = new IndexDefineSystem(this.strConn);
                // The index definitions for this sample, requested with the mode string "complex",
                // are used only to build the index tree.
                IndexData indexData = indexDefine.GetDefineIndexNeedDataBySampleID(intSampleID, "complex");

                //设置选择框
                this.SetIndexTreeListSelect(indexData);
                                
                // Each period control gets its own instance name and the sample type; the click
                // handler later reads their ReturnPeriod values.
                this.periodCtrlStart.UCSelfName = "periodCtrlStart";
                this.periodCtrlEnd.UCSelfName = "periodCtrlEnd";

                this.periodCtrlStart.SampleType = sampleType;
                this.periodCtrlEnd.SampleType = sampleType;


                this.txtSampleName.Text = sampleName;
                this.txtSearchesTable.Text = searchesTable;
                this.txtSampleType.Text = sampleType;

                // Only the exact string Normal leaves the two total check boxes usable; any other
                // value, including a missing parameter, disables both.
                if (searchesType != "Normal")
                {
                    this.chkXIsTotal.Enabled = false;
                    this.chkYIsTotal.Enabled = false;
                }

                // btnSearches_Click reads these three entries back. If SampleID is not stored
                // here, its int.Parse has no number to parse.
                SetAssistantData("SampleAttrib", "SampleID", sampleID);
                SetAssistantData("SampleAttrib", "SampleType", sampleType);
                SetAssistantData("Searches", "AnalyType", searchesType);
            }
            else
            {
                // Load runs before the button's Click handler on a postback, so txtFirm shows the
                // same FirmRefValue name that the click handler puts into the search title.
                this.txtFirm.Text = GetAssistantData("FirmRefValue", "Name");
            }
        }

        /// <summary>
        /// FunctionCode is set before base.OnInit runs, and the Click and Load handlers are wired
        /// through InitializeComponent.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            FunctionCode = "IndexSearches";
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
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
            this.Load += new System.EventHandler(this.Page_Load);

        }

        //设置指标树
        private void SetIndexTreeListSelect(IndexData indexData)
        {
            // The tree source is built from the index data and limited by the Index selection
            // rule, and both are set before DataBind so the bound tree uses them.
            this.TreeLSIndex.DataSourceTree =
                new TreeViewBuilderIndex(indexData);
            this.TreeLSIndex.SelectRule = "Index";
            //绑定数据
            this.TreeLSIndex.DataBind();
        }


       
        /// <summary>
        /// Collects the whole parameter set from the stored assistant entries, the form fields, the
        /// index tree and the period controls, then hands it to the report page through session.
        /// </summary>
        private void btnSearches_Click(object sender, System.EventArgs e)
        {
            // Reloaded here because Page_Load sets strConn only on the first request.
            this.strConn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
            //获取当前登录用户所属部门编码--公司性质加权使用
            string firmCode = this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);

            //获取页面信息，并保存信息到会话信息中
            int intSampleID = int.Parse(this.GetAssistantData("SampleAttrib", "SampleID"));
            string sampleType = HBBBString.ToString(this.txtSampleType.Text);
            SearchesTypeEnum.IndexSearchesParaInfo indexSearchesParaInfo = new SearchesTypeEnum.IndexSearchesParaInfo();

            indexSearchesParaInfo.SampleID = intSampleID;
            indexSearchesParaInfo.SampleType = sampleType;
            indexSearchesParaInfo.IndexSearchesType = GetSearchesType();

            // An Attribute of Firm means a single-company spread; any other value, including
            // empty, means company sort.
            if (this.GetAssistantData("FirmRefValue", "Attribute") == "Firm")
            {
                indexSearchesParaInfo.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.Firm;
            }
            else
            {
                indexSearchesParaInfo.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort;
            }
            // The title is the search type's display name, two spaces, then the FirmRefValue name;
            // for a name A it reads "<type name>  A".
            indexSearchesParaInfo.SearchesTypeName =
                SearchesTypeEnum.GetIndexSearchesTypeName(indexSearchesParaInfo.IndexSearchesType)
                + "  " + HBBBString.ToString(this.GetAssistantData("FirmRefValue", "Name"));


            indexSearchesParaInfo.SearchesTableName = this.txtSearchesTable.Text;

            // Only one firm array is filled. For a company sort, the stored sort ID, the sample ID
            // and the user's firm code are expanded by GetSelectedFirmSortArray. Otherwise
            // GetSelectedFirmData supplies a single code and name row.
            if (indexSearchesParaInfo.FirmSpreadType == SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort)
            {
                string firmSortID = this.GetAssistantData("FirmRefValue", "ID"); ;
                indexSearchesParaInfo.FirmSortArray = new IndexSearchesSystem(this.strConn).GetSelectedFirmSortArray(firmSortID, intSampleID, firmCode);
            }
            else
            {
                //获取选中的公司列表
                indexSearchesParaInfo.FirmCodeArray = this.GetSelectedFirmData();
            }

            //获取选中的指标列表
            string[,] indexArray = this.TreeLSIndex.GetSelectedDataArray();
            // The raw selection from the index tree is converted by GetSelectedIndexDataArray
            // before it is stored.
            indexSearchesParaInfo.IndexArray = new IndexSearches().GetSelectedIndexDataArray(indexArray);

            // Sheet IDs are looked up for the sample alone, independent of the chosen indexes.
            indexSearchesParaInfo.SheetIDArray = new
                IndexSearchesSystem(this.strConn).GetSheetIDArray(indexSearchesParaInfo.SampleID);

            // The array has two rows and one column: row 0 holds the start period and row 1 the
            // end period.
            string[,] timeArray = new String[2, 1];
            timeArray[0, 0] = this.periodCtrlStart.ReturnPeriod;
            timeArray[1, 0] = this.periodCtrlEnd.ReturnPeriod;
            indexSearchesParaInfo.TimeArray = timeArray;


            string analyType = this.GetAssistantData("Searches", "AnalyType");
            // The SearchesType string saved in Page_Load becomes the analysis-type enum.
            indexSearchesParaInfo.AnalyType = SearchesTypeEnum.GetAnalyTypeEnumByStringValue(analyType);

            // The flags are the strings Y or N, not booleans.
            indexSearchesParaInfo.XAxesIsTotal = this.chkXIsTotal.Checked ? "Y" : "N";
            indexSearchesParaInfo.YAxesIsTotal = this.chkYIsTotal.Checked ? "Y" : "N";

            //Para信息保存到会话信息中
            this.Session.Add("IndexSearchesParaInfo", indexSearchesParaInfo);

            //打开数据查询结果界面IndexSearchesRpt.aspx
            string url = "IndexSearchesRpt.aspx?";
            // The report page gets its parameters only from the session entry added above; the URL
            // carries no values. HttpSessionState.Add replaces an item with the same name, so a
            // second click overwrites the earlier query. The script opens a new window without
            // location bar, menu or toolbar.
            Response.Write("<script language=\"javascript\">window.open(\"" + url + "\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
        }
   
        /// <summary>
        /// A Firm attribute maps to ByFirmTimeIndex; any other value maps to ByFirmSortTimeIndex.
        /// </summary>
        private SearchesTypeEnum.IndexSearchesTypeEnum GetSearchesType()
        {
            //判断统计表类型是单公司还是公司性质类别
            if (this.GetAssistantData("FirmRefValue", "Attribute") == "Firm")
            {
                return SearchesTypeEnum.IndexSearchesTypeEnum.ByFirmTimeIndex;
            }
            else
            {
                return SearchesTypeEnum.IndexSearchesTypeEnum.ByFirmSortTimeIndex;
            }
        }

        /// <summary>
        /// GetSelectedFirmData获取选中的公司数据信息
        /// </summary>
        /// <returns>string[,] 公司数据信息</returns>
        private string[,] GetSelectedFirmData()
        {
            // Always returns a one-by-two array: [0,0] is the FirmRefValue Code and [0,1] its
            // Name, so this path searches exactly one company.
            string[,] retArray;
            int arrayLen = 1;
            retArray = new string[arrayLen, 2];

            retArray[0, 0] = this.GetAssistantData("FirmRefValue", "Code");
            retArray[0, 1] = this.GetAssistantData("FirmRefValue", "Name");

            return retArray;
        }

    }
}
