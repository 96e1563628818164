/*
 * Lets the user choose at least two firms that have data for a sample and period, then opens the
 * elimination result for them in a new browser window. On first load, InitCtrl builds the
 * selectable firms from those with data for the period. When the session firm's relation to the
 * sample is Disperse, it reduces them to the devolved firm list, and it shows them both as a list
 * and as a firm-category tree. Button1_Click checks the selection and writes a script that opens
 * BalanceResult.aspx, with every value encoded for the query string and the script literal.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Resources;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.WebControls;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using Common = SELSARO.HBBB.Common;
using Business = SELSARO.HBBB.BusinessFacade;


namespace SELSARO.HBBB.Web.Balance
{
    /// <summary>
    /// 体系抵销表列表
    /// </summary>
    public class BalanceRelation : PageBase
    {
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Button Button1;
        protected SELSARO.HBBB.WebControls.TreeListSelect firmList;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The message is cleared on every request, so a warning from Button1_Click lasts only
            // for that response.
            MessageLabel.Text = "";
            if (!IsPostBack)
            {
                InitCtrl();
            }
        }

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "BalanceSampleList";
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void InitCtrl()
        {
            string sampleID = HBBBString.Trim(Request["SampleID"]);

            string period = HBBBString.Trim(Request["Period"]);

            // SampleID and Period are trimmed and stored through SetAssistantData under
            // BalanceRelation.
            SetAssistantData("BalanceRelation", "SampleID", sampleID);
            SetAssistantData("BalanceRelation", "Period", period);
            HBBB.BusinessFacade.ReportSystem reportSystem = new HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));

            HBBB.Common.Data.FirmData companys = reportSystem.GetAllHaveDataForPeriodFirmData(sampleID, period);
            FirmSampleRelationEnum sampleRelationType;
            sampleRelationType = new HBBB.BusinessFacade.DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetFirmSampleRelation(sampleID, GetSessionStringValue(PageBase.SESSION_FIRMCODE));
            // Under Disperse, a firm stays only if its cComCode appears in the devolve list, while
            // other relation types keep every firm with data.
            if (sampleRelationType == FirmSampleRelationEnum.Disperse)
            {
                HBBB.Common.Data.FirmData devolCompanys;
                devolCompanys = new HBBB.BusinessFacade.DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetDevolveFirmList(sampleID, GetSessionStringValue(PageBase.SESSION_FIRMCODE));
                // The loop runs from the last row down so that RemoveAt does not shift rows not
                // yet checked. For example, removing row 2 of 4 leaves rows 0 and 1 in place.
                for (int i = companys.Tables[0].Rows.Count - 1; i >= 0; i--)
                {
                    bool flag = false;
                    for (int j = 0; j < devolCompanys.Tables["Company"].Rows.Count; j++)
                    {
                        if (companys.Tables[0].Rows[i]["cComCode"].ToString().Equals(devolCompanys.Tables["Company"].Rows[j]["cComCode"].ToString()))
                        {
                            flag = true;
                        }
                    }
                    if (!flag)
                    {
                        companys.Tables[0].Rows.RemoveAt(i);
                    }

                }

            }
            // With no firm left, the confirm button is hidden so nothing can be submitted.
            if (companys.Tables[0].Rows.Count == 0)
            {
                this.Button1.Visible = false;
            }
            this.firmList.DataLeftListText = "cComAbbName";
            this.firmList.DataLeftListValue = "cComCode";
            this.firmList.DataSourceLeftList = companys.Tables["Company"];

            HBBB.BusinessFacade.FirmSortSystem firmSortSys = new HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            // The full category tree, including other firms, is matched against the remaining
            // companies on cComCode to build the tree data.
            HBBB.Common.Data.FirmSortData dataForTree = firmSortSys.GetNodeInList(
                firmSortSys.GetAllNodeIncludeOtherFirmList(),
                companys,
                "cComCode");

            this.firmList.DataSourceTree = HBBB.BusinessFacade.FirmSortSystem.GetFirmSortTreeViewBuilder(dataForTree);
            this.firmList.DataBind();
        }

        private void Button1_Click(object sender, System.EventArgs e)
        {
            string sampleID = Request["SampleID"];
            string relateID = Request["EliminationRelateID"];
            string sampleClass = Request["SampleClass"];
            string period = Request["Period"];

            string selectFirmList = firmList.GetRightValues();
            // GetRightValues returns a comma-separated list of codes, and a null selection ends
            // with the same message as a short one.
            if (selectFirmList == null)
            {
                MessageLabel.Text = "请选择公司（至少两个）！";
                return;
            }

            //判断是否选择两个公司
            string forJudge = selectFirmList;
            string[] judgeString = forJudge.Split(Convert.ToChar(","));
            // Fewer than two codes after splitting, for example "A01", ends here, while "A01,B02"
            // gives two entries and goes on.
            if (selectFirmList.Equals("") || selectFirmList == null || judgeString.Length < 2)
            {
                MessageLabel.Text = "请选择公司（至少两个）！";
                return;
            }
            // The selected firms go to BalanceResult.aspx as FirmCodeList, with IsSelf set to "F",
            // in a window without location bar, menu or toolbar.
            string scripts = "<script>window.open('../../aspx/Balance/BalanceResult.aspx?SampleID=" + EncodeQueryValue(sampleID) + "&EliminationRelateID=" + EncodeQueryValue(relateID)
                + "&Period=" + EncodeQueryValue(period) + "&FirmCodeList=" + EncodeQueryValue(selectFirmList) + "&IsSelf=" + "F"
                + "','_blank','location=no,menubar=no,toolbar=no,resizable=yes')</script>";
            Response.Write(scripts);

        }

        /// <summary>
        /// URL-encodes the value for the query string, then JavaScript-string-encodes it so it
        /// cannot end the single-quoted literal in the script. A null value becomes an empty
        /// string.
        /// </summary>
        private static string EncodeQueryValue(string value)
        {
            return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? ""));
        }


        #region 得到下级公司已上报的数据集
        /// <summary>
        /// Calls GetDevolveReportedFirmData with empty strings for the connection and every
        /// argument and returns nothing.
        /// </summary>
        public void GetDevolveReportedFirmData()
        {
            new SampleAssignSystem("").GetDevolveReportedFirmData("", "", "");
        }
        #endregion
    }
}
