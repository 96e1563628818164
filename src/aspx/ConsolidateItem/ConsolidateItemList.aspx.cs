/*
 * Shows the consolidation items of the firm held in session as a table and lets the user delete an
 * item, change its status, or open it for editing. The rows are filtered by the item type posted
 * from DropDownList1. OnInit sets FunctionCode and builds the table's columns on every request, so
 * the action columns and the hidden ID, Status and type cells exist when ItemCommand runs on a
 * postback. GetInitializeData loads and binds the rows on the first request, when the type list
 * changes, and after each delete or status change so the table shows the new state. Items of type
 * "S" can never be deleted or moved from Status "1" to "2".
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.Common;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.system;
using SELSARO.HBBB.Web.modules.component;


namespace SELSARO.HBBB.Web.aspx.ConsolidateItem
{
    /// <summary>
    /// 页面模块，“提供合并科目列表维护功能”
    /// </summary>
    public class ConsolidateItemList : PageBase
    {
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_ConsItemList;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lblConsoItemList;
        protected System.Web.UI.WebControls.Label lblSelectItemType;
        protected System.Web.UI.WebControls.Label lblItemCodeRule;
        /// <summary>
        /// Resource lookup used for column captions, action texts and result messages; the two
        /// refusal messages for type "S" items are the only texts in this file not taken from it.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Data is loaded here only on the first request; on postbacks the dropdown and
            // ItemCommand handlers reload the table themselves after acting.
            if(!IsPostBack)
            {
                #region 初始化
                this.GetInitializeData();
                #endregion					
            }			
        }
        
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void GetInitializeData()
        {
            // Read straight from the posted form, so on the first request nothing has been posted,
            // the value is null and the "A" branch below runs.
            string itemType = Request["DropDownList1"];
            string strFirmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
            SELSARO.HBBB.Common.Data.ConsolidateItemData dsConsItemData = new ConsolidateItemData();
            
            ConsolidateItemSystem objConsItemSystem = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));						
            // Null and "A" share one path that binds the DataSet returned for ("A", "A") directly;
            // any other type is fetched by that type and then narrowed again with a row filter on
            // ConsolidateItemType.
            if ( (itemType == null) || (itemType.Equals("A")) )
            {
                dsConsItemData = objConsItemSystem.RetrieveConsolidateItemByType("A", "A");
                UC_ConsItemList.DataSource = dsConsItemData;
            }
            else
            {
                dsConsItemData = objConsItemSystem.RetrieveConsolidateItemByType(itemType);																
                DataView dvConsItem = dsConsItemData.Tables[0].DefaultView ; 
                // Single quotes are doubled so a type value containing a quote stays inside the
                // string literal of the filter expression, e.g. O'X becomes ConsolidateItemType =
                // 'O''X'.
                dvConsItem.RowFilter = "ConsolidateItemType = '" + itemType.Replace("'", "''") + "'";
                UC_ConsItemList.DataSource = dvConsItem;
            }
            // Both branches bind with DataMember "ConsolidateItem", the same table name the create
            // and update pages read from ConsolidateItemData.
            UC_ConsItemList.DataMember = "ConsolidateItem";
            UC_ConsItemList.DataBind();			
        }
        
        protected override void OnInit(EventArgs e)
        {
            // FunctionCode is assigned before base.OnInit runs, so it is already set when
            // PageBase's own OnInit executes.
            FunctionCode = "ConsolidateItem";
            InitializeComponent();
            // InitializeTable runs here on every request, postbacks included, so the columns and
            // the ItemCommand handler are in place before postback events are raised.
            InitializeTable();
            base.OnInit(e);

        }
        private void InitializeComponent()
        {    
            this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.DropDownList1_SelectedIndexChanged);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        
        private void InitializeTable()
        {				
            // The second argument of each AddMultiStateColumn call below is the same string
            // ItemCommand compares e.CommandName with: "Delete", "Update" and "States".
            this.UC_ConsItemList.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);
            
            #region 加入删除、修改栏			            
            // Each list holds three groups of four entries, one per Status value "2", "1" and "0":
            // the value, an image path, and two resource strings whose keys pair an action with
            // its Confirm variant. The Delete and Modify columns use the same image and texts for
            // all three values.
            ArrayList list1 = new ArrayList();                                
            list1.Add("2");
            list1.Add("../../../image/hbbb/Table/DELETE.gif");			
            list1.Add(resMgr.GetString("ConsItem.DeleteReport"));
            list1.Add(resMgr.GetString("ConsItem.DeleteReportConfirm"));
            list1.Add("1");
            list1.Add("../../../image/hbbb/Table/DELETE.gif");
            list1.Add(resMgr.GetString("ConsItem.DeleteReport"));
            list1.Add(resMgr.GetString("ConsItem.DeleteReportConfirm")); 
            list1.Add("0");
            list1.Add("../../../image/hbbb/Table/DELETE.gif");   
            list1.Add(resMgr.GetString("ConsItem.DeleteReport"));
            list1.Add(resMgr.GetString("ConsItem.DeleteReportConfirm")); 
            
            // The column is bound to the Status field, whose "0", "1" and "2" values are the ones
            // heading the groups in the list.
            System.Web.UI.WebControls.TemplateColumn col1 = UC_ConsItemList.AddMultiStateColumn(list1,"Delete");
            ((MultiStateColumnTemplate)col1.ItemTemplate).BindColumnCaption = "Status";			
            
            ArrayList list2 = new ArrayList();
            list2.Add("2");
            list2.Add("../../../image/hbbb/Table/Modify.gif");			
            list2.Add(resMgr.GetString("ConsItem.ModifyReport"));
            list2.Add(resMgr.GetString("ConsItem.ModifyReportConfirm"));
            list2.Add("1");
            list2.Add("../../../image/hbbb/Table/Modify.gif");
            list2.Add(resMgr.GetString("ConsItem.ModifyReport"));
            list2.Add(resMgr.GetString("ConsItem.ModifyReportConfirm")); 
            list2.Add("0");
            list2.Add("../../../image/hbbb/Table/Modify.gif");   
            list2.Add(resMgr.GetString("ConsItem.ModifyReport"));
            list2.Add(resMgr.GetString("ConsItem.ModifyReportConfirm")); 
            
            System.Web.UI.WebControls.TemplateColumn col2 = UC_ConsItemList.AddMultiStateColumn(list2,"Update");
            ((MultiStateColumnTemplate)col2.ItemTemplate).BindColumnCaption = "Status";			
            
            // Only this column varies by status, and its three groups match the transitions
            // ItemCommand applies: "0" goes to 1, "1" goes to 2, and "2" goes back to 1.
            ArrayList list3 = new ArrayList();
            list3.Add("2");
            list3.Add("../../../image/hbbb/Table/Cease.gif");						
            list3.Add(resMgr.GetString("ConsItem.Play"));
            list3.Add(resMgr.GetString("ConsItem.PlayConfirm"));
            list3.Add("1");
            list3.Add("../../../image/hbbb/Table/Employ.gif");			
            list3.Add(resMgr.GetString("ConsItem.Pause"));
            list3.Add(resMgr.GetString("ConsItem.PauseConfirm"));
            list3.Add("0");
            list3.Add("../../../image/hbbb/Table/Checkout.gif");			
            list3.Add(resMgr.GetString("ConsItem.SetUseState"));
            list3.Add(resMgr.GetString("ConsItem.SetUseStateConfirm"));

            System.Web.UI.WebControls.TemplateColumn col3 = UC_ConsItemList.AddMultiStateColumn(list3,"States");
            ((MultiStateColumnTemplate)col3.ItemTemplate).BindColumnCaption = "Status";
            #endregion

            #region 初始化数据列

            // col1 is reused for each data column; the caption shown comes from resources, while
            // BindColumnCaption names the field bound to it.
            col1 = UC_ConsItemList.AddDataColumn(resMgr.GetString("ConsItem.ItemCode"));
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "ConsolidateItemCode";

            col1 = UC_ConsItemList.AddDataColumn(resMgr.GetString("ConsItem.ItemName"));
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "ConsolidateItemName";

            col1 = UC_ConsItemList.AddDataColumn(resMgr.GetString("ConsItem.ItemType"));
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "TypeName";

            col1 = UC_ConsItemList.AddDataColumn(resMgr.GetString("ConsItem.SysName"));
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "SystemName";

            col1 = UC_ConsItemList.AddDataColumn(resMgr.GetString("ConsItem.RateName"));
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "RateName";

            // The three columns with empty captions are hidden, but ItemCommand looks up controls
            // named ConsolidateItemID, Status and ConsolidateItemType in each row, so these names
            // must stay equal to the strings passed to FindControl there.
            col1 = UC_ConsItemList.AddDataColumn("");
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "ConsolidateItemID";
            col1.Visible = false;
            
            col1 = UC_ConsItemList.AddDataColumn("");
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "Status";
            col1.Visible = false;
            
            col1 = UC_ConsItemList.AddDataColumn("");
            ((DataColumnTemplate)col1.ItemTemplate).BindColumnCaption = "ConsolidateItemType";
            col1.Visible = false;

            // Rows are identified by ConsolidateItemCode, the same value the Update command passes
            // on to the edit page.
            this.UC_ConsItemList.IdentityColumnCaption = "ConsolidateItemCode";

            #endregion


        }
        
        /// <summary>
        /// 删除、修改事件
        /// </summary>
        private void ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // The three CommandName checks are separate ifs; since the names differ, at most one
            // branch runs per command.
            string strFirmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
            
            if (e.CommandName == "Delete")
            {//删除  
                bool bDeleted = false;
                
                // The value sent to DeleteConsolidateItem is taken from the hidden
                // ConsolidateItemID cell of the clicked row.
                System.Web.UI.Control lblConsItemCode = e.Item.FindControl("ConsolidateItemID");
                string strConsItemCode = HBBBString.Trim(((Label)lblConsItemCode).Text);
                string strConsItemType = HBBBString.Trim(((Label)e.Item.FindControl("ConsolidateItemType")).Text);               

                ConsolidateItemSystem objConsItemSystem = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));
                // Items of type "S" are refused before any delete call; the table is rebound so
                // the message appears with a current list, and the method returns.
                if (!strConsItemType.Equals("S"))
                {      
                    bDeleted = objConsItemSystem.DeleteConsolidateItem(strConsItemCode);
                }
                else
                {
                    MessageLabel.Text = "对不起，系统预置的科目不能删除！";
                    this.GetInitializeData();
                    return;

                }
                // A false result leaves both the message and the table as they were; a true one
                // reports success and reloads the rows.
                if (bDeleted)
                {
                    MessageLabel.Text = resMgr.GetString("ConsItem.DeleteOK");
                    this.GetInitializeData();
                }                
            }

            if (e.CommandName == "States")
            {//停用、启用
                bool bStated = false;
                System.Web.UI.Control lblConsItemId = e.Item.FindControl("ConsolidateItemID");
                string strConsItemId = HBBBString.Trim(((Label)lblConsItemId).Text);

                System.Web.UI.Control lblStatus = e.Item.FindControl("Status");
                string strStatus = HBBBString.Trim(((Label)lblStatus).Text);

                string strConsItemType = HBBBString.Trim(((Label)e.Item.FindControl("ConsolidateItemType")).Text);  

                ConsolidateItemSystem objConsItemSystem = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));     
                #region 启用
                // Status "0" becomes 1, "1" becomes 2 unless the item is of type "S", and "2"
                // becomes 1; any other value makes no call, so bStated stays false and nothing is
                // shown.
                if (strStatus.Equals("0"))
                {                    
                    bStated = objConsItemSystem.SetState(strConsItemId, 1);
                }
                #endregion
                #region 停用
                else if (strStatus.Equals("1"))
                {
                    if (!strConsItemType.Equals("S"))
                    {
                        bStated = objConsItemSystem.SetState(strConsItemId, 2);
                    }
                    else
                    {
                        // No state call is made here, so bStated stays false and the success
                        // branch below is skipped; the table is rebound here instead.
                        MessageLabel.Text = "对不起，系统预置的科目不能停用";
                        this.GetInitializeData();
                    }
                }
                #endregion
                #region 暂停使用
                else if (strStatus.Equals("2"))
                {
                   bStated = objConsItemSystem.SetState(strConsItemId, 1);
                }
                #endregion
                if (bStated)
                {
                    MessageLabel.Text = resMgr.GetString("ConsItem.SetStateOK");
                    this.GetInitializeData();
                }
            }

            if (e.CommandName == "Update")
            {//修改		
                System.Web.UI.Control lblConsItemCode = e.Item.FindControl("ConsolidateItemCode");
                string strConsItemCode = HBBBString.Trim(((Label)lblConsItemCode).Text);
                                
                string strConsItemType = HBBBString.Trim(((Label)e.Item.FindControl("Status")).Text);  
               

                // Only the code is passed, URL-encoded; UpdateConsolidateItem.InitControls reads
                // it back from the ConsolidateItemCode query value and loads the item itself.
                // Response.Redirect with one argument ends the current response.
                Response.Redirect("UpdateConsolidateItem.aspx?ConsolidateItemCode=" + Server.UrlEncode(strConsItemCode));				
            }			
        }

        private void DropDownList1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reloading is all this needs, because GetInitializeData reads the newly posted
            // DropDownList1 value itself.
            GetInitializeData();
        }

    }
}
