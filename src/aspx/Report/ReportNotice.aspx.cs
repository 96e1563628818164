/*
 * Shows the report notice that was assigned to a firm for a sample, together with the sample name,
 * the assigning firm and the assignment time. On first load it looks the notice up by the SampleID
 * and ReportFirmCode query values and fills read-only labels and a text box from the first
 * returned row.
 */
using System;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.Report
{
    public class ReportNotice : PageBase
    {
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label txtSampleName;

        protected System.Web.UI.WebControls.Label lblAssignFirmName;
        protected System.Web.UI.WebControls.Label txtAssignFirmName;

        protected System.Web.UI.WebControls.Label lblAssignTime;
        protected System.Web.UI.WebControls.Label txtAssignTime;
        protected System.Web.UI.WebControls.TextBox txtNotice;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.FunctionCode = "ReportNotice";
            if(!IsPostBack)
            {
                string strSampleID=HBBBString.Trim(Request["SampleID"]);
                string strReportFirmCode=HBBBString.Trim(Request["ReportFirmCode"]);
                SampleAssignData assignData=new SampleAssignData();
                SampleAssignSystem assignRs=new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                // The lookup uses the raw query values; both are trimmed first, and either one may
                // be empty.
                assignData=assignRs.RetrieveReportNotice(strSampleID,strReportFirmCode);
                // With no matching row the page throws CommonException with error number 3003
                // instead of showing empty fields.
                if(assignData.Tables[0].Rows.Count==0)
                {
                    //无法获取相关通知单！
                    CommonException myCE=new CommonException();
                    myCE.FindErrorByNumber(3003);
                    throw myCE;
                }
                // Only the first row is used even if the lookup returns more than one.
                this.txtNotice.Text=HBBBString.ToString(assignData.Tables[0].Rows[0]["ReportNotice"]);
                this.txtSampleName.Text=HBBBString.ToString(assignData.Tables[0].Rows[0]["SName"]);
                this.txtAssignFirmName.Text=HBBBString.ToString(assignData.Tables[0].Rows[0]["AssignFirmName"]);
                this.txtAssignTime.Text=HBBBString.ToString(assignData.Tables[0].Rows[0]["AssignTime"]);
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // Page_Load is attached by InitializeComponent before the base OnInit runs, so it
            // fires on the load of this request.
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
    }
}
