/*
 * Shows, on first load, the balanced result of one elimination relation for a sample,
 * consolidation instance and period passed in the request. InitCtrl gathers the sample name, the
 * relation's debtor and lender item codes, the saved balance rule with its priority firm, and the
 * codes of the instance's joining firms. It then asks BalanceSystem.Balance for the figures and
 * puts their XML into a text box. It also fills the header labels, using GetChinesePeriodName for
 * the period text and GetBalanceDealName for the rule code, and records the same values through
 * SetAssistantData. MessageView finally shows a notice when the user's work parameters report a
 * deleted instance or changed properties.
 */
using System;
using System.Web;
using System.Resources;
using System.Web.UI.WebControls;
using System.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
    /// <summary>
	/// 结果条目管理。
	/// </summary>
	public class TradeResultItem : common.PageBase
	{
        #region 常量定义
        /// <summary>
        /// Text pieces that GetChinesePeriodName appends after the numeric parts of a period.
        /// </summary>
        private const string DAY = "日";
        private const string YEAR = "年";
        private const string TOP_HALFYEAR = "上半年";
        private const string BTM_HALFYEAR = "下半年";
        private const string QUARTER1 = "第一季度";
        private const string QUARTER2 = "第二季度";
        private const string QUARTER3 = "第三季度";
        private const string QUARTER4 = "第四季度";
        private const string MONTH = "月";
        #endregion

        #region 定义全局变量
        /// <summary>
        /// Supplies the notice text shown by MessageView.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;//定义资源管理器变量
        #endregion

        #region Web控件声明
        protected Label Label1;
        protected Label Label2;

        protected Label labSample;
		protected Label labPeriod;
        protected Label Label4;
        protected Label Label3;	
		protected Label EliminationRateName;
        /// <summary>
        /// Holds the XML text of the balance result.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCellContent;
        /// <summary>
        /// Filled by MessageView only for two work-parameter statuses; otherwise it keeps its
        /// markup value.
        /// </summary>
        protected Label MessageLabel;
        protected Label Label5;
        /// <summary>
        /// Shows the display name of the saved balance rule.
        /// </summary>
        protected Label lblBalanceDeal;


        #endregion

        #region 事件处理函数
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks leave the labels and the text box as they are.
            if (!this.IsPostBack)
            {
                InitCtrl();
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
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
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        //初始化表头显示信息
        private void InitCtrl()
        {
            // The four values come from Request.Params (query string, form, cookies or server
            // variables) and are not checked before the numeric conversions below.
            string currentEliminationRelateID = Request.Params["EliminationRelateID"];
            string currentInstanceID = Request.Params["InstanceID"];
            string currentSampleID = Request.Params["SampleID"];
            string currentPeriod = Request.Params["Period"];
            string firmCode = this.GetSessionStringValue(SESSION_FIRMCODE);

            //得到样表名
            SampleAttribSystem sampleSystem = new SampleAttribSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            // Assumes the sample exists. Its row is fetched again on the next lookup to get the
            // owning firm, which scopes the relation.
            string currentSampleName = HBBBString.ToString(
                sampleSystem.GetSampleAttribByID(
                HBBBString.ToInt(currentSampleID)).SampleAttrib.Rows[0]["SName"]);

            //得到抵销关系
            EliminationRelateSystem relationSystem = new EliminationRelateSystem(HBBBString.ToString(sampleSystem.GetSampleAttribByID(HBBBString.ToInt(currentSampleID)).SampleAttrib.Rows[0]["FirmCode"]),
                this.GetSessionStringValue(SESSION_ACCCONNSTR));
            EliminationRelateData relationData = new EliminationRelateData();
            // Only the first row of the result is read, so the ID must match an existing relation.
            relationData = relationSystem.RetrieveEliminationRelateByID(HBBBString.ToInt(currentEliminationRelateID));
            DataTable tbRelation = relationData.EliminationRelate;
            string debtorCode = HBBBString.ToString(tbRelation.Rows[0]["DebtorItemCode"]);
            string lenderCode = HBBBString.ToString(tbRelation.Rows[0]["LenderItemCode"]);
            string eliminationName = HBBBString.ToString(tbRelation.Rows[0]["EliminationRelateName"]);

            //得到平衡处理规则
            BalanceDealRuleSystem balanceRuleSystem = new BalanceDealRuleSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            BalanceDealRuleData balanceRuleData = new BalanceDealRuleData();
            // Convert.ToInt32 throws on text that is not a whole number, so a malformed ID stops
            // the page here.
            balanceRuleData = balanceRuleSystem.GetBalanceDealRuleDataForTradeResult(
                Convert.ToInt32(currentSampleID), 
                Convert.ToInt32(currentInstanceID),
                firmCode, Convert.ToInt32(currentEliminationRelateID));
            // Without a saved rule for this relation, sample, instance and firm, the page stops
            // with error code 1307. Only the first rule row is used.
            if (balanceRuleData.BalanceDealRule.Rows.Count < 1)
            {
                throw new CommonException(1307);
            }
            string balanceRule = HBBBString.ToString(balanceRuleData.BalanceDealRule.Rows[0]["BalanceRule"]);
            // The rule's priority firm is passed to the balance calculation as its last argument.
            string firmCodeForDataReport = HBBBString.ToString(balanceRuleData.BalanceDealRule.Rows[0]["PriorityFirmCode"]);

            //得到合并汇总实例
            ConsolidateInstanceSystem instanceSystem = new ConsolidateInstanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            ConsolidateInstanceData instanceData = new ConsolidateInstanceData();
            instanceData = instanceSystem.GetConsolidateInstanceByID(firmCode, currentInstanceID);
            string codeList = "";
            // Collects the codes of the instance's joining firms, each followed by a comma, for
            // the balance call.
            for (int i = 0; i < instanceData.ConsolidateInstanceSon.Rows.Count; i++)
            {
                codeList = codeList + HBBBString.ToString(instanceData.ConsolidateInstanceSon.Rows[i]["JoinFirmCode"]) + ",";
            }
            // This removes the trailing comma, e.g. "01,02," becomes "01,02". If the instance has
            // no joining units the list stays empty.
            if (codeList.Length > 0)
            {
                codeList = codeList.Remove(codeList.Length - 1, 1);
            }
            BalanceSystem balanceSystem = new BalanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            BalanceData balData = new BalanceData();
            // Computes the balance for the relation's debtor and lender items across the listed
            // firms, for the requested sample and period, under the saved rule. The "A" and "F"
            // arguments are fixed on this page.
            balData = balanceSystem.Balance(debtorCode, lenderCode, codeList,
                currentSampleID, currentPeriod, "A", balanceRule, "F", firmCodeForDataReport);

            // The result's XML text is shown unchanged in the text box.
            string balData_strXML = balData.GetXml();
            this.txtCellContent.Text = balData_strXML;

            this.lblBalanceDeal.Text = this.GetBalanceDealName(balanceRule);
            this.labSample.Text = currentSampleName;
            // The sample is looked up again inside this call to read its period type.
            string chPeriod = GetChinesePeriodName(currentPeriod, currentSampleID);
            this.labPeriod.Text = chPeriod;
            this.EliminationRateName.Text = eliminationName;

            // The same three header values are also stored under the TradeResultItem key.
            SetAssistantData("TradeResultItem",
                             "SampleName", currentSampleName);
            SetAssistantData("TradeResultItem",
                             "EliminationRelateName", eliminationName);
            SetAssistantData("TradeResultItem",
                             "Period", chPeriod);

            // Runs last, after every label is filled, so a status notice is added on top of the
            // loaded data.
            this.MessageView();
        }

        /// <summary>
        /// Builds a period label from the sample's SType code. Y uses only the year; H, S, M and D
        /// add more parts, and an unknown type returns an empty string. E.g. type M with "2023-04"
        /// gives "2023", YEAR, "04" and MONTH.
        /// </summary>
        private string GetChinesePeriodName(string period, string sampleID)
        {
            string chPeriod = "";
            string[] sPeriod;
            string per = period;
            // The period is split on "-", e.g. "2023-04-01" gives year "2023" and sub-period "04".
            // Daily periods need three parts, and all non-yearly types need at least two.
            sPeriod = per.Split(Convert.ToChar("-"));
            SampleAttribSystem sampleSystem = new SampleAttribSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            string sampleType = HBBBString.ToString(sampleSystem.GetSampleAttribByID(
                HBBBString.ToInt(sampleID)).SampleAttrib.Rows[0]["SType"]);

            if (sampleType.Equals("Y"))
            {
                chPeriod = sPeriod[0] + YEAR;
            }
            else if (sampleType.Equals("H"))
            {
                chPeriod = sPeriod[0] + YEAR;
                // Only "01" selects TOP_HALFYEAR; every other second part, such as "07", gives
                // BTM_HALFYEAR.
                if (sPeriod[1].Equals("01"))
                {
                    chPeriod += TOP_HALFYEAR;
                }
                else
                {
                    chPeriod += BTM_HALFYEAR;
                }
            }
            else if (sampleType.Equals("S"))
            {
                chPeriod = sPeriod[0] + YEAR;
                // For quarterly samples the sub-period is the quarter's first month (01, 04, 07, 10).
                // Any other value leaves only the year text.
                if (sPeriod[1].Equals("01"))
                {
                    chPeriod += QUARTER1;
                }
                else if (sPeriod[1].Equals("04"))
                {
                    chPeriod += QUARTER2;
                }
                else if (sPeriod[1].Equals("07"))
                {
                    chPeriod += QUARTER3;
                }
                else if (sPeriod[1].Equals("10"))
                {
                    chPeriod += QUARTER4;
                }
            }
            else if (sampleType.Equals("M"))
            {
                // Month and day digits are kept as given, so a leading zero such as "04" stays in
                // the label.
                chPeriod = sPeriod[0] + YEAR + sPeriod[1] + MONTH;
            }
            else if (sampleType.Equals("D"))
            {
                chPeriod = sPeriod[0] + YEAR+ sPeriod[1]
                    + MONTH + sPeriod[2] + DAY;
            }
            return chPeriod;
        }

        /// <summary>
        /// Maps the one-letter rule code G, S, D, L, A or N to its display text. Any other code, an
        /// empty one included, yields an empty label.
        /// </summary>
        private string GetBalanceDealName(string balanceDeal)
        {
            string result = "";
            if (balanceDeal.Equals("G"))
            {
                result = "取大";
            }
            else if (balanceDeal.Equals("S"))
            {
                result = "取小";
            }
            else if (balanceDeal.Equals("D"))
            {
                result = "取借";
            }
            else if (balanceDeal.Equals("L"))
            {
                result = "取贷";
            }
            else if (balanceDeal.Equals("A"))
            {
                result = "取平均";
            }
            else if (balanceDeal.Equals("N"))
            {
                result = "不处理";
            }

            return result;
        }

        /// <summary>
        /// Asks whether the work parameters of the session firm and user have changed.
        /// DeletedInstance and ModifyParaProperty show the same resource text, and any other status
        /// leaves the label untouched.
        /// </summary>
        private void MessageView()
        {
            string userCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_USERCODE));
            ConsolidateWorkParaSystem paraSystem = new ConsolidateWorkParaSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
            InstanceEnum.WorkParaStatus workParaStatus = paraSystem.IsChangeWorkPara(
                this.GetSessionStringValue(SESSION_FIRMCODE), userCode);
            switch (workParaStatus)
            {
                case InstanceEnum.WorkParaStatus.DeletedInstance:
                    this.MessageLabel.Text = this.resMgr.GetString("TradeResult.DataModify");
                    break;
                case InstanceEnum.WorkParaStatus.ModifyParaProperty:
                    this.MessageLabel.Text = this.resMgr.GetString("TradeResult.DataModify");
                    break;
            }
        }

    }
}
