/*
 * Lets the user pick a report sample for consolidation work parameters and shows in CheckBox1
 * whether that sample is delegated to the firm. On the first request the drop-down is filled with
 * the samples the session firm may use, followed by the samples delegated to it through
 * DevolveSystem. CheckBox1 is unchecked when the SampleID query value matches an own sample and
 * checked when it matches a delegated one. The selected value is stored with SetAssistantData.
 * When the selection changes, GetFirmSampleRelation decides the box again, checking it only for an
 * Authorized relation.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    using System;
    using System.Data;
    using System.Web.UI.WebControls;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Enum;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.Web.common;

    public class WorkParaFirst : PageBase
    {
        private const long	ERROR_SAMPLE_NULL							  =	1086;//该集团无可使用的报表样式

        #region 系统提供变量
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList DropSampleName;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button txtBack;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        /// <summary>
        /// Checked when the chosen sample is a delegated one; both Page_Load and the change handler
        /// set it.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox CheckBox1;
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if(!this.IsPostBack)
            {
                //传递的参数
                string sampleId =  HBBBString.ToString(this.Request["SampleID"]);

                string userCode = HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_USERCODE));
                //取得当前公司
                string firmCode = HBBBString.ToString( GetSessionStringValue(PageBase.SESSION_FIRMCODE) );

                SampleAttribSystem sampleAttrib = new SampleAttribSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));						
                SampleAttribData sampleAttribTable = sampleAttrib.GetCanUsedSampleByFirmID(firmCode);
                DataTable SampleTable = sampleAttribTable.Tables["SampleAttrib"];//当前用户可以获取的报表数据表 SampleAttrib

                // intCount is the number of own samples. It is used again below to choose the box
                // state when no SampleID was given.
                int intCount = ((DataTable)SampleTable).Rows.Count;
                for (int i = 0; i< intCount; i ++)
                {
                    string id	= HBBBString.ToString(((DataTable)SampleTable).Rows[i]["SampleAttribID"]);
                    string name = HBBBString.ToString(((DataTable)SampleTable).Rows[i]["SName"]);					
                    ListItem item = new ListItem(name,id);
                    this.DropSampleName.Items.Add(item);
                    // A match selects this item and marks the sample as the firm's own by
                    // unchecking CheckBox1.
                    if(id.Equals(sampleId))
                    {
                        item.Selected = true;
                        this.CheckBox1.Checked = false;
                    }
                }

                //======get from contribute information
                DevolveSystem ds = new DevolveSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // Delegated samples are appended after the own ones, so index 0 is an own sample
                // whenever any own sample exists.
                SampleAttribData sad = ds.GetDevolveConsolidateSampleListByFirmCode(firmCode);
                DataTable sampDataTable = sad.Tables["SampleAttrib"];

                int devCount = sampDataTable.Rows.Count;
                for (int i = 0; i < devCount; i++)
                {
                    string name = HBBBString.ToString(sampDataTable.Rows[i]["SName"]);
                    string id = HBBBString.ToString(sampDataTable.Rows[i]["SampleAttribID"]);

                    ListItem item = new ListItem(name, id);
                    DropSampleName.Items.Add(item);
                    // A match here selects the item and checks CheckBox1, marking the sample as
                    // delegated.
                    if (id.Equals(sampleId))
                    {
                        item.Selected = true;
                        CheckBox1.Checked = true;
                    }
                }



                if (this.DropSampleName.Items.Count>0)
                {
                    // Without a SampleID the first item is chosen, and CheckBox1 follows its
                    // origin. For example, zero own samples and two delegated ones make item 0
                    // delegated, so the box is checked.
                    if( HBBBString.IsNull(sampleId))
                    {
                        this.DropSampleName.SelectedIndex = 0;
                        if (intCount > 0)
                        {
                            this.CheckBox1.Checked = false;
                        }
                        else
                        {
                            this.CheckBox1.Checked = true;
                        }
                        
                    }

                    // If SampleID was given but matched no item, SelectedItem is the drop-down's
                    // first entry and CheckBox1 keeps its earlier state.
                    string selectedSampleId = this.DropSampleName.SelectedItem.Value;
                    this.SetAssistantData("WorkParaFirst","SelectSampleID",selectedSampleId);
                }
                else
                {
                    // With no samples at all the box is unchecked and no SelectSampleID is stored.
                    this.CheckBox1.Checked = false;
                }
            }
        }

		
        #region Web 窗体设计器生成的代码
        protected override void OnInit(System.EventArgs e)
        {
            //围绕用所提供的功能判断是否可以向下传递操纵Cell的函数命令名称
            this.FunctionCode = "WorkParaMain";
            // FunctionCode is set to the same value the WorkParaMain page uses, before
            // InitializeComponent and base.OnInit run.
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {  
            this.DropSampleName.SelectedIndexChanged += new System.EventHandler(this.DropSampleName_SelectedIndexChanged);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void DropSampleName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The relation is looked up afresh for the session firm and the newly selected sample,
            // not taken from the lists built on first load.
            string firmCode = HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_FIRMCODE));
            string sampleId	= this.DropSampleName.SelectedItem.Value;
			
            DevolveSystem evoveSys = new DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            FirmSampleRelationEnum firmSampleEnum = evoveSys.GetFirmSampleRelation(sampleId,firmCode) ;
            
            // Any relation other than Authorized unchecks the box.
            if(FirmSampleRelationEnum.Authorized == firmSampleEnum )
            {
                this.CheckBox1.Checked = true;
            }
            else
            {
                this.CheckBox1.Checked = false;
            }
            
        }

    }
}
