/*
 * Shows the report samples assigned to the logged-in firm, each with a link that starts
 * reconciliation for that sample. The columns are created in OnInit on every request, and the data
 * is loaded and bound only on the first load.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Exc;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;


namespace SELSARO.HBBB.Web.Balance
{
    /// <summary>
    /// SampleList 的摘要说明。
    /// </summary>
    public class SampleList : PageBase
    {
        /// <summary>
        /// Column captions and display texts for each sample type code, used by InitializeTable.
        /// </summary>
        private const string SAMPLECLASS="样表类别";
        private const string YEAR	=	"年报";
        private const string HERFYEAR = "半年报";
        private const string SEASON	= "季报";
        private const string MONTH = "月报";
        private const string DAY = "日报";
        private const string SAMPLENAME="样表名";
    
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_FirmSelfSampleList;
        protected System.Web.UI.WebControls.Label Label2;


        #region AutoGenerate Code

        private void InitializeComponent()    
        {    
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        protected override void OnInit(EventArgs e)    
        {    
            this.FunctionCode = "BalanceSampleList";
            this.InitializeComponent();
            this.InitializeTable();
            base.OnInit(e);
        }
        
        #endregion

    
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Overrides the FunctionCode set in OnInit; from page load onward the value is
            // "SampleList".
            FunctionCode = "SampleList";
    
            //自对帐样表列表
            if(!IsPostBack)
            {
                GetInitializeData();
            }
        }
    
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void GetInitializeData()
        {
            string firmCode = this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);
            //动态获取数据
            DataSet ds=new SampleAssignSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrieveReportSampleList(firmCode);
            this.UC_FirmSelfSampleList.DataSource = ds;
            // Binds whatever the first table is called.
            this.UC_FirmSelfSampleList.DataMember = ds.Tables[0].TableName;
            this.UC_FirmSelfSampleList.DataBind();
        }
    
        /// <summary>
        /// 初始化列表控件
        /// </summary>
        private void InitializeTable()
        {
            // Hidden SampleID column that gives each row its identity.
            TemplateColumn tColumn= this.UC_FirmSelfSampleList.AddDataColumn("");
            ((DataColumnTemplate) tColumn.ItemTemplate).BindColumnCaption = "SampleID";
            tColumn.Visible = false;
            // The link targets BalanceSearch.aspx and carries the row's SampleID, which
            // BalanceSearch needs on its first load, plus ForwordPage=SampleList.
            tColumn = this.UC_FirmSelfSampleList.AddHyperLinkColumn("../../aspx/Balance/BalanceSearch.aspx" , "../../../Image/hbbb/Table/addAssign.gif", "对账" );
            ((HyperLinkColumnTemplate) tColumn.ItemTemplate).IdentityColumnCaption = "SampleID";
            ((HyperLinkColumnTemplate) tColumn.ItemTemplate).AppendArgument="ForwordPage=SampleList";

            tColumn= this.UC_FirmSelfSampleList.AddDataColumn(SAMPLENAME);
            ((DataColumnTemplate) tColumn.ItemTemplate).BindColumnCaption="SName";

            // Pairs of stored code and display text; for example, an SType of "M" is shown with
            // the MONTH text, not as "M".
            string[] type={"Y",YEAR,
                              "H",HERFYEAR,
                              "S",SEASON,
                              "M",MONTH,
                              "D",DAY};
            tColumn= this.UC_FirmSelfSampleList.AddDataColumn(SAMPLECLASS,type);
            ((DataColumnTemplate) tColumn.ItemTemplate).BindColumnCaption="SType";

            this.UC_FirmSelfSampleList.IdentityColumnCaption = "SampleID";
        }
    
        private void Button1_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("../../../TestFolder/WebTestLuoyang.aspx");
        }
    }
}
