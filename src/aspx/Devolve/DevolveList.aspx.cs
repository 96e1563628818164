/*
 * Lists, for a sample chosen in a drop-down, the firms it has been devolved to, and lets the user
 * delete an entry or open it in DevolveEdit. The sample data is reloaded on every request so the
 * selection-change handler can read the sample type by row index. The table columns are added in
 * OnInit on every request so that row commands still fire after postbacks. The first load selects
 * the sample named by the sampleID query value and then fills the type label and the list; each
 * later change of the drop-down refreshes both.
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
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Web.modules.component;


namespace SELSARO.HBBB.Web.aspx.Devolve
{
    /// <summary>
    /// DevolveList 的摘要说明。
    /// </summary>
    public class DevolveList : PageBase
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_DevolveList;
        private SampleAttribData sData;
        protected System.Web.UI.WebControls.DropDownList drpSample;
        protected System.Web.UI.WebControls.Label lbltxtSampleType;
        protected System.Web.UI.WebControls.Label lblSampleName;

        #region 页面初始化
        /// <summary>
        /// Loaded before the IsPostBack check because drpSample_SelectedIndexChanged reads sData
        /// rows by the drop-down's index. This relies on the query returning the same rows in the
        /// same order as when the list was bound.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //取得数据
            sData = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetCanUsedSampleByFirmID(
                   GetSessionStringValue(SESSION_FIRMCODE));
            if (!this.Page.IsPostBack)
            {
                this.myInitialize();
            }
        }

        #region 初始化
        protected override void OnInit(EventArgs e)
        {
            FunctionCode = "Devolve";
            InitializeComponent();
            // The grid columns are built in OnInit on every request so they exist when the grid's
            // state is restored and its row commands are raised on a postback.
            this.InitializeTable();
            base.OnInit(e);
        }

        #region Web 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.drpSample.SelectedIndexChanged += new System.EventHandler(this.drpSample_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region 填充下拉列表
        /// <summary>
        /// 初始化
        /// </summary>
        private void myInitialize()
        {
            this.InitSampleList();
            this.FillDevolveList();
        }
        private void InitSampleList()
        {
            this.drpSample.Items.Clear();
            this.drpSample.DataSource = sData;
            this.drpSample.DataTextField = "SName";
            this.drpSample.DataValueField = "SampleAttribID";
            this.drpSample.DataBind();
            if (Request.QueryString["sampleID"] != null)
            {
                string sampleID = Request.QueryString["sampleID"];
                // Scans from the end and assigns on every match, so if values are duplicated the
                // lowest matching index is the one left selected.
                for (int i = this.drpSample.Items.Count - 1; i >= 0; i--)
                {
                    if (this.drpSample.Items[i].Value.Equals(sampleID))
                    {
                        this.drpSample.SelectedIndex = i;
                    }
                }
            }
            // SelectedIndex is -1 only when the drop-down has no items; the type label and the
            // list then stay empty.
            if (this.drpSample.SelectedIndex > -1)
            {
                // Drop-down items and SampleAttrib rows share one index, so the selected row gives
                // the sample's SType, which is turned into an enum value and then into its display
                // name.
                string formattedSType = sData.Tables["SampleAttrib"].Rows[this.drpSample.SelectedIndex]["SType"].ToString();
                this.lblSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(formattedSType));
            }
        }

        /// <summary>
        /// Fetches the devolve entries for the selected sample and binds the SampleOperate table;
        /// it does nothing when no sample is listed.
        /// </summary>
        private void FillDevolveList()
        {
            if (this.drpSample.SelectedIndex > -1)
            {
                DevolveSystem devolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                SampleAssignData sampleAssignData = devolveSystem.GetDevolveListBySampleID(drpSample.SelectedValue);
                this.UC_DevolveList.DataSource = sampleAssignData;
                this.UC_DevolveList.DataMember = "SampleOperate";
                this.UC_DevolveList.DataBind();
            }
        }
        #endregion

        #region 初始化Table
        private void InitializeTable()
        {
            // Delete and Modify commands from the image-button columns are routed to ItemCommand.
            this.UC_DevolveList.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);
            // The delete column carries a confirmation text; the modify column has none.
            this.UC_DevolveList.AddImageButtonColumn("../../../image/hbbb/Table/DELETE.gif", this.resMgr.GetString("Devolve.Delete"), this.resMgr.GetString("Devolve.DeleteConfirm"), "Delete");
            this.UC_DevolveList.AddImageButtonColumn("../../../image/hbbb/Table/Modify.gif", "", "Modify");
            TemplateColumn tc;
            tc = this.UC_DevolveList.AddDataColumn(this.resMgr.GetString("Devolve.Firm"));
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "AssignFirmName";

            tc = this.UC_DevolveList.AddDataColumn(this.resMgr.GetString("Report.Oper"));
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "OperatorID";

            tc = this.UC_DevolveList.AddDataColumn(this.resMgr.GetString("Devolve.CreateTime"));
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "AssignTime";

            // The three hidden columns carry the firm code, operation ID and stamp, which
            // ItemCommand reads back through FindControl by these column names.
            tc = this.UC_DevolveList.AddDataColumn("");
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "AssignFirmCode";
            tc.Visible = false;

            tc = this.UC_DevolveList.AddDataColumn("");
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "SampleOperateID";
            tc.Visible = false;

            tc = this.UC_DevolveList.AddDataColumn("");
            ((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "TableStamp";
            tc.Visible = false;

            this.UC_DevolveList.IdentityColumnCaption = "SampleOperateID";
        }
        #endregion

        #region 列的事件处理函数
        /// <summary>
        /// Reads the row's values from its label controls, trimmed. Delete removes the entry for
        /// the selected sample and firm code and then refreshes the list. Modify redirects to
        /// DevolveEdit with every value that page reads on its first load.
        /// </summary>
        private void ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Delete")
            {
                string assignFirmCode = HBBBString.Trim(((Label)e.Item.FindControl("AssignFirmCode")).Text);

                DevolveSystem devolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                devolveSystem.Delete(drpSample.SelectedValue, assignFirmCode);
                this.FillDevolveList();
            }
            if (e.CommandName == "Modify")
            {
                string assignFirmCode = HBBBString.Trim(((Label)e.Item.FindControl("AssignFirmCode")).Text);
                string assignFirmName = HBBBString.Trim(((Label)e.Item.FindControl("AssignFirmName")).Text);
                string sampleOperateID = HBBBString.Trim(((Label)e.Item.FindControl("SampleOperateID")).Text);
                string tableStamp = HBBBString.Trim(((Label)e.Item.FindControl("TableStamp")).Text);
                // Only assignFirmName is URL-encoded here. DevolveEdit upper-cases state=edit to
                // EDIT, which locks its firm box and makes its button run Save.
                Response.Redirect("DevolveEdit.aspx?sampleOperateID=" + sampleOperateID + "&stamp=" + tableStamp +
                    "&sampleName=" + drpSample.SelectedItem.Text + "&sampleID=" + drpSample.SelectedValue + "&sampleType=" + lblSampleType.Text + "&assignFirmName=" + Server.UrlEncode(assignFirmName)+
                    "&assignFirmCode=" + assignFirmCode + "&state=edit");
            }
        }
        #endregion

        #region 样表选择事件
        /// <summary>
        /// Recomputes the type label from the same row index and reloads the list for the newly
        /// chosen sample.
        /// </summary>
        private void drpSample_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string formattedSType = sData.Tables["SampleAttrib"].Rows[this.drpSample.SelectedIndex]["SType"].ToString();
            this.lblSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(formattedSType));

            this.FillDevolveList();
        }
        #endregion

        #endregion
        #endregion

        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
    }
}
