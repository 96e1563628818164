/*
 * Prepares the report-cell page on its first request. It reads the sample, type and firm
 * identifiers from the query string and works out which firm the page acts for. It then asks
 * ReportSystem whether the sample can still be filled in for that firm, and for types M and S
 * whether the stored process stamp still matches the one passed in. On failure it hides the action
 * buttons and shows a message. Otherwise it fills hidden fields with the alias-to-coordinate list
 * and, for some types, formula XML, and passes the identifiers to SetAssistantData under the
 * "ReportCell" group. AnalyseSampleData splits a string of concatenated NewDataSet fragments into
 * the hidden data fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState; 
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.CellWrapLib;
using SELSARO.HBBB.SystemFramework.BinTransSvr;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;


namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// CellForm 的摘要说明。
	/// </summary>
	public class CellForm : SELSARO.HBBB.Web.common.PageBase
	{
        /// <summary>
        /// Nine of these buttons (all but GetForwardReportCon and ExportExcel) are hidden together
        /// when the sample state or stamp check stops the page.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputButton RepealButton;
        protected System.Web.UI.HtmlControls.HtmlInputButton Print;
        protected System.Web.UI.HtmlControls.HtmlInputButton ReportNotice;
        protected System.Web.UI.HtmlControls.HtmlInputButton GetForwardReport;
        protected System.Web.UI.HtmlControls.HtmlInputButton GetData;
        protected System.Web.UI.HtmlControls.HtmlInputButton RedoButton;
        protected System.Web.UI.HtmlControls.HtmlInputButton RemoveOldFirm;
        protected System.Web.UI.HtmlControls.HtmlInputButton Calculate;
        protected System.Web.UI.HtmlControls.HtmlInputButton Save;
        protected System.Web.UI.HtmlControls.HtmlInputButton GetForwardReportCon;
	    /// <summary>
	    /// Hidden inputs that carry server-built strings and XML to the client page.
	    /// </summary>
	    protected System.Web.UI.HtmlControls.HtmlInputHidden AliasToCoor;
        protected System.Web.UI.HtmlControls.HtmlInputHidden CoverXmlData;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SampleXmlData;
        protected System.Web.UI.HtmlControls.HtmlInputHidden InvestData;
        protected System.Web.UI.HtmlControls.HtmlInputHidden InnerData;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SaleData;
        protected System.Web.UI.HtmlControls.HtmlInputHidden Devalue;
        /// <summary>
        /// Filled with formula XML only when Type is M, A or P.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtFormulaData;
        protected System.Web.UI.HtmlControls.HtmlInputButton ExportExcel;
        protected System.Web.UI.WebControls.Label lblMessage;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // All setup runs on the first request only; a postback does no work here.
            if(!IsPostBack)
            {
                string sampleID = HBBBString.ToString(Request["SampleID"]);
                string sampleGuid = HBBBString.ToString(Request["SampleGUID"]);
                string type = HBBBString.ToString(Request["Type"]);
                string surfaceID = HBBBString.ToString(Request["SurfaceID"]);
                string stamp = HBBBString.ToString(Request["STimeStamp"]);
                string pageType = HBBBString.ToString(Request["PageType"]);
                // GetIsCons gives "Y" or "N", and that value is passed on as IsConsolidated.
                string isCons = GetIsCons(sampleID);
                string reportFirmCode = HBBBString.ToString(Request["FirmReportCode"]);
                string loginFirmCode = GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_FIRMCODE);
                string loginFirmName = GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_FIRMNAME);
                string operateFirmCode = "";
                string operateFirmName = "";

                // Clears any PageType left in session, so PageType stays set only while this
                // request asks for M; errors from Remove are swallowed.
                try
                {
                    Session.Remove("PageType");
                }
                catch (Exception)
                {
                }
                if (pageType.Equals("M"))
                {
                    Session.Add("PageType", "M");
                }
                
                // With no FirmReportCode the page acts for the logged-in firm. Otherwise it looks
                // that firm up and uses its cComAbbName. If the lookup returns no Company rows,
                // both operate values stay empty strings.
                if (HBBBString.IsNull(reportFirmCode))
                {
                    operateFirmCode = loginFirmCode;
                    operateFirmName = loginFirmName;
                }
                else
                {
                    FirmSystem firmSys = new FirmSystem(GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_ACCCONNSTR));
                    FirmData firmData = firmSys.GetFirmByCode(reportFirmCode);
                    DataTable company = firmData.Tables["Company"];
                    if(company.Rows.Count>0)
                    {
                        operateFirmCode = reportFirmCode;
                        operateFirmName = HBBBString.ToString(company.Rows[0]["cComAbbName"]);
                    }
                }

                ReportSystem system = new ReportSystem(GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_ACCCONNSTR));
                string proFirmCode = "";
                // A null state skips the checks below. A non-null state first hides the nine
                // buttons, then either stops with a message or shows them again. proFirmCode is
                // filled as an out value for the -4 checks.
                string retStrSampleState = system.IsUsefulReport(sampleID, operateFirmCode, out proFirmCode);
                if (retStrSampleState != null)
                {
                    this.RepealButton.Visible = false;
                    this.Print.Visible = false;
                    this.ReportNotice.Visible = false;
                    this.GetForwardReport.Visible = false;
                    this.GetData.Visible = false;
                    this.RedoButton.Visible = false;
                    this.RemoveOldFirm.Visible = false;
                    this.Calculate.Visible = false;
                    this.Save.Visible = false;

                    // -5 and -6 stop the page with messages telling the user the sample is
                    // disabled or deleted and to refresh the list.
                    if (retStrSampleState.Equals("-5"))
                    {
                        lblMessage.Text = "样表已停用，请返回并刷新列表页面！";
                        return;
                    }
                    else if (retStrSampleState.Equals("-6"))
                    {
                        lblMessage.Text = "样表已删除，请返回并刷新列表页面！";
                        return;
                    }
                    else if (retStrSampleState.Equals("-4") && !pageType.Equals("M"))
                    {
                        if (HBBBString.IsNull(reportFirmCode))
                        {
                            lblMessage.Text = "此公司已被取消下发或封存，请返回并刷新列表页面！";
                            return;
                        }
                        else if (reportFirmCode == loginFirmCode)
                        {
                            lblMessage.Text = "此公司已被取消下发或封存，请返回并刷新列表页面！";
                            return;
                        }
                        else if(reportFirmCode == loginFirmCode && reportFirmCode == proFirmCode )
                        {
                            lblMessage.Text = "此公司已被取消下发或封存，请返回并刷新列表页面！";
                            return;
                        }
                    }
                    
                    // Any other non-null state, and a -4 state not stopped above, restores all
                    // nine buttons.
                    this.RepealButton.Visible = true;
                    this.Print.Visible = true;
                    this.ReportNotice.Visible = true;
                    this.GetForwardReport.Visible = true;
                    this.GetData.Visible = true;
                    this.RedoButton.Visible = true;
                    this.RemoveOldFirm.Visible = true;
                    this.Calculate.Visible = true;
                    this.Save.Visible = true;
                }

                // For types M and S, a STimeStamp that differs from the current process stamp
                // means the row changed since the list was shown. The page then hides the buttons
                // and stops before any data is sent.
                if (type.Equals("M") || type.Equals("S"))
                {
                    if (DataIsModify(sampleID, surfaceID, stamp))
                    {
                        this.RepealButton.Visible = false;
                        this.Print.Visible = false;
                        this.ReportNotice.Visible = false;
                        this.GetForwardReport.Visible = false;
                        this.GetData.Visible = false;
                        this.RedoButton.Visible = false;
                        this.RemoveOldFirm.Visible = false;
                        this.Calculate.Visible = false;
                        this.Save.Visible = false;
                        lblMessage.Text = "此填报数据已经被删除或被其他操作人员更改，请返回并刷新列表页面！";
                        return;
                    }
                }
                
                // The alias-to-coordinate list for the sample goes to the client as is, for every
                // type that passes the checks.
                string aliasToCoorMap = system.RetrieveCoorAliasList(sampleID);
                this.AliasToCoor.Value = aliasToCoorMap;
                
                // Formula definitions are loaded only for M, A and P; for S and other types
                // txtFormulaData keeps its markup value.
                if (type == "M" || type == "A"  || type == "P")
                {
                    SELSARO.HBBB.BusinessFacade.DefineFormulaSystem formul = new DefineFormulaSystem(GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_ACCCONNSTR));
                    SampleFormulaData formuladata = formul.GetFormulaBySampleID_Full(sampleID);
                    this.txtFormulaData.Value = formuladata.GetXml();
                }

                // Passes the resolved identifiers, the operator code and the Y/N consolidation
                // flag, each keyed by name under the "ReportCell" group.
                string user = GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_USERCODE);
                SetAssistantData("ReportCell", "SampleID", sampleID);
                SetAssistantData("ReportCell", "SampleGUID", sampleGuid);
                SetAssistantData("ReportCell", "OperateFirmCode", operateFirmCode);
                SetAssistantData("ReportCell", "Operator", user);
                SetAssistantData("ReportCell", "Type", type);
                SetAssistantData("ReportCell", "SurfaceID", surfaceID);
                SetAssistantData("ReportCell", "IsConsolidated", isCons);
                SetAssistantData("ReportCell", "OperatrFirmName", operateFirmName);
                SetAssistantData("ReportCell", "Connection","");
            }
		}
        /// <summary>
        /// Null or empty input returns with no fields changed. The fragments are wrapped in one
        /// root element so they load as a single document, and XmlResolver is null so no external
        /// resources are resolved. Exactly two NewDataSet nodes fill the cover and sample fields.
        /// Any other count is read as six datasets in the order cover, sample, inner, sale, invest,
        /// devalue, so the input must then hold at least six.
        /// </summary>
        private void AnalyseSampleData(string sampleData)
        {
            if (sampleData != null)
            {
                if ("".Equals(sampleData))
                {
                    return;
                }
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                string newXml = "<root>" + sampleData + "</root>";
                xDoc.LoadXml(newXml);
                XmlNodeList nDatas = xDoc.GetElementsByTagName("NewDataSet");

                if (nDatas.Count == 2)
                {
                    this.CoverXmlData.Value = nDatas[0].OuterXml;
                    this.SampleXmlData.Value = nDatas[1].OuterXml;
                }
                else
                {
                    this.CoverXmlData.Value = nDatas[0].OuterXml;
                    this.SampleXmlData.Value = nDatas[1].OuterXml;
                    this.InnerData.Value = nDatas[2].OuterXml;
                    this.SaleData.Value = nDatas[3].OuterXml;
                    this.InvestData.Value = nDatas[4].OuterXml;
                    this.Devalue.Value = nDatas[5].OuterXml;
                }
            }
        }
		#region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent subscribes Page_Load before base.OnInit runs, so the handler is in
        /// place for this request's Load event.
        /// </summary>
        override protected void OnInit(EventArgs e)
		{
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
            this.ID = "CellForm";
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        private void Page_UnLoad(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Opens its own ReportSystem on the session connection string and maps IsCons to "Y"
        /// (true) or "N" (false).
        /// </summary>
        private string GetIsCons(string sampleID)
        {
            ReportSystem sys = new ReportSystem(GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_ACCCONNSTR));
            if (!sys.IsCons(sampleID))
            {
                return "N";
            }
            return "Y";
        }

        /// <summary>
        /// Returns true when the stamp passed in differs from the one now stored for the sample and
        /// surface. The comparison is an exact, case-sensitive string match.
        /// </summary>
        private bool DataIsModify(string sampleID,string surfaceID,string oldStamp)
        {
            ReportSystem sys = new ReportSystem(GetSessionStringValue(SELSARO.HBBB.Web.common.PageBase.SESSION_ACCCONNSTR));
            string newStamp = sys.RetrieveProcessStamp(sampleID,surfaceID);
            if( oldStamp.Equals(newStamp) )
            {
                return false;
            }
            return true;
        }
	}
}
