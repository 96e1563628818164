/*
 * Lets a user choose the report firms a sample is devolved to, either creating a new assignment
 * (state ADD) or editing an existing one (state EDIT). On the first request Page_Load copies
 * query-string values into labels, hidden inputs and ViewState, and then InitTreeListSelect fills
 * a TreeListSelect. The left list and tree hold the firms available for the sample, and in EDIT
 * the right list holds the firms already chosen, which are also kept in ViewState. On a postback
 * BtnEvent_Click dispatches on the stored state to Save or Add, and both run JudgeFirmCancel
 * first, so a selection outside the available list throws before anything is written. Save
 * compares the stored list with the new selection to build the comma-separated codes of firms to
 * remove.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.Devolve
{
    /// <summary>
    /// DevolveEdit 的摘要说明。
    /// </summary>
    public class DevolveEdit : PageBase
    {
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected SELSARO.HBBB.WebControls.TreeListSelect TreeListSelect1;
        protected System.Web.UI.WebControls.Button BtnEvent;
        protected System.Web.UI.HtmlControls.HtmlInputHidden EventArgs;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtDevolveFirmCode;
        /// <summary>
        /// These four values live only for the current request: they are filled from the query
        /// string on the first load and stay null on postbacks, so later requests read the firm
        /// code from txtDevolveFirmCode instead.
        /// </summary>
        private string sampleName = null;
        private string sampleType = null;
        private string assignFirmCode = null;
        private string assignFirmName = null;

        protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleID;
        protected System.Web.UI.HtmlControls.HtmlInputButton BtnSave;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.TextBox txtDevolveFirm;
        protected System.Web.UI.HtmlControls.HtmlInputButton BtnFirmRef;

        #region 页面初始化
        /// <summary>
        /// Does its work only on the first request; postbacks depend on the ViewState entries and
        /// hidden inputs set here.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                if (Request.QueryString["sampleName"] != null)
                {
                    sampleName = Request.QueryString["sampleName"];
                }
                if (Request.QueryString["assignFirmCode"] != null)
                {
                    assignFirmCode = Request.QueryString["assignFirmCode"];
                }
                if (Request.QueryString["assignFirmName"] != null)
                {
                    assignFirmName = Request.QueryString["assignFirmName"];
                }
                if (Request.QueryString["sampleType"] != null)
                {
                    sampleType = Request.QueryString["sampleType"];
                }
                if (Request.QueryString["sampleOperateID"] != null)
                {
                    // Kept in ViewState because Save passes it, together with the stamp, to
                    // DevolveSystem.Update on a later postback.
                    this.ViewState["sampleOperateID"] = Request.QueryString["sampleOperateID"];
                }
                if (Request.QueryString["stamp"] != null)
                {
                    this.ViewState["stamp"] = Request.QueryString["stamp"];
                }
                txtDevolveFirmCode.Value = assignFirmCode;
                txtSampleID.Value = Request.QueryString["sampleID"];
                // The state parameter is required; upper-casing lets a link with state=edit, as
                // DevolveList builds it, match the "EDIT" and "ADD" comparisons used later.
                this.ViewState["state"] = Request.QueryString["state"].ToUpper();
                // In EDIT the assigned firm is fixed, so its text box and lookup button are
                // locked.
                if (this.ViewState["state"].ToString().Equals("EDIT"))
                {
                    txtDevolveFirm.ReadOnly = true;
                    txtDevolveFirm.CssClass = "ReadOnlyTxt";
                    BtnFirmRef.Disabled = true;
                }
                // Sample name and type come straight from the query string and are HTML-encoded
                // before being shown in labels.
                lblSampleName.Text = Server.HtmlEncode(sampleName);
                lblSampleType.Text = Server.HtmlEncode(sampleType);
                txtDevolveFirm.Text = assignFirmName;
                InitTreeListSelect();
            }
        }

        #region 初始化
        /// <summary>
        /// FunctionCode is assigned before base.OnInit runs, so it is already set during the base
        /// page's initialisation.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            FunctionCode = "Devolve";
            InitializeComponent();
            base.OnInit(e);
        }

        #region Web 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.BtnEvent.Click += new System.EventHandler(this.BtnEvent_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region 绑定下推单位
        /// <summary>
        /// Both branches fill the left list with the firms available for the sample and build the
        /// tree from the firm-sort nodes together with that list, matched on reportFirmCode. Only
        /// EDIT also fills the right list with the firms already chosen. Called only on the first
        /// load, when the state in ViewState and the sample ID in txtSampleID are set.
        /// </summary>
        private void InitTreeListSelect()
        {
            string sAccConnStr = GetSessionStringValue(SESSION_ACCCONNSTR);
            if (this.ViewState["state"].ToString().Equals("ADD"))
            {
                SELSARO.HBBB.BusinessFacade.DevolveSystem devolveSystem = new SELSARO.HBBB.BusinessFacade.DevolveSystem(sAccConnStr);
                SampleAssignData sampleAssignData = devolveSystem.GetAvailableDevolveFirmListBySampleID(txtSampleID.Value);
                this.TreeListSelect1.DataLeftListText = "reportFirmName";
                this.TreeListSelect1.DataLeftListValue = "reportFirmCode";
                this.TreeListSelect1.DataSourceLeftList = sampleAssignData.Tables["SampleOperate"];
                SELSARO.HBBB.BusinessFacade.FirmSortSystem firmSortSystem = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(sAccConnStr);
                FirmSortData firmSortData = firmSortSystem.GetNodeInList(firmSortSystem.GetAllNodeIncludeOtherFirmList(), sampleAssignData, "reportFirmCode");
                this.TreeListSelect1.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);
            }
            else
            {
                // Uses the field assignFirmCode, which holds a value only on the first load, so
                // this lookup depends on running during that request.
                FirmData devolveFirmList = new DevolveSystem(sAccConnStr).GetDevolveFirmList(txtSampleID.Value, assignFirmCode);

                this.TreeListSelect1.DataRightListText = "cComAbbName";
                this.TreeListSelect1.DataRightListValue = "cComCode";
                this.TreeListSelect1.DataSourceRightList = devolveFirmList.Tables["Company"];
                // The stored table is the baseline Save compares against; it is written only in
                // EDIT, and Save runs only in EDIT.
                this.ViewState["oldFirmList"] = devolveFirmList.Tables["Company"];

                DevolveSystem devolveSystem = new DevolveSystem(sAccConnStr);
                SampleAssignData sampleAssignData = devolveSystem.GetAvailableDevolveFirmListBySampleID(txtSampleID.Value);
                this.TreeListSelect1.DataLeftListText = "reportFirmName";
                this.TreeListSelect1.DataLeftListValue = "reportFirmCode";
                this.TreeListSelect1.DataSourceLeftList = sampleAssignData.Tables["SampleOperate"];

                FirmSortSystem firmSortSystem = new FirmSortSystem(sAccConnStr);
                FirmSortData firmSortData = firmSortSystem.GetNodeInList(firmSortSystem.GetAllNodeIncludeOtherFirmList(), sampleAssignData, "reportFirmCode");
                this.TreeListSelect1.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);

            }
            // One DataBind after all data sources and field names are set renders the lists and
            // the tree together.
            this.TreeListSelect1.DataBind();

        }
        #endregion

        #region 保存
        /// <summary>
        /// Sends the edited selection to DevolveSystem.Update with the archive flag "N", an empty
        /// extinct value and the removed firms computed from the ViewState baseline.
        /// </summary>
        private void Save()
        {


            string reportFirmName = this.TreeListSelect1.GetRightValues();
            // The same comma-joined string of right-list values is used for both the name and the
            // code arguments.
            string reportFirmCode = reportFirmName;
            string creator = GetSessionStringValue(SESSION_USERCODE);
            string extinct = "";
            string tableStamp = this.ViewState["stamp"].ToString();
            string arcFlag = "N";
            string firmCode = GetSessionStringValue(SESSION_FIRMCODE);
            string delFirmCode = "";
            // Read from the hidden input because the field of the same name is null on postbacks.
            string assignFirmCode = txtDevolveFirmCode.Value;  //网点代码

            //取得下推单位List
            string[,] rightFirmArray = this.TreeListSelect1.GetSelectedDataArray();
            //进一步对用户的非法操作进行判断
            this.JudgeFirmCancel();
            //取得已下推单位List
            DataTable oldFirmTable = (DataTable)this.ViewState["oldFirmList"];
            // Each old firm whose cComCode matches no first-column entry of the selected array is
            // appended as ",code". Example: old rows A, B, C with A and C still selected yields
            // ",B", then "B"; with only B selected the backward scan yields ",C,A", then "C,A".
            int rowIndex;
            bool HitRow;
            int iRow;
            for (rowIndex = oldFirmTable.Rows.Count - 1; rowIndex >= 0; rowIndex--)
            {
                HitRow = false;
                for (iRow = rightFirmArray.GetLength(0) - 1; iRow >= 0; iRow--)
                {
                    if (oldFirmTable.Rows[rowIndex]["cComCode"].ToString().Equals(rightFirmArray[iRow, 0]))
                    {
                        HitRow = true;
                        break;
                    }
                }
                if (HitRow == false)
                {
                    delFirmCode = delFirmCode + "," + oldFirmTable.Rows[rowIndex]["cComCode"].ToString();
                }
            }
            if (delFirmCode.Length > 0)
            {
                // Drops the leading comma; an empty string means no firm was removed.
                delFirmCode = delFirmCode.Substring(1);
            }


            DevolveSystem devolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            string strSampleOperateID = devolveSystem.Update(txtSampleID.Value,
                                                                creator, this.ViewState["sampleOperateID"].ToString(),
                                                                reportFirmName, reportFirmCode, extinct,
                                                                arcFlag, tableStamp, assignFirmCode,
                                                                delFirmCode);
            // A non-null, non-empty operation ID counts as success and disables the save button;
            // otherwise the CancelNull message is shown.
            if (strSampleOperateID != null && !strSampleOperateID.Equals(""))
            {
                this.MessageLabel.Text = this.resMgr.GetString("Report.UpdateOK");
                this.SetPageTip(this.resMgr.GetString("Report.UpdateOK"));
                this.BtnSave.Disabled = true;
            }
            else
            {
                this.MessageLabel.Text = this.resMgr.GetString("Report.CancelNull");
            }
        }
        #endregion

        #region 新增
        /// <summary>
        /// Creates the assignment through SampleAssignSystem with state flag "D" and archive flag
        /// "N", again passing the selected codes as both name and code. When CreateSampleAssign
        /// returns false no message is set.
        /// </summary>
        private void Add()
        {
            string consStateFlag = "D";
            string consArcFlag = "N";
            string reportFirmName = this.TreeListSelect1.GetRightValues();
            string reportFirmCode = reportFirmName;
            string extinct = "";

            string assignFirmCode = txtDevolveFirmCode.Value;
            string operatorID = GetSessionStringValue(SESSION_USERCODE);
            string firmCode = GetSessionStringValue(SESSION_FIRMCODE);

            //进一步对用户的非法操作进行判断
            this.JudgeFirmCancel();

            SampleAssignSystem sampleAssignSystem = new SampleAssignSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            bool bInit = sampleAssignSystem.CreateSampleAssign(txtSampleID.Value, consStateFlag, consArcFlag,
                reportFirmName, reportFirmCode, extinct, assignFirmCode, operatorID, firmCode);
            if (bInit)
            {
                this.MessageLabel.Text = this.resMgr.GetString("Report.CreateOK");
                this.SetPageTip(this.resMgr.GetString("Report.CreateOK"));
                this.BtnSave.Disabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Re-reads the available firms and throws CommonException(2070) if any comma-separated
        /// right-list value is not among their reportFirmCode values, which stops Save or Add
        /// before they write. Example: with A and B available, the selection "A,C" throws on C. If
        /// the right-list string is empty, Split yields one empty entry, and that entry also has to
        /// match a code.
        /// </summary>
        private void JudgeFirmCancel()
        {
            DevolveSystem devolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            SampleAssignData sampleAssignData = devolveSystem.GetAvailableDevolveFirmListBySampleID(txtSampleID.Value);

            string[] temp = (this.TreeListSelect1.GetRightValues()).Split(',');
            for (int i = 0; i < temp.Length; i++)
            {
                bool flag = false;
                for (int j = 0; j < sampleAssignData.Tables["SampleOperate"].Rows.Count; j++)
                    if (sampleAssignData.Tables["SampleOperate"].Rows[j]["reportFirmCode"].ToString().Equals(temp[i]))
                    { flag = true; break; }
                if (flag == false)
                    throw new CommonException(2070);
            }
        }

        #region 事件按钮处理
        /// <summary>
        /// Any state other than EDIT or ADD does nothing.
        /// </summary>
        private void BtnEvent_Click(object sender, System.EventArgs e)
        {
            switch (this.ViewState["state"].ToString())
            {
                case "EDIT":
                    this.Save();
                    break;
                case "ADD":
                    this.Add();
                    break;
            }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Supplies the success and failure messages shown by Save and Add.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
    }
}
