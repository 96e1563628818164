/*
 * Builds a tree, on the first request only, from a flat DataTable in which each row names its own
 * ID and its parent's ID. Building starts from the row whose key equals RootID, or else from the
 * rows whose parent is null or equals RootTag. From there BuildTree and InsertIntoTree call each
 * other recursively, finding each level by filtering the table on the parent column. CreateNode
 * sets each node's label, ID, NodeData and link from the configured columns or the NodeUrl
 * template. At PreRender, Type decides whether a double-click script is registered that returns
 * the chosen node to the opening window.
 */
namespace SELSARO.HBBB.Web.modules.component
{
    using System;
    using System.Data;
    using System.Web;
    using Microsoft.Web.UI.WebControls;
    using SELSARO.HBBB.Web.common;

    public abstract class WebTreeViewCtrl : ModuleBase
    {
        protected Microsoft.Web.UI.WebControls.TreeView TreeView1;
        private DataTable dt;
        private string nodeNameColumn;
        private string nodeIdColumn;
        private string parentNodeIdColumn;
        /// <summary>
        /// Column holding each node's URL; when set it overrides the NodeUrl template.
        /// </summary>
        private string nodeUrlColumn = null;
        private string nodeUrl;
        /// <summary>
        /// Parent value that marks top-level rows when RootID is not set; null selects the rows
        /// whose parent column is null.
        /// </summary>
        private string rootTag;
        private string nodeTargetColumn;

        /// <summary>
        /// Key of the row shown as the single top node; it is looked up with Rows.Find, so it must
        /// match a value in the NodeIdColumn column.
        /// </summary>
        private string rootId;

        /// <summary>
        /// Chooses the double-click script in PreRender; UrlTree registers none.
        /// </summary>
        private TreeType type;
        private TreeShowType showType;
        /// <summary>
        /// Optional column whose value is appended to the node name in NodeData after an "&amp;".
        /// </summary>
        private string customValueColumn;

        public enum TreeType
        {
            UrlTree = 0,
            RefTree = 1,
            LeafTree = 2,
            UnLeafTree = 3
        }

        public enum TreeShowType
        {
            ShowName = 0,
            ShowNameCodeBracket = 1,
            ShowCodeName = 2
        }


        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置初始化页的用户代码
            if (!IsPostBack)
            {
                // Nothing is built unless the table and all three required column names are set,
                // and these properties must be assigned before Load. Because building happens only
                // when not posting back, later requests show only what TreeView1 restores by
                // itself.
                if (dt == null) return;
                if (NodeNameColumn == null) return;
                if (NodeIdColumn == null) return;
                if (ParentNodeIdColumn == null) return;

                if (rootId != null)
                {
                    // Rows.Find needs a primary key, so the ID column becomes the key here; this
                    // also requires its values to be unique.
                    dt.PrimaryKey = new DataColumn[] { dt.Columns[NodeIdColumn] };
                    DataRow row = dt.Rows.Find(rootId);
                    TreeNode tn = CreateNode(row);
                    TreeView1.Nodes.Add(tn);

                    // BuildTree by recursion;
                    BuildTree(tn);
                }
                else
                {
                    BuildTree(null);
                }

            }




        }

        private TreeNode CreateNode(DataRow row)
        {
            TreeNode node = new TreeNode();

            // Example for name "Cash" and ID "1001": ShowNameCodeBracket gives "Cash[1001]",
            // ShowCodeName gives "1001 Cash", and ShowName or any undefined enum value gives
            // "Cash".
            switch (showType)
            {
                case TreeShowType.ShowNameCodeBracket:
                    node.Text = row[NodeNameColumn].ToString() + "[" + row[NodeIdColumn].ToString() + "]";
                    break;
                case TreeShowType.ShowCodeName:
                    node.Text = row[NodeIdColumn].ToString() + " " + row[NodeNameColumn].ToString();
                    break;
                default:
                case TreeShowType.ShowName:
                    node.Text = row[NodeNameColumn].ToString();
                    break;
            }

            // getRows later matches this ID string against the parent column to find the node's
            // children.
            node.ID = row[NodeIdColumn].ToString();

            if (NodeTargetColumn != null)
                node.Target = row[NodeTargetColumn].ToString();

            if (customValueColumn != null)
            {
                // The direct string casts require these columns to hold strings, since a DBNull or
                // other type throws InvalidCastException; for example, name "Cash" with custom
                // value "A1" gives "Cash&A1".
                node.NodeData = (string)row[NodeNameColumn] + "&" + (string)row[customValueColumn];
            }
            else
            {
                node.NodeData = (string)row[NodeNameColumn];
            }


            // A URL column takes priority over the template; with neither set, the node has no
            // link.
            if (nodeUrlColumn != null)
                node.NavigateUrl = row[NodeUrlColumn].ToString();
            else if (nodeUrl != null)
                node.NavigateUrl = NodeUrlProcess(row, nodeUrl);
            else
                node.NavigateUrl = null;

            return node;
        }

        private void BuildTree(TreeNode parentNode)
        {
            DataView dv = getRows(dt, parentNode);

            // Recursion ends only at a node with no child rows, so the parent IDs in the data must
            // not form a cycle.
            if (dv.Count == 0) return;

            InsertIntoTree(dv, parentNode);
        }

        private DataView getRows(DataTable dt, TreeNode parentNode)
        {
            DataView dv = new DataView(dt);
            if (parentNode == null)
            {
                if (rootTag == null)
                    dv.RowFilter = ParentNodeIdColumn + " is null";
                else
                    dv.RowFilter = ParentNodeIdColumn + "='" + rootTag.Replace("'", "''") + "'";
            }
            else
            {
                // Values are compared as quoted strings with single quotes doubled: with
                // ParentNodeIdColumn "Parent", a node ID of O'Neil gives the filter
                // Parent='O''Neil'. Column names go into the filter exactly as written.
                dv.RowFilter = ParentNodeIdColumn + "='" + (parentNode.ID == null ? null : parentNode.ID.Replace("'", "''")) + "'";
            }
            return dv;
        }

        private void InsertIntoTree(DataView dv, TreeNode parentNode)
        {
            foreach (DataRowView drv in dv)
            {
                // Each child is added before its own subtree is built, so nodes appear depth
                // first, in the view's row order.
                TreeNode tn = CreateNode(drv.Row);
                if (parentNode == null)
                    TreeView1.Nodes.Add(tn);
                else
                    parentNode.Nodes.Add(tn);

                BuildTree(tn);
            }
        }

        private string NodeUrlProcess(DataRow row, string nodeUrl)
        {
            // The template holds column names between % signs. Example: "d.aspx?id=%ID%&n=%Name%"
            // splits into "d.aspx?id=", "ID", "&n=", "Name" and "", so with ID 1001 and Name Cash
            // it yields "d.aspx?id=1001&n=Cash".
            int j = nodeUrl.IndexOf("%");

            string str = null;
            if (j != -1)
            {
                String s = nodeUrl.Trim();
                string[] v = s.Split('%');
                for (int i = 0; i < v.Length; i = i + 2)
                {
                    // An empty literal ends the loop at that point: a template starting with %
                    // gives null, and two placeholders side by side cut the URL after the first
                    // one.
                    if (v[i] == "") break;
                    str += v[i];
                    // With an even number of % signs the final literal has no column name and is
                    // appended as it is.
                    if (i + 1 < v.Length)
                        str += row[v[i + 1]].ToString();
                }
            }
            else
            {
                // A template without any % is returned as it is, without the Trim applied in the
                // other branch.
                return nodeUrl;
            }
            return str;
        }


        //以下为属性设置
        public TreeType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public TreeShowType ShowType
        {
            get
            {
                return showType;
            }
            set
            {
                showType = value;
            }
        }

        public DataTable DT
        {
            get
            {
                return dt;
            }
            set
            {
                dt = value;
            }
        }

        public string NodeNameColumn
        {
            get
            {
                return nodeNameColumn;
            }
            set
            {
                nodeNameColumn = value;
            }
        }

        public string NodeIdColumn
        {
            get
            {
                return nodeIdColumn;
            }
            set
            {
                nodeIdColumn = value;
            }
        }

        public string ParentNodeIdColumn
        {
            get
            {
                return parentNodeIdColumn;
            }
            set
            {
                parentNodeIdColumn = value;
            }
        }

        public string CustomValueColumn
        {
            get
            {
                return customValueColumn;
            }
            set
            {
                customValueColumn = value;
            }
        }

        public string RootTag
        {
            get
            {
                return rootTag;
            }
            set
            {
                rootTag = value;
            }
        }

        public string NodeUrl
        {
            get
            {
                return nodeUrl;
            }
            set
            {
                nodeUrl = value;
            }
        }

        public string NodeTargetColumn
        {
            get
            {
                return nodeTargetColumn;
            }
            set
            {
                nodeTargetColumn = value;
            }
        }

        public string Target
        {
            get
            {
                // Stored on TreeView1 rather than in a field, so TreeView1 must already exist when
                // this is read or set.
                return TreeView1.Target;
            }
            set
            {
                TreeView1.Target = value;
            }
        }

        public string NodeUrlColumn
        {
            get
            {
                return nodeUrlColumn;
            }
            set
            {
                nodeUrlColumn = value;
            }
        }

        public string RootID
        {
            get
            {
                return rootId;
            }
            set
            {
                rootId = value;
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender +=new EventHandler(WebTreeViewCtrl_PreRender);
        }


        private void WebTreeViewCtrl_PreRender(object sender, EventArgs e)
        {


            // For RefTree, double-clicking any node sets window.returnValue to its ID and NodeData
            // joined by "&" and closes the window.
            if (type == TreeType.RefTree)
            {
                this.TreeView1.Attributes.Add("ondblclick","tv_ondbclick()"); 
                string str=@"<script language='javascript'>function tv_ondbclick(){"
                    +"var tree = window.document.forms(0).all.item('"+TreeView1.ClientID
                    +@"');window.returnValue = tree.getTreeNode(tree.selectedNodeIndex).getAttribute('ID')+'&'+tree.getTreeNode(tree.selectedNodeIndex).getAttribute('NodeData');window.close();}</script>" ;
                // All three cases register under the same key, and the page keeps only the first
                // block registered under a key. Several such controls on one page therefore share
                // one tv_ondbclick function, which looks up the first control's tree.
                Page.RegisterClientScriptBlock("tv_ondbclick",str);
                
            }
            // LeafTree returns only nodes without children; double-clicking a branch node does
            // nothing.
            if (type == TreeType.LeafTree)
            {
                this.TreeView1.Attributes.Add("ondblclick","tv_ondbclick()"); 
                string str=@"<script language='javascript'>function tv_ondbclick(){"
                    +"var tree = window.document.forms(0).all.item('"+TreeView1.ClientID
                    +@"');var node = tree.getTreeNode(tree.selectedNodeIndex);if(node.getChildren().length == 0){window.returnValue = node.getAttribute('ID')+'&'+tree.getTreeNode(tree.selectedNodeIndex).getAttribute('NodeData');window.close()};}</script>" ;
                Page.RegisterClientScriptBlock("tv_ondbclick",str);
            }
            // UnLeafTree returns only nodes that have children; double-clicking a leaf does
            // nothing.
            if (type == TreeType.UnLeafTree)
            {
                this.TreeView1.Attributes.Add("ondblclick","tv_ondbclick()"); 
                string str=@"<script language='javascript'>function tv_ondbclick(){"
                    +"var tree = window.document.forms(0).all.item('"+TreeView1.ClientID
                    +@"');var node = tree.getTreeNode(tree.selectedNodeIndex);if(node.getChildren().length != 0){window.returnValue = node.getAttribute('ID')+'&'+tree.getTreeNode(tree.selectedNodeIndex).getAttribute('NodeData');window.close()};}</script>" ;
                Page.RegisterClientScriptBlock("tv_ondbclick",str);
            }
        }


        #endregion
    }
}
