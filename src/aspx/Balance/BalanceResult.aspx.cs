/*
 * Turns query-string input into one reconciliation result shown on screen. Sample attributes give
 * the sample name, type and owning firm code. The elimination relation gives the debtor and lender
 * item codes and the counterpart handling. These go to BalanceSystem.Balance, and the returned
 * data set is sent to the browser as XML in the hidden txtCellContent field. Labels show the
 * sample name, relation name and a Chinese period description, and the same values are saved with
 * SetAssistantData under "BalanceResult". InitCtrl runs on the first load and again whenever the
 * IsRight dropdown changes.
 */
#region using
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
#endregion

namespace SELSARO.HBBB.Web.Balance
{
    public class BalanceResult : PageBase
    {
        /// <summary>
        /// Suffixes that GetChinesePeriodName joins to the year and month parts of a period string.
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
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label labPeriod;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labSample;
        protected System.Web.UI.WebControls.Label EliminationRateName;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.DropDownList IsRight;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtCellContent;

        #region AutoGenerate Code
        private void InitializeComponent()    
        {    
            this.IsRight.SelectedIndexChanged += new System.EventHandler(this.IsRight_SelectedIndexChanged);
            this.ID = "BalanceResult";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        protected override void OnInit(EventArgs e)    
        {    
            this.FunctionCode = "BalanceSampleList";
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            base.OnInit(e);
        }

        #endregion


        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.IsPostBack)
            {
                InitCtrl();
            }
        }

        private void InitCtrl()
        {
            // These request values arrive from BalanceSearch, either directly or through its
            // redirect target, and are used without checks.
            string eliminationRelateID = this.Request["EliminationRelateID"];//抵消关系ID
            string selectFirmcodes = this.Request["FirmCodeList"];//选中的单位
            string sampleID = this.Request["SampleID"];//当前样表ID
            string period = this.Request["Period"];//当前时间
            string isSelfBanlance = this.Request["IsSelf"];//是否是自对账
            string right;
            // A missing IsRight value counts as "1", so a first request without it is treated as
            // including the own level.
            if (this.Request["IsRight"] == null)
            {
                right ="1";
            }
            else
            {
                right = this.Request["IsRight"];// 是否包含本级
            }
            string ischeck = "";
            // Only "1" gives the yes caption; any other value, including "0", gives the no
            // caption. The raw value still goes to Balance unchanged.
            if (right.Equals("1"))
            {
                ischeck = "是";
            }
            else
            {
                ischeck = "否";
            }

            //根据抵消公式ID获取抵消关系信息并赋值
            SampleAttribSystem system = new SampleAttribSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            // Rows[0] assumes the sample exists; an unknown SampleID throws here rather than
            // showing an empty page.
            string sampleName = HBBBString.ToString(system.GetSampleAttribByID(HBBBString.ToInt(sampleID)).Tables["SampleAttrib"].Rows[0]["SName"]);//样表名称
            // The same sample row is read a second time, here with Int32.Parse, which throws on a
            // non-numeric SampleID. Its FirmCode scopes the relation lookup below.
            string dsFirmCode = ((DataSet)new SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleAttribByID(System.Int32.Parse(sampleID))).Tables["SampleAttrib"].Rows[0]["FirmCode"].ToString();

            //抵消关系数据集

            EliminationRelateSystem system2 = new EliminationRelateSystem(dsFirmCode, HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)));
            EliminationRelateData dataset = new EliminationRelateData();

            // Rows[0] of "EliminationRelate" must exist, so an unknown relation ID throws before
            // any balance is run.
            dataset = system2.RetrieveEliminationRelateByID(HBBBString.ToInt(eliminationRelateID));
            string debtOrItemCode = HBBBString.ToString(dataset.Tables["EliminationRelate"].Rows[0]["DebtorItemCode"]); //抵消公式借方科目编码
            string lenderItemCode = HBBBString.ToString(dataset.Tables["EliminationRelate"].Rows[0]["LenderItemCode"]);//抵消公式贷方科目编码
            string eliminationRelateName = HBBBString.ToString(dataset.Tables["EliminationRelate"].Rows[0]["EliminationRelateName"]);//关系名称
            string banlanceDeal = HBBBString.ToString(dataset.Tables["EliminationRelate"].Rows[0]["BanlanceDeal"]);//对方处理


            //调用对帐类的方法
            BalanceSystem bSystem = new BalanceSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            BalanceData ds = new BalanceData();
            // The selected firms, the period and the flags are passed through as received. Only
            // the item codes and counterpart handling come from the stored relation.
            ds = bSystem.Balance(debtOrItemCode, lenderItemCode, selectFirmcodes, sampleID, period, right, banlanceDeal, isSelfBanlance,"");

            // GetXml serialises the whole result data set, so the browser receives every table it
            // holds.
            string xmlString = ds.GetXml();
            this.txtCellContent.Value = xmlString;


            //将期间字符串处理成中文描述:例如2004-01转为2004年XX
            string periodName = this.GetChinesePeriodName(period, sampleID);

            //给抵消关系样表、期间label赋值
            this.labSample.Text = sampleName;
            this.labPeriod.Text = periodName;
            this.EliminationRateName.Text = eliminationRelateName;


            //保存相关信息到View中
            this.SetAssistantData("BalanceResult", "SampleName", sampleName);
            this.SetAssistantData("BalanceResult", "EliminationRelateName", eliminationRelateName);
            this.SetAssistantData("BalanceResult", "Period", periodName);
            this.SetAssistantData("BalanceResult", "IsRight", ischeck);
        }



        /// <summary>
        /// Rebuilds the whole result from the request again, so a changed IsRight selection leads
        /// to a new Balance call.
        /// </summary>
        private void IsRight_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.InitCtrl();
        }




        /// <summary>
        /// 根据有效期间返回名描述
        /// </summary>
        /// <param name="period"></param>
        /// <param name="sampleID"></param>
        /// <returns></returns>
        private string GetChinesePeriodName(string period, string sampleID)
        {
            // Stays empty when the sample type is none of Y, H, S, M or D.
            string retStr = "";

            // Splits "yyyy-MM" or "yyyy-MM-dd" on '-'. Types H, S and M need a second part and D
            // needs a third, or indexing throws.
            string[] srcYear = period.Split(System.Convert.ToChar("-"));

            SampleAttribSystem system = new SampleAttribSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            // A third read of the sample row, used only for its SType code.
            string type = HBBBString.ToString(system.GetSampleAttribByID(HBBBString.ToInt(sampleID)).Tables["SampleAttrib"].Rows[0]["SType"]);//样表类型
            if (type.Equals("Y"))
            {
                retStr = srcYear[0] + YEAR;
            }
            else if (type.Equals("H"))
            {
                retStr = srcYear[0] + YEAR;
                
                // Month "01" is the first half; every other month, not only "07", counts as the
                // second half.
                if (srcYear[1].Equals("01"))
                {
                    retStr = retStr + TOP_HALFYEAR;
                }
                else
                {
                    retStr = retStr + BTM_HALFYEAR;
                }

            }
            else if (type.Equals("S"))
            {
                retStr = srcYear[0] + YEAR;
                // Only the quarter-start months 01, 04, 07 and 10 add a quarter name; for example,
                // "2004-07" gives the year followed by the third-quarter text. Any other month
                // leaves just the year.
                if (srcYear[1].Equals("01"))
                {
                    retStr = retStr + QUARTER1;
                }
                else if (srcYear[1].Equals("04"))
                {
                    retStr = retStr + QUARTER2;
                }
                else if (srcYear[1].Equals("07"))
                {
                    retStr = retStr + QUARTER3;
                }
                else if (srcYear[1].Equals("10"))
                {
                    retStr = retStr + QUARTER4;
                }
            }
            else if (type.Equals("M"))
            {
                // The month part is copied as it stands, so "2004-03" keeps its leading zero:
                // "2004年03月".
                retStr = srcYear[0] + YEAR + srcYear[1] + MONTH;
            }
            else if (type.Equals("D"))
            {
                retStr = srcYear[0] + YEAR + srcYear[1] + MONTH + srcYear[2] + DAY;
            }
            return retStr;
        }
    }
}
