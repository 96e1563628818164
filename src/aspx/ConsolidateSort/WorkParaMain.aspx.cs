/*
 * Shows the consolidation work parameters saved for the session user and warns when they cannot be
 * changed without redefining the consolidation instance. On the first request it greys five text
 * boxes and loads the ConsolidateWorkPara main and son tables by user code. When a main row
 * exists, FillPage copies its sample name, type, sort name, period and parent firm into the boxes
 * and lists each son row's JoinFirmName. IsChangeWorkPara then returns a status for the firm and
 * user, and three of its values put a message into MessageLabel. Page_Load does nothing on
 * postback.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Enum;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.Web.common;

    public class WorkParaMain : PageBase
    {
        #region 系统提供变量

        /// <summary>
        /// Supplies the localized labels that DealSampleType returns for the sample type codes.
        /// </summary>
        private ResourceManager	resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Shows the warning chosen from the IsChangeWorkPara status and is left as it was for any
        /// other status.
        /// </summary>
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.WebControls.TextBox txtSortName;
        /// <summary>
        /// Lists the names of the firms in the consolidation range, one item per son row.
        /// </summary>
        protected System.Web.UI.WebControls.ListBox ListBoxFirmRange;
        protected System.Web.UI.WebControls.TextBox txtFatherFirmName;
        protected System.Web.UI.WebControls.TextBox txtPeriod;
        protected System.Web.UI.WebControls.TextBox Textbox2;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.Label lblSampleName;
        protected System.Web.UI.WebControls.Label lblSampleType;
        protected System.Web.UI.WebControls.Label lblSortName;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.Label lblParentFirmName;
        #endregion 

        
        private void Page_Load(object sender, System.EventArgs e)
        {
            if(!this.IsPostBack)
            {
                // The grey background is applied only on the first request.
                SetPageColor();
                string userCode  =  HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_USERCODE));
                //取得当前公司
                string firmCode = HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_FIRMCODE));
                ConsolidateWorkParaSystem consWorkSys = new ConsolidateWorkParaSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                ConsolidateWorkParaData consWorkPara = new ConsolidateWorkParaData();
                //进行工作参数设置
                consWorkPara = consWorkSys.GetConsolidateWorkParaByUserCode(userCode);
                // FillPage reads only the first main row, plus every son row.
                DataTable mainTable = consWorkPara.Tables["ConsolidateWorkPara"];
                DataTable sonTable  = consWorkPara.Tables["ConsolidateWorkParaSon"];
                
                // With no saved parameters the boxes stay empty, but the status check below still
                // runs.
                if(mainTable.Rows.Count > 0)
                {
                    FillPage(mainTable,sonTable);//填充页面
                }
                
                // The status is computed for the session firm and user. It is tested against three
                // values in separate if statements, and any other status leaves MessageLabel
                // unchanged.
                InstanceEnum.WorkParaStatus isChange = consWorkSys.IsChangeWorkPara(firmCode,userCode);
                if(isChange == InstanceEnum.WorkParaStatus.FIRM_UNREPORTED)
                {
                    //合并范围中有公司数据尚未上报，如需改变合并参数，请重新定义合并实例
                    this.MessageLabel.Text = "合并范围中有公司数据尚未上报，如需改变合并参数，请重新定义合并实例";
                }
                if(isChange == InstanceEnum.WorkParaStatus.FIRM_UNHAVEREPORT)
                {
                    //合并范围中公司上报的数据发生了改变，如需改变合并参数，请重新定义合并实例
                    this.MessageLabel.Text = "合并范围中公司上报的数据发生了改变，如需改变合并参数，请重新定义合并实例";
                }
                if(isChange == InstanceEnum.WorkParaStatus.FIRMDEVOLVE_CODEL)
                {
                    //合并范围中有公司已被取消了委托
                    this.MessageLabel.Text = "合并范围中有公司已被取消了委托,如需改变合并参数，请重新定义合并实例";
                }
            }
        }
		
        /// <summary>
        /// Assumes mainTable has at least one row; Page_Load calls this only after checking
        /// Rows.Count.
        /// </summary>
        private void FillPage (System.Data.DataTable mainTable,DataTable sonTable)
        {
            //写入文本框中
            string sampleName	= HBBBString.ToString(mainTable.Rows[0]["SampleName"]);
            string sampleType	= HBBBString.ToString(mainTable.Rows[0]["SampleType"]);
            string sortName		= HBBBString.ToString(mainTable.Rows[0]["SortName"]);
            string period		= HBBBString.ToString(mainTable.Rows[0]["DuringInPage"]);
            string fatherName	= HBBBString.ToString(mainTable.Rows[0]["FatherFirmName"]);
            this.txtSampleName.Text = sampleName;
            // The one-letter type code is turned into a resource label before it is displayed.
            this.txtSampleType.Text = DealSampleType(sampleType);
            this.txtSortName.Text	= sortName;
            this.txtPeriod.Text		= period;
            this.txtFatherFirmName.Text = fatherName;

            //进行数据转换为合并范围
            int count  = sonTable.Rows.Count;
            // Items.Add with a string creates a ListItem whose text and value are both the firm
            // name; no firm code is kept.
            for(int i=0;i<count;i ++)
            {
                string firmName = HBBBString.ToString(sonTable.Rows[i]["JoinFirmName"]);
                this.ListBoxFirmRange.Items.Add(firmName);
            }
        }

        //将表样式代号写为中文
        private string DealSampleType(string sampleType)
        {
            // Y, H, S and M map to the resources Sort.Year, Sort.Half, Sort.Quarter and
            // Sort.Month, and any other code returns Sort.Day. For example, "M" returns the
            // Sort.Month string and "X" the Sort.Day string. A null code throws on Equals.
            if (sampleType.Equals("Y"))
            {
                return resMgr.GetString("Sort.Year");
            }
            if (sampleType.Equals("H"))
            {
                return resMgr.GetString("Sort.Half");
            }
            if(sampleType.Equals("S"))
            {
                return resMgr.GetString("Sort.Quarter");
            }
            if(sampleType.Equals("M"))
            {
                return resMgr.GetString("Sort.Month");
            }
            return resMgr.GetString("Sort.Day");
        }

        //将文本框中，内容不可编辑的部分设置为灰色
        //内容为锁定的地方使用灰色进行替换
        private void SetPageColor()
        {
            //无法修改文本框中的内容的情况
            this.txtSampleName.BackColor = Color.LightGray;
            this.txtSampleType.BackColor = Color.LightGray;
            this.txtSortName.BackColor	 = Color.LightGray;
            this.txtPeriod.BackColor	 = Color.LightGray;
            this.txtFatherFirmName.BackColor = Color.LightGray;
        }

		
        #region Web 窗体设计器生成的代码
        protected override void OnInit(System.EventArgs e)
        {
            //围绕用所提供的功能判断是否可以向下传递操纵Cell的函数命令名称
            this.FunctionCode = "WorkParaMain";
            // FunctionCode is set before InitializeComponent and base.OnInit, with the same value
            // as WorkParaFirst.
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

    }
}
