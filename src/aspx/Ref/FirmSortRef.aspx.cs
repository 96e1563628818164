/*
 * Builds a reference page with two trees: TreeView1 shows the firm-sort hierarchy and TreeView2
 * shows a flat list of reporting companies. Page_Load reads its options from the query string, and
 * ShowType decides which tree is visible and whether the radio buttons that switch between them
 * appear. Func decides how both data sets are fetched, using the session connection string.
 * Page_Load also stores SelectRule in a field, which Frm_PreRender later reads when it attaches
 * the double-click client scripts to both trees. If a list view is expected but TreeView2 ends up
 * with no nodes, the whole response is replaced by a message.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.Ref
{
	/// <summary>
	/// FirmSortRef 的摘要说明。
	/// </summary>
	public class FirmSortRef : SELSARO.HBBB.Web.common.PageBase
	{
        protected System.Web.UI.WebControls.RadioButton RadTV;
        protected System.Web.UI.WebControls.RadioButton RadLS;
        protected Microsoft.Web.UI.WebControls.TreeView TreeView1;		
        protected Microsoft.Web.UI.WebControls.TreeView TreeView2;
        /// <summary>
        /// The default rule applies when the query string has no SelectRule. Page_Load overwrites
        /// it, and Frm_PreRender passes it to the hierarchy tree's script builder.
        /// </summary>
        private string SelectRule = "RSE";
		private void Page_Load(object sender, System.EventArgs e)
		{
            // These defaults apply when Func or ShowType is missing. An unknown Func falls to the
            // default branch, which behaves like "A". An unknown ShowType matches no case, so the
            // radios and both trees keep their markup settings.
            string FuncStr = "A";
            string ShowTypeStr = "TL";//TL 矩阵形式的表列。LT 列表形式的对应关系。 T 表。L列表 M 强制显示报告单位。 
            int NodeID = 0,LevelCount =0;
            String sampleID = "";
            if(Request.QueryString["Func"] != null)
            {
                // Values are upper-cased before matching, so func=al selects the "AL" branch.
                FuncStr = Request.QueryString["Func"].ToUpper();
            }

            if(Request.QueryString["SelectRule"] != null)
            {
                SelectRule = Request.QueryString["SelectRule"].ToUpper();
            }

            if(Request.QueryString["ShowType"] != null)
            {
                ShowTypeStr = Request.QueryString["ShowType"].ToUpper();
            }

            if(Request.QueryString["NodeID"] != null)
            {
                // int.Parse throws on a non-numeric value. NodeID and LevelCount are only used by
                // the "F" branch.
                NodeID = int.Parse(Request.QueryString["NodeID"]);
            }

            if(Request.QueryString["LevelCount"] != null)
            {
                LevelCount = int.Parse(Request.QueryString["LevelCount"]);
            }

            if(Request.QueryString["sampleID"] != null)
            {
                // sampleID stays a raw string. "D" passes it on as text, while "INDEX" runs it
                // through Int32.Parse, so that branch needs a numeric sampleID.
                sampleID = Request.QueryString["sampleID"];
            }

            // TL and LT keep both radios and collapse one tree to zero size. T and L hide the
            // radios and show a single tree.
            switch(ShowTypeStr)
            {
                case "TL" :
                {
                    RadTV.Checked = true;
                    TreeView2.Width = 0;
                    TreeView2.Height = 0;
                    break;
                }
                case "LT" :
                {
                    RadLS.Checked = true;
                    TreeView1.Width = 0;
                    TreeView1.Height = 0;
                    break;
                }
                case "T" :
                {
                    RadTV.Visible = false;
                    RadLS.Visible = false;
                    TreeView2.Width = 0;
                    TreeView2.Height = 0;
                    break;
                }
                case "L" :
                {
                    RadTV.Visible = false;
                    RadLS.Visible = false;
                    TreeView1.Width = 0;
                    TreeView1.Height = 0;
                    break;
                }
            }			

            FirmSortSystem FirmSortSys = new FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            FirmSystem FirmSys = new FirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            //党(总公司)树
            FirmSortData data;
            FirmData firmdata;

            //党(总公司)列表
            switch(FuncStr)
            {
                case "A":
                {
                    //所有节点的数据
                    data = FirmSortSys.GetAllNode();
                    //所有报告单位
                    firmdata = FirmSys.GetAllFirms();
                    // TreeView2 is built from the Company table, using its cComCode and
                    // cComAbbName columns.
                    new TreeViewBuilderList(firmdata.Tables["Company"], "cComCode", "cComAbbName").Build(TreeView2);
                    break;
                }
                case "F":
                {
                    //所有节点的数据
                    data = FirmSortSys.GetFatherNode(NodeID,LevelCount);
                    // This branch fetches only the hierarchy, limited by NodeID and LevelCount,
                    // and adds nothing to TreeView2.
                    break;
                }
                case "AL":
                {
                    //所有节点的数据
                    data = FirmSortSys.GetAllNodeIncludeOtherFirmList();
                    //所有报告单位
                    firmdata = FirmSys.GetAllFirms();
                    new TreeViewBuilderList(firmdata.Tables["Company"], "cComCode", "cComAbbName").Build(TreeView2);
                    break;
                }
                // The hierarchy is narrowed to the nodes that match the firms this sample may be
                // sent to, matched on reportFirmCode. The list tree shows those same firms from
                // the SampleOperate table.
                case "D":
                {
                    //根据样本取得可以下发的报告单位
                    SampleAssignData saData = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetAvailableDevolveFirmListBySampleID(sampleID);
                    //所有节点的数据
                    //所有节点的数据
                    data = FirmSortSys.GetNodeInList(FirmSortSys.GetAllNodeIncludeOtherFirmList(), saData, "reportFirmCode");
                    new TreeViewBuilderList(saData.Tables["SampleOperate"], "reportFirmCode", "reportFirmName").Build(TreeView2);
                    break;
                }
                //查询中心标引用强类型的组织单位树
                case "INDEX":
                {
                    // The firm data depends on both the sample and the logged-in firm code held in
                    // session. The hierarchy is then filtered to those firms by cComCode.
                    IndexSearchesSystem iSys = new IndexSearchesSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                    firmdata = iSys.GetFirmExactDataBySampleID(Int32.Parse(sampleID), GetSessionStringValue(SESSION_FIRMCODE));
                    data = FirmSortSys.GetNodeInList(FirmSortSys.GetAllNodeIncludeOtherFirmList(), firmdata, "cComCode");                   
                    new TreeViewBuilderList(firmdata.Tables["Company"], "cComCode", "cComAbbName").Build(TreeView2);
                    break;
                }
                default :
                {
                    //所有节点的数据
                    data = FirmSortSys.GetAllNode();
                    //所有报告单位
                    firmdata = FirmSys.GetAllFirms();
                    new TreeViewBuilderList(firmdata.Tables["Company"], "cComCode", "cComAbbName").Build(TreeView2);
                    break;
                }
            }			
			
            //党(总公司)树
            TreeView1.ExpandLevel = 0;
            // The hierarchy tree is built after the switch, so it always uses whatever data the
            // chosen branch produced.
            FirmSortSystem.GetFirmSortTreeViewBuilder	(data).Build(TreeView1);
			
            //报告单位和序时组织树
            //如果不是指标查询等，按照条线 ，则是矩阵。
            if(!(ShowTypeStr.Equals("T")))
            {
                // This check only runs when the list tree can be shown. Response.End stops the
                // page, so no tree markup is sent.
                if(TreeView2.Nodes.Count == 0)
                {
                    // Clearing the response first discards any output already buffered, so the
                    // message is the only content sent.
                    Response.Clear();
                    Response.Write("<font size='2'>对不起，您没有可以选择的公司！</font>");
                    Response.End();
                }
            }

		}
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET 窗体设计器所必需的。
            //
            InitializeComponent();
            // Handlers are attached before base.OnInit, so they are in place before Load and
            // PreRender are raised.
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            //在此处放置设计器代码
            this.Load += new System.EventHandler(Page_Load);
            this.PreRender +=new EventHandler(Frm_PreRender);
        }

        private void Frm_PreRender(object sender,EventArgs e)
        {
            // Both radio buttons share one client click handler.
            RadTV.Attributes.Add("onclick",@"rad_onclick()");
            RadLS.Attributes.Add("onclick",@"rad_onclick()");
            // The hierarchy tree gets its double-click attribute only when the builder returns a
            // script. A null script leaves double-click unbound. The registration key includes the
            // ClientID, so the two trees' script blocks do not collide.
            string strScript = new SELSARO.HBBB.Common.Util.ScriptlTreeFirmSort(this.SelectRule, TreeView1.ClientID).GetScript();
            if(strScript != null)
            {
                TreeView1.Attributes.Add("ondblclick","tv_ondbclick()");
                this.Page.RegisterClientScriptBlock(TreeView1.ClientID + "_ondbclick",strScript);
            };
            
            // The list tree uses the general builder in "REF" mode. Its handler name is derived
            // from its own ClientID, so it stays distinct from the hierarchy tree's tv_ondbclick.
            strScript = new SELSARO.HBBB.Common.Util.ScriptTreeGeneral("REF",TreeView2.ClientID).GetScript();
            if(strScript != null)
            {
                TreeView2.Attributes.Add("ondblclick",TreeView2.ClientID + "_ondbclick()");
                this.Page.RegisterClientScriptBlock(TreeView2.ClientID + "_ondbclick",strScript);
            }
        }
	}
}
