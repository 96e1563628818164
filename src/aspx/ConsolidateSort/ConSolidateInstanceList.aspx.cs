/*
 * Lists the consolidation instances of one consolidation sort for the session's firm and turns row
 * commands into delete, modify or import actions. On first load, Page_Load stores SampleID and
 * SortID as assistant data and fills the sample and sort name boxes, either from the first
 * instance or, when there is none, from the sort record. It then binds the list. If instances
 * exist, GetFirstRowInfo also stores the first instance's ID and period, and btnAdd_ServerClick
 * reads those values to build the link to the create page. InitializeTable runs from OnInit on
 * every request, so the grid columns and handler exist before postback events. Delete calls the
 * business layer and rebinds only on success.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    /// <summary>
    /// 合并实例列表界面
    /// </summary>
    public class ConSolidateInstanceList : PageBase
    {
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox 分类编码;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.TextBox txtSortName;
        protected System.Web.UI.WebControls.Label lblConsoInstanceList;
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi InstanceListModule;
        private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr; 
		

        private void Page_Load(object sender, System.EventArgs e)
        {

            if (!IsPostBack)
            {
                //从SESSION里面获取，单位代码
                string firmCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_FIRMCODE));
                //从HTTP上获取合并分类ID，以及后续参数
                string sampleID = HBBBString.ToString(Request["SampleID"]);
                // The sort ID arrives as the query value ID and is passed on to other pages as
                // SortID.
                string sortID = HBBBString.ToString(Request["ID"]);

                //将辅助数据存入SESSION中
                this.SetAssistantData("ConsolidateInstanceList", "SampleID", sampleID);
                // Both values are kept as assistant data because ItemCommand reads them from there
                // on postback instead of from the query string.
                this.SetAssistantData("ConsolidateInstanceList", "SortID", sortID);
                //获取合并体系系统接口
                ConsolidateInstanceSystem cis = new ConsolidateInstanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));

                ConsolidateInstanceData instanceData = new ConsolidateInstanceData();
                instanceData = cis.GetConsolidateInstanceListBySortID(firmCode, sortID);
                DataTable instanceTable = instanceData.Tables["ConsolidateInstance"];

                int count = instanceTable.Rows.Count;
                // With no instance rows, Rows[0] of the instance table cannot be read, so the
                // names come from the sort record instead. That path expects at least one
                // ConsolidateSort row for this sort ID.
                if (count <= 0)//当合并实例没有的时候,根据合并分类的样本和分类的名称给合并实例赋样本号和合并分类名称
                {
                    ConsolidateSortSystem css = new ConsolidateSortSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
                    ConsolidateSortData consoSortData = css.GetConsolidateSortByID(firmCode, sortID);
                    DataRow sortRow = consoSortData.Tables["ConsolidateSort"].Rows[0];
                    this.txtSampleName.Text = HBBBString.ToString(sortRow["SampleName"]);
                    this.txtSortName.Text = HBBBString.ToString(sortRow["SortName"]);
                }
                else
                {
                    this.txtSampleName.Text = HBBBString.ToString(instanceTable.Rows[0]["SampleName"]);
                    this.txtSortName.Text = HBBBString.ToString(instanceTable.Rows[0]["SortName"]);
                    // InstanceID and Period are stored only on this branch, so they are set only
                    // when the sort already has an instance.
                    GetFirstRowInfo(instanceData);
                }
                InstanceListModule.DataSource = instanceData;
                // DataMember picks the ConsolidateInstance table out of the returned DataSet for
                // binding.
                InstanceListModule.DataMember = instanceTable.TableName;
                InstanceListModule.DataBind();
            }
        }

        private void GetFirstRowInfo(ConsolidateInstanceData instanceData)
        {
            DataTable instanceTable = instanceData.Tables["ConsolidateInstance"];

            // The caller runs this only when the table has at least one row; the period is read
            // from the During column.
            DataRow instanceRow = instanceTable.Rows[0];
            string instanceID = HBBBString.ToString(instanceRow["ID"]);
            string period = HBBBString.ToString(instanceRow["During"]);

            // This key is spelled "ConsoliateInstanceList", not "ConsolidateInstanceList", and
            // btnAdd_ServerClick reads this exact spelling, so writer and reader must stay in
            // step.
            this.SetAssistantData("ConsoliateInstanceList", "InstanceID", instanceID);
            this.SetAssistantData("ConsoliateInstanceList", "Period", period);
        }

        private void InitializeTable()
        {
            this.InstanceListModule.OnItemCommandHandler += new SELSARO.HBBB.Web.modules.component.TableCtlNoNavi.ItemCommandHandler(ItemCommand);
            TemplateColumn tp;
            //得到参数
            string sampleID = HBBBString.ToString(Request["SampleID"]);
            string sortID = HBBBString.ToString(Request["ID"]);

            //修改按钮	
            tp = InstanceListModule.AddImageButtonColumn("../../../Image/hbbb/Table/Modify.gif", resMgr.GetString("Sort.Modify"), resMgr.GetString("Instance.ModifyInfo"), "Modify");

            //删除按钮
            tp = InstanceListModule.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif", resMgr.GetString("Sort.Delete"), resMgr.GetString("Instance.DeleteInfo"), "Delete");

           
            //导入模板
            tp = InstanceListModule.AddHyperLinkColumn("../../aspx/VoucherTemplate/BatchSelectVoucherTemplate.aspx", "../../../Image/hbbb/Table/Import.gif", resMgr.GetString("VoucherTemplate.ImportVoucher"));
            ((HyperLinkColumnTemplate)tp.ItemTemplate).AppendArgument = "SampleID=" + sampleID;
            ((HyperLinkColumnTemplate)tp.ItemTemplate).IdentityColumnCaptions = new string[] { "ID", "SortID" };
		
            //查看对应合并体系
            tp = InstanceListModule.AddHyperLinkColumn("../../aspx/ConsolidateSort/EquitRate.aspx", "../../../Image/hbbb/Table/manage.gif", resMgr.GetString("Sort.SeeEquitRate"));
            ((HyperLinkColumnTemplate)tp.ItemTemplate).AppendArgument = "SampleID=" + sampleID + "&SortID=" + sortID;
            ((HyperLinkColumnTemplate)tp.ItemTemplate).IdentityColumnCaptions = new string[] { "ID", "FatherFirmCode", "During" };

            //查看合并范围
            tp = InstanceListModule.AddHyperLinkColumn("../../aspx/ConsolidateSort/SeeConsolidateFirmRange.aspx", "../../../Image/hbbb/Table/Audit.gif", resMgr.GetString("Sort.SeeFirmRange"));

            //增加参数			
            ((HyperLinkColumnTemplate)tp.ItemTemplate).AppendArgument = "SampleID=" + sampleID + "&SortID=" + sortID + "&FrontPage=InstanceList";
            ((HyperLinkColumnTemplate)tp.ItemTemplate).IdentityColumnCaption = "ID";

            //查看抵消规则
            tp = InstanceListModule.AddHyperLinkColumn("../../aspx/EliminationVoucher/BalanceDealRuleDetail.aspx", "../../../Image/hbbb/Table/preview.gif", resMgr.GetString("Sort.SeeElimRule"));
            ((HyperLinkColumnTemplate)tp.ItemTemplate).AppendArgument = "SampleID=" + sampleID;
            ((HyperLinkColumnTemplate)tp.ItemTemplate).IdentityColumnCaptions = new string[] { "ID", "SortID" };
            //增加合并实例ID
            tp = InstanceListModule.AddDataColumn("");
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "ID";
            // The hidden ID column keeps each row's instance ID in the grid; ItemCommand reads a
            // label named ID from the clicked row.
            tp.Visible = false;


            //增加合并实例表期间
            tp = InstanceListModule.AddDataColumn(resMgr.GetString("Sort.Period"));
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "During";
            tp.Visible = false;

            tp = InstanceListModule.AddDataColumn(resMgr.GetString("Sort.Period"));
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "DuringInPage";
   
            //合并实例表,父级单位
            tp = InstanceListModule.AddDataColumn("");
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "FatherFirmCode";
            tp.Visible = false;

            tp = InstanceListModule.AddDataColumn(resMgr.GetString("Sort.FatherFirm"));
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "FatherFirmName";

            //增加是否合并       
            tp = InstanceListModule.AddDataColumn(resMgr.GetString("Sort.IsConsolidate"), new string[] { "Y", resMgr.GetString("Sort.Yes"), "N", resMgr.GetString("Sort.No") });
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "IfConsolidated";

            //增加是否合并抵消
            tp = InstanceListModule.AddDataColumn(resMgr.GetString("Sort.IsElimi"), new string[] { "Y", resMgr.GetString("Sort.Yes"), "N", resMgr.GetString("Sort.No") });
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "IfEliminationRelate";
            
            //合并实例表得时间戳     
            tp = InstanceListModule.AddDataColumn("");
            ((DataColumnTemplate)tp.ItemTemplate).BindColumnCaption = "InstanceStamp";
            // The hidden timestamp is read back on Delete and handed to DeleteConsolidateInstance
            // with the row's ID and period.
            tp.Visible = false;
            InstanceListModule.IdentityColumnCaption = "ID";		
            // Grid-level parameters carry SampleID and the sort ID under the name SortID.
            InstanceListModule.AppendArgument = "SampleID=" + sampleID + "&SortID=" + sortID;

        }
        /// <summary>
        /// 定义识别列数据表格列动作的事件处理函数：表格列动作包括导入模板，，，删除操作
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {

            // The firm code comes from the session, sample and sort from assistant data, and ID,
            // During and InstanceStamp from labels in the clicked row. Each control is cast to
            // Label, so a differently typed control would throw.
            if (e.CommandName == "Delete") //删除操作
            {
                string firmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
                string sampleID = GetAssistantData("ConsolidateInstanceList", "SampleID");
                string sortID = GetAssistantData("ConsolidateInstanceList", "SortID");
                Control ID = e.Item.FindControl("ID");
                Control During = e.Item.FindControl("During");
                Control InstanceStamp = (Control)e.Item.FindControl("InstanceStamp");
                string id = HBBBString.ToString(((Label)ID).Text);
                string during = HBBBString.ToString(((Label)During).Text);
                string timeStamp = HBBBString.ToString(((Label)InstanceStamp).Text);

                Delete(firmCode,  sampleID,  sortID,  id, during,  timeStamp);
            }


            // The tests are separate ifs rather than else-if, but a command name can match only
            // one of them.
            if (e.CommandName == "Modify") //修改按钮点击后的处理操作
            {
                string sampleID = GetAssistantData("ConsolidateInstanceList", "SampleID");//样本ID
                string sortID = GetAssistantData("ConsolidateInstanceList", "SortID");//分类ID                
                Control ID = e.Item.FindControl("ID");//实例ID值
                string iD = HBBBString.ToString(((Label)ID).Text);//样本ID
                // The row's instance ID goes as ID, and the stored sort ID goes as SortID.
                Response.Redirect("../../aspx/ConsolidateSort/ModifyConsolidateInstance.aspx" + "?SampleID=" + sampleID + "&ID=" + iD + "&SortID=" + sortID);
            }
            if (e.CommandName == "Import") //导入模板
            {
                string sampleID = GetAssistantData("ConsolidateInstanceList", "SampleID");//样本ID
                string sortID = GetAssistantData("ConsolidateInstanceList", "SortID");//分类ID
                Control ID = e.Item.FindControl("ID");//实例ID值
                string iD = HBBBString.ToString(((Label)ID).Text);//样本ID
                // Here the same row ID is sent under the name InstanceID instead of ID.
                Response.Redirect("../../aspx/VoucherTemplate/BatchSelectVoucherTemplate.aspx" + "?SampleID=" + sampleID + "&InstanceID=" + iD + "&SortID=" + sortID);
            }
        }
        /// <summary>
        /// 删除合并实例
        /// </summary>
        /// <param name="sampleID"></param>
        /// <param name="sortID"></param>
        /// <param name="instanceID"></param>
        /// <param name="period"></param>
        private void Delete(string firmCode, string sampleID,string sortID,string instanceID,string period,string timeStamp)
        {
            ConsolidateInstanceSystem soli = new ConsolidateInstanceSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));

            // The business call reports success as a bool; the timestamp read from the row is
            // passed along with the keys.
            bool success = soli.DeleteConsolidateInstance(firmCode, sampleID, sortID, instanceID, period, timeStamp);
            // On success the list is re-queried and rebound so the deleted row disappears. On
            // failure the grid is left as it was and only the message is set.
            if (success) //如果删除成功则返回但前界面的数据列表
            {
                ConsolidateInstanceData instanceData = new ConsolidateInstanceData();
                instanceData = soli.GetConsolidateInstanceListBySortID(firmCode, sortID);
                InstanceListModule.DataSource = instanceData;
                InstanceListModule.DataMember = instanceData.Tables["ConsolidateInstance"].TableName;
                InstanceListModule.DataBind();
            }
            else
            {
                this.MessageLabel.Text = resMgr.GetString("Sort.DeleteFaild");
            }
        }

        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.FunctionCode = "ConsolidateSortList";

            // InitializeComponent hooks Page_Load and btnAdd before InitializeTable adds columns,
            // and both run before base.OnInit.
            InitializeComponent();

            //初始化列数据
            this.InitializeTable();

            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAdd.ServerClick += new System.EventHandler(this.btnAdd_ServerClick);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
          #endregion

        private void btnAdd_ServerClick(object sender, System.EventArgs e)
        {
            //取得参数
            string sampleID = HBBBString.ToString(Request["SampleID"]);//样本ID
            string sortID = HBBBString.ToString(Request["ID"]);//分类ID
            // These come from GetFirstRowInfo on first load; when the sort had no instance then,
            // this page never set them.
            string instanceID = GetAssistantData("ConsoliateInstanceList", "InstanceID");//实例ID
            string period = GetAssistantData("ConsoliateInstanceList", "Period");//期间
            // The sort ID read from the query value ID is forwarded as SortID, while the first
            // instance's ID is forwarded as ID.
            Response.Redirect("CreateConsolidateInstance.aspx" + "?SampleID=" + sampleID + "&SortID=" + sortID + "&Period=" + period +"&ID=" + instanceID); 
        }
    }
}
