/*
 * Lets the user pick one elimination relation and a period for a sample, then starts
 * reconciliation. On the first load the sample's name and type set up the period control. The
 * SampleID and sample type are stored as assistant data, and the sample's firm code is kept in
 * ViewState for later postbacks. The relation grid gets its columns in OnInit on every request.
 * Clicking a row's Choose cell highlights it, rebinds the grid with that row marked, and records
 * its EliminationRelateID. Button1 then checks the year and the selection. It either redirects to
 * BalanceRelation.aspx for normal reconciliation or writes a script that opens BalanceResult.aspx
 * in a new window for self-reconciliation.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Exc;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Common.Util;
using System.Resources;

namespace SELSARO.HBBB.Web.Balance
{
    /// <summary>
    /// BalanceSearch 的摘要说明。
    /// </summary>
    public class BalanceSearch : PageBase
    {
        private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
        
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label lblSampleClass;
        protected System.Web.UI.WebControls.Label lblSampleValue;
        protected System.Web.UI.HtmlControls.HtmlForm CreateSampleAssign;
        protected System.Web.UI.WebControls.TextBox txtSelectIndex;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.WebControls.DropDownList drpBanlanceType;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.Label lblBalanceType;
        protected modules.component.PeriodCtrl periodCtrl;
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi InstanceModule;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if(!IsPostBack)
            {
                // Runs before the firm code lookup; it reads the sample itself, and a bad SampleID
                // throws here first.
                InitializeDate();
                //恢复相关数据

                string sampleID = HBBBString.ToString(Request["SampleID"]);
                SetAssistantData("BalanceSearch","SampleID",sampleID);

                // Kept in ViewState because InitTalbeData needs it again when ItemCommand rebinds
                // the grid on a postback.
                ViewState["firmCode"] = ((DataSet)new SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleAttribByID(System.Int32.Parse(sampleID))).Tables["SampleAttrib"].Rows[0]["FirmCode"].ToString();
                

                // The relation between this sample and the logged-in firm decides which
                // reconciliation modes are offered.
                FirmSampleRelationEnum relaSample = new DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetFirmSampleRelation(sampleID, GetSessionStringValue(PageBase.SESSION_FIRMCODE));
                // For 下发 only self-reconciliation is listed, and the list is disabled so it cannot
                // change. Otherwise normal reconciliation is listed first and is the default
                // selection.
                if (relaSample == FirmSampleRelationEnum.下发)
                {
                    drpBanlanceType.Items.Add(new ListItem("自对帐","SelfBalance"));
                    drpBanlanceType.Enabled = false;
                }
                else
                {
                    drpBanlanceType.Items.Add(new ListItem("对帐","Balance"));
                    drpBanlanceType.Items.Add(new ListItem("自对帐","SelfBalance"));
                }
                // The first binding passes no chosen ID, so rows are marked by comparing their IDs
                // with null.
                InitTalbeData(null);
            }
        }
    
        /// <summary>
        /// 初始化表具数据
        /// </summary>
        private void InitTalbeData(string id)
        {
            EliminationRelateSystem system = new EliminationRelateSystem(ViewState["firmCode"].ToString(), HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)));

            EliminationRelateData dataset = new EliminationRelateData();
            dataset = system.RetrieveEliminationRelateList(-1);
            
            // 当抵销关系数据为空时，隐藏执行对帐button
            if (dataset.Tables[0].Rows.Count==0)
            {
                // With no relations nothing can be chosen, so the run button is hidden. No code
                // shown makes it visible again.
                this.Button1.Visible = false;
            
            }

            
            //重新构造DataSet
            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
            {
                if (HBBBString.ToString(dataset.Tables[0].Rows[i]["EliminationRelateID"]) == id)
                {
                    dataset.Tables[0].Rows[i]["State"] = "1";
                }
                else
                {
                    dataset.Tables[0].Rows[i]["State"] = "0";
                }
            }
            this.InstanceModule.DataSource = dataset;
            // Assumes the retrieved set contains a table named "EliminationRelate"; otherwise this
            // line throws.
            this.InstanceModule.DataMember = dataset.Tables["EliminationRelate"].TableName;
            this.InstanceModule.DataBind();
        }


        #region AutoGenerate Code

        private void InitializeComponent()    
        {    
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            this.Button2.ServerClick += new System.EventHandler(this.Button2_ServerClick);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        protected override void OnInit(EventArgs e)    
        {    
            this.FunctionCode = "BalanceSampleList";
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // Columns and the ItemCommand handler are added on every request, before base.OnInit,
            // so the grid has the same columns when postback events are handled.
            this.InitializeTable();
            base.OnInit(e);
        }

        #endregion

        /// <summary>
        /// 初始化控件的值
        /// </summary>
        private void InitializeDate()
        {
            string strSampleID = HBBBString.Trim(Request["SampleID"]);
            SampleAttribData data = new SampleAttribData();
            data = new SampleAttribSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).GetSampleAttribByID(int.Parse(strSampleID));
            string strSampleName = HBBBString.ToString(data.Tables["SampleAttrib"].Rows[0]["SName"]);
            
            this.lblSampleValue.Text = strSampleName;
            string sampleType = data.Tables["SampleAttrib"].Rows[0]["SType"].ToString();

            SetAssistantData("BalanceSearch", "SampleClass", sampleType);

            this.periodCtrl.SampleType = sampleType;
            this.periodCtrl.CurrentTime = HBBBString.ToString(Request["Period"]);

            this.lblSampleClass.Text = periodCtrl.SampleTypeName;
        }

        private void InitializeTable()  
        {
            this.InstanceModule.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);
            // Two display states for the choose column: "0" shows the not-selected image and
            // tooltip, and "1" shows the selected ones.
            State[] state2 = new State[2];
            state2[0].Value = "0";
            state2[0].Enabled = true;
            state2[0].ImageUrl = "../../../Image/hbbb/Table/noSelect.gif";
            state2[0].ToolTip = "请点击选择";
            state2[1].Value = "1";
            state2[1].Enabled = true;
            state2[1].ImageUrl = "../../../Image/hbbb/Table/YesSelect.gif";
            state2[1].ToolTip = "已选择";
            // The state is read from the "State" column that InitTalbeData fills, and clicks
            // arrive in ItemCommand with command name "Choose".
            TemplateColumn templateColumn = this.InstanceModule.AddMultiState2Column( state2, "Choose");
            ((MultiStateColumnTemplate2)templateColumn.ItemTemplate).BindColumnCaption = "State";


            templateColumn = this.InstanceModule.AddDataColumn("抵销关系");
            ((DataColumnTemplate) (templateColumn.ItemTemplate)).BindColumnCaption = "EliminationRelateName";


            // Hidden column that holds each row's ID; ItemCommand finds its Label by the control
            // ID "EliminationRelateID" to learn which relation was clicked.
            templateColumn = this.InstanceModule.AddDataColumn("");//抵销关系ID隐藏列
            ((DataColumnTemplate)(templateColumn.ItemTemplate)).BindColumnCaption = "EliminationRelateID";
            templateColumn.Visible = false;

            templateColumn = this.InstanceModule.AddDataColumn("借方科目编码");
            ((DataColumnTemplate)(templateColumn.ItemTemplate)).BindColumnCaption = "DebtorItemCode";

            templateColumn = this.InstanceModule.AddDataColumn("借方科目名称");
            ((DataColumnTemplate)(templateColumn.ItemTemplate)).BindColumnCaption = "DebtorItemName";

            templateColumn = this.InstanceModule.AddDataColumn("贷方科目编码");
            ((DataColumnTemplate)(templateColumn.ItemTemplate)).BindColumnCaption = "LenderItemCode";

            templateColumn = this.InstanceModule.AddDataColumn("贷方科目名称");
            ((DataColumnTemplate)(templateColumn.ItemTemplate)).BindColumnCaption = "LenderItemName";

            // Sets the grid's identity column to the same ID field.
            this.InstanceModule.IdentityColumnCaption = "EliminationRelateID";
        }

        /// <summary>
        /// 选择变色
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Choose")//抵销关系
            {
                // txtSelectIndex holds the index of the previously highlighted row, so its colour
                // can be reset before a new row is highlighted.
                string textIndex = HBBBString.ToString(this.txtSelectIndex.Text);

                if (!HBBBString.IsNull(textIndex))
                {
                    // The stored value is the earlier DataSetIndex, used here as an index into the
                    // grid's Items.
                    int index = HBBBString.ToInt(textIndex);
                    ((DataGrid)e.Item.Parent.Parent).Items[index].BackColor = Color.Transparent;
                }
                e.Item.BackColor = Color.Aqua;
                this.txtSelectIndex.Text = HBBBString.ToString(e.Item.DataSetIndex);
                System.Web.UI.Control litRepFormID = e.Item.FindControl("EliminationRelateID");

                // The cast assumes the control found is a Label; otherwise it throws.
                string strEliminationRelateID = ((Label)litRepFormID).Text;
                // Rebinding marks only the clicked row with State "1", so the selected image moves
                // to it.
                InitTalbeData(strEliminationRelateID);
                // Button1_Click reads this value back; until a row is chosen it finds nothing and
                // shows the selection prompt.
                SetAssistantData("BalanceSearch", "EliminationRelateID", strEliminationRelateID);
                this.MessageLabel.Text = "";
            }
        }

        private void Button1_Click(object sender, System.EventArgs e)
        {
            // The year is checked before anything else, so an invalid year is reported even when
            // no relation is chosen.
            if (!periodCtrl.IsRightYear())
            {
                MessageLabel.Text = "请输入正确的年份！";
                return;
            }
            // 样表ID
            string sampleID = GetAssistantData("BalanceSearch", "SampleID");
            //抵消关系ID
            string eliminationRelateID = GetAssistantData("BalanceSearch", "EliminationRelateID");
            string sampleClass = GetAssistantData("BalanceSearch", "SampleClass");
            
            //期间
            string period = this.periodCtrl.ReturnPeriod;

            // Stops here when no relation has been chosen, either null or an empty string.
            if (eliminationRelateID == null || "".Equals(eliminationRelateID))
            {
                MessageLabel.Text = "请选择一条抵销关系！";
                return;
            }

            //判断对帐方式
            if (this.drpBanlanceType.SelectedItem.Value.Equals("Balance"))
            {
                SetAssistantData("BalanceSearch","Period",period);
                Response.Redirect("../../aspx/Balance/BalanceRelation.aspx?SampleID=" + sampleID+ "&EliminationRelateID=" + eliminationRelateID
                    +"&Period="+period);
            }
            else
            {
                // Self-reconciliation skips firm selection: the logged-in firm code alone becomes
                // FirmCodeList, IsSelf=T is added, and BalanceResult opens in a new browser
                // window.
                string strPopScript = "<script>window.open('../../aspx/Balance/BalanceResult.aspx?SampleID=" + sampleID
                     + "&EliminationRelateID=" + eliminationRelateID
                     + "&Period=" + period
                     + "&FirmCodeList=" + this.GetSessionStringValue(PageBase.SESSION_FIRMCODE)
                     + "&IsSelf=T','_blank','location=no,menubar=no,toolbar=no,resizable=yes')</script>";
                // The script is written into the response ahead of the page markup, and the page
                // itself stays where it is.
                Response.Write(strPopScript);
            }
        }

        private void Button2_ServerClick(object sender, System.EventArgs e)
        {
            // Goes back to the sample list with an empty SampleID.
            Response.Redirect("../../aspx/Balance/SampleList.aspx?SampleID=" );
        }
    }
}
