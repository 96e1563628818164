/*
 * Shows a sample's indexes as a tree in a selection dialog. Page_Load fetches the index data for
 * the SampleID request value using the fixed function code "complex". It adds one root node for
 * basic indexes and one for complex indexes, each only when its table has rows. PreRender then
 * registers a client script so that double-clicking a leaf returns that node's attributes to the
 * opener and closes the window.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Web.aspx.Ref
{
	/// <summary>
	/// IndexRef 的摘要说明。
	/// </summary>
	public class IndexRef : SELSARO.HBBB.Web.common.PageBase
	{
        protected Microsoft.Web.UI.WebControls.TreeView TreeViewRef;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Request[...] searches the query string, form, cookies and server variables, so
            // SampleID may arrive by either GET or POST.
            int sampleID = HBBBString.ToInt(Request["SampleID"]);
            String functionCode = "complex";
            String connstr = GetSessionStringValue(SESSION_ACCCONNSTR);
            IndexDefineSystem indexDefineSystem = new IndexDefineSystem(connstr);
            IndexData indexdata = indexDefineSystem.GetDefineIndexNeedDataBySampleID(sampleID,functionCode);
            // Each root node is added only if its table has rows. When both tables are empty the
            // tree has no nodes at all.
            if(indexdata.Tables["BasicIndex"].Rows.Count > 0)
            {
                Microsoft.Web.UI.WebControls.TreeNode basicIndexTreeNode = IndexTree.BuildBasicIndexNodes(indexdata);
                this.TreeViewRef.Nodes.Add(basicIndexTreeNode);
            }

            // Complex indexes are added after basic ones, so when both exist the basic-index root
            // comes first.
            if(indexdata.Tables["ComplexIndex"].Rows.Count > 0)
            {
                Microsoft.Web.UI.WebControls.TreeNode computeIndexTreeNode = IndexTree.BuildComplexIndexNodes(indexdata);
                this.TreeViewRef.Nodes.Add(computeIndexTreeNode);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET 窗体设计器所必需的。
            //
            InitializeComponent();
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
            this.PreRender +=new EventHandler(TreeViewRef_PreRender);
        }
        
        /// <summary>
        /// The script only acts on leaves; double-clicking a node that has children neither returns
        /// nor closes. The return value joins Type, NodeData and ID with '&amp;', so a leaf with
        /// Type T, NodeData D and ID 5 returns "T&amp;D&amp;5". The opener has to split on '&amp;',
        /// so these values should not contain that character.
        /// </summary>
        private void TreeViewRef_PreRender(object sender,EventArgs e)
        {
            //handles the doubleclick on the client
            this.TreeViewRef.Attributes.Add("ondblclick",@"tv_ondbclick()");

            //client to client script prepares the return value for the dialog
            String strClientToClientScript =
                "<script language='javascript'>function tv_ondbclick()" +
                "{var tree = window.document.forms(0).all.item('"+ TreeViewRef.ClientID +
                "');var node = tree.getTreeNode(tree.selectedNodeIndex);if(node.getChildren().length == 0){" +
                "window.returnValue = node.getAttribute('Type')+'&'+" +
                "tree.getTreeNode(tree.selectedNodeIndex).getAttribute('NodeData')+'&'+" +
                "tree.getTreeNode(tree.selectedNodeIndex).getAttribute('ID');" +
                "window.close()};}</script>";
            //registration of the client script block
            this.Page.RegisterClientScriptBlock("tv_ondbclick",strClientToClientScript);
        }
	}
}
