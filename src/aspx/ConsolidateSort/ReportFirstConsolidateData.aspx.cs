/*
 * On the first request, loads everything the client script needs to edit a consolidation report.
 * It reads the SampleID and ConsolidateSortID query values and, through facade classes built on
 * the session connection string, fetches the sample's attributes, formulas, alias-to-coordinate
 * list, sheet attributes and consolidation report data. These go into hidden inputs as XML or
 * plain strings. The first period, sort ID, sample details and the session firm name are then
 * registered with SetAssistantData. On postback Page_Load does nothing, so the hidden inputs carry
 * the state.
 */
namespace U8HBBB_860.HBBB.aspx.ConsolidateSort
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.Web.common;

    public class ReportFirstConsolidateData : PageBase
    {
        /// <summary>
        /// Receives the string returned by RetrieveCoorAliasList for the sample.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden AliasToCoor;
        /// <summary>
        /// Holds the XML of the sample's full formula DataSet.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtFormulaData;
        /// <summary>
        /// Holds the XML of the sample edit data after four SheetAttrib columns are removed.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden SheetAttribList; 
        /// <summary>
        /// Holds the report data string from GetConsolidateReportData.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden ReportedData;
        protected System.Web.UI.HtmlControls.HtmlForm CellForm;

        
        #region Web 窗体设计器生成的代码
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            //围绕用所提供的功能判断是否可以向下传递操纵Cell的函数命令名称
            this.FunctionCode = "ReportConsolidateData";
            // FunctionCode is assigned before InitializeComponent and base.OnInit, so it is
            // already set when the base class's OnInit runs.
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {        
            // All loading happens on the first request only.
            if(!this.IsPostBack)
            {
                //1、获取合并表数据
                string SampleID =  HBBBString.ToString(this.Request["SampleID"]);

                //根据报表ID得到相应的表数据
                SampleAttribSystem SampleAttrib = new SampleAttribSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));						
                // Int32.Parse throws FormatException if SampleID is not a number, so the page
                // fails instead of loading an empty sample.
                SampleAttribData SampleAttribList = SampleAttrib.GetSampleAttribByID(Int32.Parse(SampleID));
                DataTable SampleTable = SampleAttribList.Tables["SampleAttrib"];
                // Assumes at least one SampleAttrib row: if the ID matches none, Rows[0] throws
                // IndexOutOfRangeException.
                string SampleGuid = SampleTable.Rows[0]["SampleGuid"].ToString();

                string SName		=	SampleTable.Rows[0]["SName"].ToString();
                string SampleType	=	SampleTable.Rows[0]["SType"].ToString();

                //hbbb_formula表对应
                //hbbb_formula全量dataSet
                DefineFormulaSystem DefineFormula = new DefineFormulaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // The formula lookup takes SampleID as a string, unlike the parsed integer used
                // above.
                SampleFormulaData SampleFormulaList = DefineFormula.GetCommonFormulaBySampleID_Full(SampleID);
                // GetXml serializes every table of the DataSet into a single XML string for the
                // hidden field.
                this.txtFormulaData.Value = SampleFormulaList.GetXml();
			
                //别名与坐标的映射表 aliasToCoor
                ReportSystem ReportSystem1 = new ReportSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // The alias list is stored as returned, with no parsing on the server side.
                string coorAliasList = ReportSystem1.RetrieveCoorAliasList(SampleID );
                this.AliasToCoor.Value = coorAliasList;

                SampleEditData sampleData = new SampleEditData();
                sampleData = new SampleEditSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleEditData(Int32.Parse(SampleID));
                //表属性权限传回js
                sampleData.Tables["SheetAttrib"].Columns.Remove("SampleAttribID");
                sampleData.Tables["SheetAttrib"].Columns.Remove("SOrder");
                sampleData.Tables["SheetAttrib"].Columns.Remove("Symbol");
                sampleData.Tables["SheetAttrib"].Columns.Remove("CaleOrder");
                sampleData.AcceptChanges();
                // GetXml writes every table in sampleData, not only SheetAttrib. The hidden field
                // therefore carries the whole edit data, minus the four removed columns.
                // Columns.Remove throws ArgumentException if any of those columns is absent.
                string sheetAttribListStr = sampleData.GetXml(); 

				this.SheetAttribList.Value = sheetAttribListStr;

                //准备模版表数据
                string consolidateSortID = HBBBString.ToString(this.Request["ConsolidateSortID"]);
                ReportFirstConsolidateDataSystem ConsolidateData = new ReportFirstConsolidateDataSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // ConsolidateSortID goes to the facade as a raw query string value.
                String LastReportData = ConsolidateData.GetConsolidateReportData(consolidateSortID, SampleID);
                ((HtmlInputControl) this.ReportedData).Value = LastReportData;

                String firstPeriod = ConsolidateData.GetFirstPeriodByConsolidateSort(consolidateSortID, SampleID);
                // A null first period becomes an empty string, so SetAssistantData never receives
                // null for FirstPeriod.
                if (firstPeriod == null)
                {
                    firstPeriod = "";
                }

                //公共变量
                this.SetAssistantData("ConsolidateSort", "FirstPeriod",firstPeriod);
                this.SetAssistantData("ConsolidateSort", "ID",consolidateSortID);
                this.SetAssistantData("SampleAttrib", "SampleID",SampleID);
                this.SetAssistantData("SampleAttrib","SampleGUID",SampleGuid);
                this.SetAssistantData("SampleAttrib","SampleName",SName);
                this.SetAssistantData("SampleAttrib", "SampleType", SampleType);
                
                //用户的信息
                string firmName = GetSessionStringValue(SESSION_FIRMNAME);
                // The operating firm name comes from the session, not from the request.
                this.SetAssistantData("SampleAttrib", "OperateFirmName",firmName);
            }
        }

        //将报表代号转换成中文
        private string GetSampleTypeChines(string sampleType)
        {
            // Equals is called on sampleType, so a null argument throws NullReferenceException. Y,
            // H, S and M give the annual, half-year, quarterly and monthly labels. Any other code,
            // including an empty string or "Q", falls through to the daily label.
            if(sampleType.Equals("Y"))
            {
                return "年报";
            }
            if(sampleType.Equals("H"))
            {
                return "半年报";
            }
            if(sampleType.Equals("S"))
            {
                return "季报";
            }
            if(sampleType.Equals("M"))
            {
                return "月报";
            }
            return "日报";
        }

    }
}
