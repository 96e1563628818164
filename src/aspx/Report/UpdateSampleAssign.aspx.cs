/*
 * Edits an existing template assignment: the notice text, the audit flag and the set of companies
 * the template is assigned to. On the first load InitControls reads the assignment whose
 * SampleOperateID comes from the query string, fills the form and stores the ids as page assistant
 * data. It then calls InitSelectControls to load a two-list company picker, with all companies on
 * the left and the currently assigned ones on the right. InitSelectControls also saves the old
 * company codes as a comma-joined string. On save, BtnSave_Click validates the input and checks
 * that the template is still usable. It then sends the new company list, the codes removed since
 * load (from GetDataDiffer) and the stored table stamp to SampleAssignSystem.UpdateSampleAssign.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.WebControls;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// UpdateSampleAssign 的摘要说明。
	/// </summary>
	public class UpdateSampleAssign : SELSARO.HBBB.Web.common.PageBase
    {
        private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		private const long ERRORSAVE = 3001;



        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtNotice;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label lblDate;
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Label lblSample;
        protected System.Web.UI.WebControls.Label MessageLabel;
        /// <summary>
        /// Holds the stamp read with the assignment; it is sent back on save and replaced by the
        /// stamp the update returns, so each save carries the latest value.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tableStamp;
        /// <summary>
        /// Checked means "Y" in IsMustAudite; unchecked means "N".
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox IsPass;
        /// <summary>
        /// Two-list company picker; the right-hand list holds the companies the template is
        /// assigned to.
        /// </summary>
        protected WebControls.TreeListSelect firmList;
        protected System.Web.UI.WebControls.Label lblIsAudit;

        /// <summary>
        /// Page_Load
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                // On postbacks the controls keep their posted values and nothing is reloaded from
                // the database.
                InitControls();
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "SampleList";
            // Handlers are attached before base.OnInit; the page ID is also set during that call.
            InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// 初始化界面控件
        /// </summary>
        private void InitControls()
        {
            string strSampleOperateID = HBBBString.Trim(Request["SampleOperateID"]);
            string strSampleID = HBBBString.Trim(Request["SampleID"]);

            SELSARO.HBBB.BusinessFacade.SampleAttribSystem SampleAttribSystemFacade
                = new SELSARO.HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));

            // int.Parse throws if SampleID is missing or not a whole number, and Rows[0] throws
            // when no template with that id exists.
            string strSampleName = HBBBString.ToString(SampleAttribSystemFacade.GetSampleAttribByID(int.Parse(strSampleID)).Tables["SampleAttrib"].Rows[0]["SName"]);

            // Both ids are kept as assistant data so that InitSelectControls and the save postback
            // read them from there rather than from the query string.
            SetAssistantData("UpdateSampleAssign", "SampleOperateID", strSampleOperateID);
            SetAssistantData("UpdateSampleAssign", "SampleID", strSampleID);

            SELSARO.HBBB.BusinessFacade.SampleAssignSystem SampleAssignSystem
                    = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem( GetSessionStringValue(SESSION_ACCCONNSTR) );

            SampleAssignData sampleAssignData = new SampleAssignData();
            // 去除SampleID参数——2004年2月20日
            sampleAssignData = SampleAssignSystem.RetrieveSampleAssignByID(strSampleOperateID);

            // An assignment that is not found stops the page with a CommonException set to error
            // number 4004.
            if (sampleAssignData.Tables[0].Rows.Count == 0)
            {
                CommonException hbbbException = new CommonException();
                hbbbException.FindErrorByNumber(4004);
                throw hbbbException;
            }

            DataRow dataRow = sampleAssignData.Tables["SampleOperate"].Rows[0];
            this.lblDate.Text = HBBBString.ToString(dataRow["AssignTime"]);
            this.lblSample.Text = strSampleName;
            this.txtNotice.Text = HBBBString.ToString(dataRow["ReportNotice"]);
            this.tableStamp.Text = HBBBString.ToString(dataRow["TableStamp"]);

            // Only the exact value "Y" checks the box; empty or any other value leaves it
            // unchecked.
            this.IsPass.Checked = (HBBBString.ToString( dataRow["IsMustAudite"] )=="Y")? true:false;

            // This must run after the SampleOperateID is stored above, because InitSelectControls
            // reads it back from assistant data.
            this.InitSelectControls();
        }

        /// <summary>
        /// 初始化复选注册表控件数据
        /// </summary>
        private void InitSelectControls()
        {
            //已分配公司列表
            SELSARO.HBBB.BusinessFacade.SampleAssignSystem system1 = new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));

            SELSARO.HBBB.Common.Data.FirmData oldFirmData = new SELSARO.HBBB.Common.Data.FirmData();
            string strSampleOperateID = this.GetAssistantData("UpdateSampleAssign", "SampleOperateID");
            // Companies already assigned under this operation; they become the right-hand list of
            // the picker.
            oldFirmData = system1.RetrieveRetrievableFirmListByOperateID(strSampleOperateID);

            firmList.DataRightListText = "cComAbbName";
            firmList.DataRightListValue = "cComCode";
            this.firmList.DataSourceRightList = oldFirmData.Tables["Company"];

            string strFirmCode = "";
            // Joins the codes with commas, for example A01 and B02 give "A01,B02," before the trim
            // below; an empty table leaves the string empty.
            for (int i = 0; i < oldFirmData.Tables["Company"].Rows.Count; i++)
            {
                strFirmCode += Convert.ToString(oldFirmData.Tables["Company"].Rows[i]["cComCode"]) + ",";
            }
            if (strFirmCode.Length > 0)
            {
                // The last comma is cut only when at least one code was added, so an empty list
                // stays "".
                strFirmCode = strFirmCode.Substring(0, strFirmCode.Length - 1);
            }
            // Kept as assistant data so the save can work out which companies were removed. It
            // belongs to this page, like the ids above.
            SetAssistantData("UpdateSampleAssign", "OldFirmData", strFirmCode);

            //初始化树型控件
            SELSARO.HBBB.BusinessFacade.FirmSystem firmSystem = new
                SELSARO.HBBB.BusinessFacade.FirmSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            SELSARO.HBBB.Common.Data.FirmData dataFirm = new SELSARO.HBBB.Common.Data.FirmData();
            GetSessionStringValue("FirmCode");

            // Every company goes into the left-hand list, including ones already on the right.
            dataFirm = firmSystem.GetAllFirms();

            firmList.DataLeftListText = "cComAbbName";
            firmList.DataLeftListValue = "cComCode";
            this.firmList.DataSourceLeftList = dataFirm.Tables["Company"];

            SELSARO.HBBB.BusinessFacade.FirmSortSystem firmSortSystem =
                new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));

            // Builds the tree data from all sort nodes together with the company list, matched on
            // cComCode, and it is then turned into the picker's tree.
            SELSARO.HBBB.Common.Data.FirmSortData dataFirmSort = firmSortSystem.GetNodeInList(
                firmSortSystem.GetAllNodeIncludeOtherFirmList(), dataFirm, "cComCode");
            firmList.DataSourceTree = SELSARO.HBBB.BusinessFacade.FirmSortSystem.GetFirmSortTreeViewBuilder(dataFirmSort);
            // Binds the left list, the right list and the tree together after all three sources
            // are set.
            firmList.DataBind();
        }
        
        /// <summary>
        /// BtnSave_Click
        /// </summary>
        private void BtnSave_Click(object sender, System.EventArgs e)
        {
            // The picker's right-hand selection as a single string; GetDataDiffer splits it on
            // commas.
            string addFirmInfo = this.firmList.GetRightValues();
            // The same selection is passed as both the add and the delete argument; the codes
            // actually dropped are sent separately as the last argument.
            string delFirmInfo = addFirmInfo;
            String sampleID = this.GetAssistantData("UpdateSampleAssign", "SampleID");

            //修改定义员
            string creatorname = this.GetSessionStringValue(PageBase.SESSION_USERCODE);
            string textValue = this.txtNotice.Text;
            string tablestamp = this.tableStamp.Text;
            string isAudit = this.IsPass.Checked ? "Y" : "N";
            // A notice longer than 4000 characters is rejected before any database call is made.
            if (textValue.Length > 4000)
            {
                this.MessageLabel.Text = this.resMgr.GetString("Report.ReportNoticeError");
                return;
            }

            // At least one company must remain selected, otherwise nothing is saved.
            if (HBBBString.IsNull(addFirmInfo)) //无公司信息进来的错误判断
            {
                this.MessageLabel.Text = this.resMgr.GetString("Report.UpdateError");
                return;
            }

            ReportSystem reportSystem = new ReportSystem( this.GetSessionStringValue( PageBase.SESSION_ACCCONNSTR ) );

            // A null result or any code other than "-5" (template disabled) or "-6" (template
            // deleted) lets the save continue.
            string result = reportSystem.IsUsefulReport( sampleID, "" );
            if( result != null )
            {
                if( result.Equals( "-5" ) )
                {
                    MessageLabel.Text = "样表已停用，请返回并刷新列表页面！";
                    return;
                }
                else if( result.Equals( "-6" ) )
                {
                    MessageLabel.Text = "样表已删除，请返回并刷新列表页面！";
                    return;
                }
            }

            string oldFirmInfo = this.GetAssistantData("UpdateSampleAssign", "OldFirmData");

            SELSARO.HBBB.BusinessFacade.SampleAssignSystem sampleSystem =
                new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            //修改操作，修改sampleOperateID
            string strSampleOperateID= this.GetAssistantData("UpdateSampleAssign", "SampleOperateID");
            // The stamp from the form goes with the update, and the returned stamp decides which
            // message is shown.
            string tableStampValue =
                                sampleSystem.UpdateSampleAssign(sampleID, creatorname, strSampleOperateID, addFirmInfo, delFirmInfo,
                                        textValue, isAudit, tablestamp, this.GetDataDiffer(oldFirmInfo, addFirmInfo));

            if (!tableStampValue.Equals("") && tableStampValue!=null)
            {
                // Storing the new stamp lets a second save from the same page pass the current
                // value.
                this.tableStamp.Text = tableStampValue;

                MessageLabel.Text = this.resMgr.GetString("Report.UpdateOK");
                SetPageTip(this.resMgr.GetString("Report.UpdateOK"));
            }
            else
            {
                // An empty stamp from the update is reported with the CancelNull message and the
                // form's stamp is left unchanged.
                MessageLabel.Text = this.resMgr.GetString("Report.CancelNull");
            }
        }

        /// <summary>
        /// Returns the comma-joined entries of oldStr that do not appear in newStr, keeping their
        /// original order. For example, old "A,B,C" and new "B,D" give "A,C". An empty oldStr
        /// splits into one empty entry, which is skipped, so the result is "". Duplicates in oldStr
        /// that are missing from newStr are kept once per occurrence.
        /// </summary>
        private string GetDataDiffer(string oldStr, string newStr)
        {
            string[] y1,y2;
            int i;
            int j;
            string dest;
            int k;

            char[] charArray = new char[1];
            charArray[0] = System.Convert.ToChar(",");


            y1 = oldStr.Split(charArray);

            charArray = new char[1];
            charArray[0] = System.Convert.ToChar(",");
            y2 = newStr.Split(charArray);

            // Each old entry that matches any new entry is blanked in place; blank entries are
            // dropped in the next loop.
            for (i = 0; i < y1.Length; i++)
            {
                for (j = 0; j < y2.Length; j++)
                {
                    if (y1[i].Equals(y2[j]))
                    {
                        y1[i] = "";
                    }
                }
            }

            dest = "";
            for (k = 0; k < y1.Length; k++)
            {
                if (!y1[k].Equals(""))
                {
                    dest += y1[k] + ",";
                }
            }

            // The trailing comma is removed only when something was collected.
            if (dest.Equals(""))
            {
                return dest;
            }
            else
            {
                return dest.Substring(0, dest.Length - 1);
            }

        }
	}
}
