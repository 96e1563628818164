/*
 * Shows a read-only grid of the firms in one consolidation instance with each firm's report state
 * for a sample. OnInit calls InitializeTable on every request to define the grid columns before
 * base.OnInit. On the first request, Page_Load looks up the instance by session firm code and the
 * ID query value. It throws CommonException 1090 when no main row comes back. Otherwise it builds
 * a quoted, comma-separated list of the child rows' JoinFirmCode values. That list filters the
 * ReportState table fetched for the sample and the instance's During value, and the filtered view
 * is bound to FirmRangeTable.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    using System;
    using System.Data;
    using System.Resources;
    using System.Web.UI.WebControls;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.SystemFramework.UserException;
    using SELSARO.HBBB.Web.common;
    using SELSARO.HBBB.Web.modules.component;

    public class SeeConsolidateFirmRange : PageBase
    {  
        /// <summary>
        /// Supplies the firm code and firm name column captions.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// Error code given to CommonException when the instance lookup returns no main row.
        /// </summary>
        private const long	ERROR_INSTANCEDELETE				=	1090;//合并实例已被删除

        #region 系统提供变量

        protected System.Web.UI.WebControls.Label Label1;
        /// <summary>
        /// Grid whose columns InitializeTable defines and Page_Load binds.
        /// </summary>
        protected TableCtlNoNavi FirmRangeTable;
        #endregion

		
        #region Web 窗体设计器生成的代码
        protected override void OnInit(System.EventArgs e)
        {
            //围绕用所提供的功能判断是否可以向下传递操纵Cell的函数命令名称
            this.FunctionCode = "ConsolidateSortList";
            InitializeComponent();
            // Columns are added on every request, postbacks included, so the grid has them before
            // Page_Load binds it.
            InitializeTable();//设置表格格式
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

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if(!this.IsPostBack)
            {

                //获取传递到参数
                string sampleId =  HBBBString.ToString(this.Request["SampleID"]);
                string sortId   =  HBBBString.ToString(this.Request["SortID"]);
                string id       =  HBBBString.ToString(this.Request["ID"]);
                string frontPage=  HBBBString.ToString(this.Request["FrontPage"]);
				
                // SampleID, SortID and FrontPage are handed to SetAssistantData; ID is used only
                // for the instance lookup below.
                this.SetAssistantData("SeeConsolidateFirmRange","SampleID",sampleId);
                this.SetAssistantData("SeeConsolidateFirmRange","SortID",sortId);
                this.SetAssistantData("SeeConsolidateFirmRange","FrontPage",frontPage);

                
                string firmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE) );
                //获取合并实例数据
                ConsolidateInstanceSystem consSystem = new ConsolidateInstanceSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                ConsolidateInstanceData consInstance = new ConsolidateInstanceData();
                // The instance is fetched by both the session firm code and the ID from the query
                // string.
                consInstance = consSystem.GetConsolidateInstanceByID(firmCode,id);//合并实例
                DataTable mainTableInConsInstance = consInstance.Tables["ConsolidateInstance"];
                DataTable sonTableInConsInstance = consInstance.Tables["ConsolidateInstanceSon"];
				
                // An empty main table ends the request with error 1090 before any binding takes
                // place.
                if(mainTableInConsInstance.Rows.Count == 0)
                {
                    //合并实例已被删除
					
                    CommonException ex = new CommonException(ERROR_INSTANCEDELETE);
                    throw ex;
                }
				
                //获取合并范围
                int intCount =sonTableInConsInstance.Rows.Count;
                string firmCodes ="";			
                for(int i = 0 ;i < intCount;i++)
                {
                    // Each code is wrapped in single quotes and followed by a comma. For codes A01
                    // and B02 this gives 'A01','B02', once the trailing comma is removed below.
                    firmCodes += "'" + HBBBString.ToString(sonTableInConsInstance.Rows[i]["JoinFirmCode"]) + "',";
                }
                // With no child rows the list stays empty and nothing is removed.
                if(firmCodes.Length > 0)
                {
                    firmCodes = firmCodes.Remove(firmCodes.Length-1,1);
                }
				
                string year = "";
                // An empty main table has already thrown above, so this check passes whenever it
                // is reached.
                if(mainTableInConsInstance.Rows.Count >0)
                {
                    // During is passed as the year to the report state lookup.
                    year = HBBBString.ToString(mainTableInConsInstance.Rows[0]["During"]);
                }
                //根据报表相关系统获取报表与公司的状态
                ReportStateSystem reportStateSys =  new ReportStateSystem( GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				
                //根据报表ID的到公司的状态
                ReportStateData reportStateList = reportStateSys.RetrieveFirmReportStateList(sampleId,year);
                DataTable mytable= reportStateList.Tables["ReportState"];
                DataView dv = new DataView(mytable);
                // An empty list yields the filter "1 = 0", which matches no row, so the grid is
                // empty and no empty IN () list is built.
                dv.RowFilter = firmCodes.Length > 0 ? "ReportFirmCode in ("+ firmCodes +")" : "1 = 0";
				
                this.FirmRangeTable.DataSource = dv;
                // DataMember names the ReportState table that the view wraps.
                this.FirmRangeTable.DataMember = dv.Table.TableName;
                this.FirmRangeTable.DataBind();
            }
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        private void InitializeTable()
        {
            // Hidden first column bound to SurfaceID, which is also named as the identity column
            // at the end of this method.
            TemplateColumn ide = this.FirmRangeTable.AddDataColumn("");
            ide.Visible = false;
            ((DataColumnTemplate) ide.ItemTemplate).BindColumnCaption = "SurfaceID";

            TemplateColumn firmCode = this.FirmRangeTable.AddDataColumn(this.resMgr.GetString("Content.FirmCode"));
            ((DataColumnTemplate)firmCode.ItemTemplate).BindColumnCaption = "ReportFirmCode";

            TemplateColumn firmName = this.FirmRangeTable.AddDataColumn(this.resMgr.GetString("Content.FirmName"));
            ((DataColumnTemplate)firmName.ItemTemplate).BindColumnCaption = "ReportFirmName";
            									
            // Laid out as alternating state code and label, passed as the second argument to
            // AddDataColumn for the State column. Codes 0 to 7 read: not filled in, filled in,
            // failed review, submitted, submission cancelled, forced submission, cancellation
            // requested and books closed.
            String[] stateMap = {"0","未填报",
                                    "1","已填报",
                                    "2","审核未通过",
                                    "3","已上报",
                                    "4","取消上报",
                                    "5","强制上报",
                                    "6","申请取消上报",
                                    "7","已封帐"};
            TemplateColumn state = this.FirmRangeTable.AddDataColumn("状态", stateMap);
            ((DataColumnTemplate)state.ItemTemplate).BindColumnCaption = "State";

            // Points the grid's identity at the hidden SurfaceID column added first.
            this.FirmRangeTable.IdentityColumnCaption = "SurfaceID";
        }

    }
}
