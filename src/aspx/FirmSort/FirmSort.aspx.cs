/*
 * An ASP.NET page that maintains a firm category tree. Its nodes are roots ("R"), grouping nodes
 * ("S") and entity nodes ("E"), and each entity node is tied to an entry picked from a firm list.
 * On the first request it fills the root list, both firm dropdowns and the tree. Later postbacks
 * through BtnEvent carry the requested action in the hidden EventArgs field, and BtnEvent_Click
 * runs Save, Del or Add for it; each one checks for duplicates through FirmSortSystem, writes the
 * change to the database, then patches the tree and root list in place instead of rebuilding them.
 * Every tree node keeps its state in NodeData as code&name&property&stamp, which clsNodeData
 * parses, and the stamp returned by each write is stored back there. SetViewState and
 * SetCurrentNodeInfo are called after tree changes to size and lock the inputs and show the
 * selected node.
 */
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using Microsoft.Web.UI.WebControls;
using Label=System.Web.UI.WebControls.Label;
using TreeNode=Microsoft.Web.UI.WebControls.TreeNode;
using TreeViewFirmSort=Microsoft.Web.UI.WebControls.TreeView;


namespace SELSARO.HBBB.Web.aspx.FirmSort 
{   
    /// <summary>
    /// FirmSort 的摘要说明。
    /// </summary>
    public class FirmSort : PageBase
    {
        #region 窗体Html元素定义
        //新增节点名称
        protected System.Web.UI.WebControls.TextBox TxtAddName;
        //新增节点编码
        protected System.Web.UI.WebControls.TextBox TxtAddCode;
        //当前节点性质
        protected System.Web.UI.WebControls.TextBox TxtlCurrentProperty;
        //当前节点编码
        protected System.Web.UI.WebControls.TextBox TxtCurrentCode;
        //当前节点名称
        protected System.Web.UI.WebControls.TextBox TxtCurrentName;
        //父节点名称
        protected System.Web.UI.WebControls.TextBox TxtCurrentFatherName;
        /// <summary>
        /// ID of a new parent picked for the selected node; empty means the node keeps its current
        /// parent. Save reads it to move the node and clears it after every successful save.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TxtCurrentFatherID;

        //树的根节点
        protected System.Web.UI.WebControls.DropDownList LstRoot;
        //树型
        protected TreeViewFirmSort TreeViewFirmSort;

        //当前新增节点性质
        protected System.Web.UI.WebControls.RadioButtonList RadioProperty;
		//供应商列表--DropDownEntityListAdd
		protected System.Web.UI.WebControls.DropDownList DropDownFirmListAdd;
        //供应商列表--DropDownEntityListEdit
		protected System.Web.UI.WebControls.DropDownList DropDownFirmListEdit;

        //事件激发按钮
        protected System.Web.UI.WebControls.Button BtnEvent;

        protected Label Label1;
        protected Label Label2;
        protected Label Label3;
        protected Label Label4;
        protected Label Label5;
        protected Label Label6;
        protected Label Label7;
        protected Label Label8;
        protected Label Label9;
        protected Label Label0;
        protected Label Label10;
        protected Label Label11;    
	

        //事件标志隐藏域
        protected HtmlInputHidden EventArgs;
        //消息显示lable
        protected Label MessageLabel;

		/// <summary>
		/// Width given to whichever input a node kind uses; the input it does not use gets width 0,
		/// which hides it without removing it from the page.
		/// </summary>
		private const int txtWidth =  140;//新增节点下拉列表选项的长度
		/// <summary>
		/// Background for code boxes that SetViewState makes read-only; writable code boxes are set
		/// to white instead.
		/// </summary>
		private System.Drawing.Color txtBackColor = System.Drawing.Color.FromArgb(2027279829);

        
        #endregion

        //提取资源文件对象
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        #region 窗体方法

        /// <summary>
        /// The message is cleared on every request so it only shows for the request that set it.
        /// Lists and tree are loaded only on the first request; postbacks keep them through the
        /// controls' own state.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            MessageLabel.Text = "";
            if (!this.IsPostBack)
            {
                myInitialize();
            } 
        }

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// FunctionCode is set before the handlers are wired and before base.OnInit runs.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.FunctionCode = "FirmSort";
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.LstRoot.SelectedIndexChanged += new System.EventHandler(this.LstRoot_SelectedIndexChanged);
            this.BtnEvent.Click += new System.EventHandler(this.BtnEvent_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new EventHandler(this.Frm_PreRender);
        }

        #endregion
        
        #region 事件处理

        /// <summary>
        /// Runs after the postback event handlers, on every request, so the client handlers are
        /// attached to the controls as they will be rendered. The named script functions must exist
        /// in the page markup.
        /// </summary>
        private void Frm_PreRender(object sender, System.EventArgs e)
        {
            //节点操作需要用到的客户端事件
            this.RadioProperty.Attributes.Add("onclick","rad_onclick()");
            this.DropDownFirmListAdd.Attributes.Add("onchange","dropdownadd_onclick()");
			this.DropDownFirmListEdit.Attributes.Add("onchange","dropdownedit_onclick()");
            this.TreeViewFirmSort.Attributes.Add("onclick", "tv_onclick()");
            this.TreeViewFirmSort.Attributes.Add("onkeydown", "tv_onkeydown()");
        }

        /// <summary>
        /// Any value other than the three listed is ignored and the request only re-renders the
        /// page.
        /// </summary>
        private void BtnEvent_Click(object sender, System.EventArgs e)
        {
            switch (this.EventArgs.Value)
            {
                case "Save":
                    Save();
                    break;
                case "Del":
                    Del();
                    break;
                case "Add":
                    Add();
                    break;
            }
        }

        /// <summary>
        /// Value "0" is the all-categories entry from InitRoot; any other value is a root NodeID.
        /// After the rebuild the inputs are refreshed for whatever node the tree now reports as
        /// selected.
        /// </summary>
        private void LstRoot_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //刷新TreeView及当前节点信息
            if (this.LstRoot.Items.Count > 0)
            {
                InitTreeView(int.Parse(this.LstRoot.SelectedValue));
                SetViewState();
                SetCurrentNodeInfo();
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Updates the selected node's code and name, and optionally moves it under the parent held
        /// in TxtCurrentFatherID. Its property is never changed here: it is taken from the node's
        /// own NodeData, not from RadioProperty.
        /// </summary>
        private void Save()
        {
            //获取当前选择节点及其父节点和根节点
            TreeNode CurrentNode = TreeViewFirmSort.GetNodeFromIndex(TreeViewFirmSort.SelectedNodeIndex);
            // SelectedNodeIndex is a dotted path such as "1.0.3"; its first segment ("1") names
            // the top-level node, which is the root of the selected node's tree.
            TreeNode NonDirtNode = TreeViewFirmSort.GetNodeFromIndex( TreeViewFirmSort.SelectedNodeIndex.Split('.')[0]);

            TreeNode NewFatherNode = new TreeNode();
            
            if (CurrentNode == null)
                return;

            // Tree node IDs are NodeID values, set by the tree builder or by Add from the inserted
            // row.
            int NodeID = int.Parse(CurrentNode.ID);
            string NodeCode;
            string NodeName;
            int FatherID;


            //节点属性没有改变
            clsNodeData nodeData = new clsNodeData(CurrentNode.NodeData);
            string NodeProperty = nodeData.NodeProperty;
            
            //实体节点
            if(NodeProperty.Equals("E"))
            {
			     // An entity node's code and name come from the firm picked in the edit dropdown:
			     // its code as the value and its abbreviated name as the text.
			     NodeCode = this.DropDownFirmListEdit.SelectedValue;
			     NodeName = this.DropDownFirmListEdit.SelectedItem.Text;
            }
            else
            {
                NodeCode = this.TxtCurrentCode.Text.Trim();
                NodeName = this.TxtCurrentName.Text.Trim();
            }

            // A root has no parent; a FatherID of 0 is written as DBNull by GetFirmSortData.
            if (NodeProperty.Equals("R"))
            {
                FatherID = 0;
            }
            else if (!TxtCurrentFatherID.Value.Equals(""))
            {
                FatherID = int.Parse(TxtCurrentFatherID.Value);
                // The new father is searched only inside the current root's subtree, so a move
                // never crosses to another tree; if no node matches, the node keeps its parent.
                NewFatherNode = GetNodebyNodeID(NonDirtNode, FatherID.ToString());
                if (NewFatherNode == null)
                {
                    FatherID = int.Parse(((TreeNode)CurrentNode.Parent).ID);
                    TxtCurrentFatherID.Value = "";
                }
            }
            else
            {
                // No new parent was chosen, so the node keeps the parent it has in the tree.
                FatherID = int.Parse(((TreeNode)CurrentNode.Parent).ID);
            }

            // Every node in one tree shares the NodeID of its top-level node as RootID.
            int RootID = int.Parse(NonDirtNode.ID);

            // The stamp is the text after the last '&' in NodeData: "A01&Steel&S&637" gives 637.
            // It is sent with the update, and the value read back afterwards replaces it.
            long Stamp = long.Parse(CurrentNode.NodeData.Substring(CurrentNode.NodeData.LastIndexOf("&")+1));

            if (this.CanSave(NodeID, RootID, NodeCode, NodeName, NodeProperty))
            {
                SELSARO.HBBB.BusinessFacade.FirmSortSystem FirmSorts = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                // Passing true makes GetFirmSortData hand over a row marked as modified rather
                // than added.
                SELSARO.HBBB.Common.Data.FirmSortData myData = GetFirmSortData(NodeID, NodeCode, NodeName, FatherID, RootID, NodeProperty, Stamp, true);

                FirmSorts.Update(myData);

                MessageLabel.Text = "保存成功！";

                // The row given to Update is read back for its Stamp, which is written into
                // NodeData so the next save of this node sends the current value.
                DataRow dr = myData.Tables["FirmSort"].Rows[0];
                //得到时间戳
                Stamp = (long)dr["Stamp"];


                // Text and NodeData are rebuilt in the same formats Add uses, so clsNodeData can
                // still parse them.
                CurrentNode.Text = NodeCode + " " + NodeName;
                CurrentNode.NodeData = NodeCode + "&" + NodeName + "&" + NodeProperty + "&" + Stamp;

                // The move happens only when a new parent ID survived the search above and differs
                // from the current parent. The node is detached and added under the found node,
                // which is expanded so it stays visible.
                if (!TxtCurrentFatherID.Value.Equals("") && !TxtCurrentFatherID.Value.Equals(((TreeNode)CurrentNode.Parent).ID))
                {
                    CurrentNode.Remove();
                    NewFatherNode.Nodes.Add(CurrentNode);
                    NewFatherNode.Expanded = true;
                }

                if (NodeProperty.Equals("R"))
                {
                    // Keeps the root's name in the root list in step with the renamed root node.
                    this.LstRoot.Items.FindByValue(CurrentNode.ID).Text = NodeName;
                }
               
                // Cleared so the next postback does not repeat the move.
                this.TxtCurrentFatherID.Value = "";

            }          

            // Runs even when CanSave rejected the input, so the panels and fields are reset to the
            // node as stored in the tree.
            SetViewState();
            //更新当前节点信息
            SetCurrentNodeInfo();
        }
        
        /// <summary>
        /// Deletes the selected node in the database, then removes it from the tree and, for a
        /// root, from the root list.
        /// </summary>
        private void Del()
        {
            TreeNode CurrentNode = TreeViewFirmSort.GetNodeFromIndex(TreeViewFirmSort.SelectedNodeIndex);

            if (CurrentNode == null)
                return;

            int NodeID = int.Parse(CurrentNode.ID);    
            clsNodeData nodeData = new clsNodeData(CurrentNode.NodeData);
            string NodeProperty = nodeData.NodeProperty;

            SELSARO.HBBB.BusinessFacade.FirmSortSystem FirmSorts = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            // When Delete returns false the tree, list and message stay unchanged and the inputs
            // are not refreshed.
            if (!FirmSorts.Delete(NodeID, NodeProperty))
                return;

            MessageLabel.Text = "删除成功！";

            // A path with a dot is a child node and is removed from its parent; a path without one
            // is a top-level node held directly in the tree's Nodes.
            if (TreeViewFirmSort.SelectedNodeIndex.IndexOf('.') > 0)
            {
                TreeNode ParentNode = (TreeNode)CurrentNode.Parent;
                ParentNode.Nodes.Remove(CurrentNode);
            }
            else
            {
                TreeViewFirmSort.Nodes.Remove(CurrentNode);
            }

            // The node is already detached, but its NodeData is still readable. If the deleted
            // root was the tree on display, the list switches to the all-categories entry at index
            // 0 and the tree is rebuilt before the root's own entry is removed from the list.
            if (new clsNodeData(CurrentNode.NodeData).NodeProperty.Equals("R"))
            {
                if (this.LstRoot.SelectedValue.Equals(CurrentNode.ID))
                {
                    this.LstRoot.SelectedIndex = 0;
                    InitTreeView(0);
                }
                this.LstRoot.Items.RemoveAt(this.LstRoot.Items.IndexOf(this.LstRoot.Items.FindByValue(CurrentNode.ID)));
            }

            SetViewState();

            //更新当前节点信息
            SetCurrentNodeInfo();
        }
        
        /// <summary>
        /// Inserts a new node whose kind comes from RadioProperty: a root goes to the top level,
        /// any other kind goes under the selected node.
        /// </summary>
        private void Add()
        {
            //获取当前选择节点及其父节点
            TreeNode CurrentNode = TreeViewFirmSort.GetNodeFromIndex(TreeViewFirmSort.SelectedNodeIndex);        
            string NodeProperty = this.RadioProperty.SelectedValue;
            int FatherID,RootID;
            string FatherIndex;


            if( NodeProperty.Equals("R"))
            {
                RootID = 0;
                FatherID = 0;
            }
            else
            {
                // The new node's root is the top-level node of the selected path, and the selected
                // node itself becomes the parent.
                FatherIndex = TreeViewFirmSort.SelectedNodeIndex.Split('.')[0];
                RootID = int.Parse(TreeViewFirmSort.GetNodeFromIndex(FatherIndex).ID);
                FatherID = int.Parse(CurrentNode.ID);
            }

            string NodeCode;
            string NodeName;
            //实体节点
            if(NodeProperty.Equals("E"))
            {
			     NodeCode = this.DropDownFirmListAdd.SelectedValue;
			     NodeName = this.DropDownFirmListAdd.SelectedItem.Text;
            }
            else
            {
                 NodeCode = this.TxtAddCode.Text.Trim();
                 NodeName = this.TxtAddName.Text.Trim();
            }

            // NodeID 0 is passed because the new node has no ID until the insert.
            if( this.CanAdd( 0, RootID, NodeCode, NodeName, NodeProperty))
            {

                SELSARO.HBBB.BusinessFacade.FirmSortSystem FirmSorts = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

                // NodeID 0 and FatherID 0 (for a root) become DBNull, the stamp starts at 0, and
                // false leaves the row in the added state.
                SELSARO.HBBB.Common.Data.FirmSortData myData = GetFirmSortData(0, NodeCode, NodeName, FatherID, RootID, NodeProperty, 0, false);

                FirmSorts.Insert(myData);
                MessageLabel.Text = "增加成功！";

                // The NodeID and Stamp for the new tree node are read back from the row after
                // Insert.
                DataRow dr = myData.Tables["FirmSort"].Rows[0];

                string NodeID = HBBBString.ToString(dr["NodeID"]);
                long Stamp = (long)dr["Stamp"];

                //new Node
                TreeNode newNode = new TreeNode();

                newNode.ID = NodeID;
                newNode.Text = NodeCode + " " + NodeName;
                newNode.NodeData = NodeCode + "&" + NodeName + "&" + NodeProperty + "&" + Stamp;
                // The icon depends only on the node kind.
                newNode.ImageUrl = CommonFunction.GetImagePath(NodeProperty,false);

                //add 'newNode'
                if (NodeProperty.Equals("R"))
                {
                    TreeViewFirmSort.Nodes.Add(newNode);
                }
                else
                {
                    CurrentNode.Nodes.Add(newNode);
                    CurrentNode.Expanded = true;
                }

                clsNodeData newNodeData = new clsNodeData(newNode.NodeData);

                // A new root also gets its own entry in the root list, with its NodeID as the
                // value.
                if (newNodeData.NodeProperty.Equals("R"))
                {
                    this.LstRoot.Items.Add(new ListItem(NodeName, NodeID));
                }
            }

            SetViewState();
        }

        
        #region 窗体设置
        //初始化窗体
        private void myInitialize()
        {
            InitRoot();
            InitFirmList();
            InitTreeView(0);
            SetCurrentNodeInfo();
        }

        //初始化根结点列表及树
        private void InitRoot()
        {
            // Index 0 is always the all-categories entry with value "0", followed by one entry per
            // root (NodeID as value, NodeName as text). Del relies on index 0 being this entry.
            this.LstRoot.Items.Clear();

            ListItem lstItem = new ListItem("所有类别","0");
            lstItem.Selected = true;
            this.LstRoot.Items.Add(lstItem);

            SELSARO.HBBB.BusinessFacade.FirmSortSystem FirmSorts = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            SELSARO.HBBB.Common.Data.FirmSortData myData = FirmSorts.GetAllRoot();

            DataRow dr;
            int i = 0;

            while (i < myData.Tables["FirmSort"].Rows.Count)
            {
                dr = myData.Tables["FirmSort"].Rows[i];

                lstItem = new ListItem();
                lstItem.Value = HBBBString.ToString(dr["NodeID"]);
                lstItem.Text = HBBBString.ToString(dr["NodeName"]);

                this.LstRoot.Items.Add(lstItem);

                i++;

            }
        }

        /// <summary>
        /// The same firm data is bound to the add and edit dropdowns. The value is the firm code,
        /// which becomes an entity node's NodeCode, and the text is the abbreviated name.
        /// </summary>
        private void InitFirmList()
        {

            //初始化供应商下拉列表
            SELSARO.HBBB.BusinessFacade.FirmSystem FirmSortLists = new SELSARO.HBBB.BusinessFacade.FirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            SELSARO.HBBB.Common.Data.FirmData myFirmData = FirmSortLists.GetAllFirms();

			this.DropDownFirmListAdd.Items.Clear();
			DropDownFirmListAdd.DataSource = myFirmData;
			DropDownFirmListAdd.DataTextField = "cComAbbName";//供应商简称
			DropDownFirmListAdd.DataValueField = "cComCode";//供应商代码
			DropDownFirmListAdd.DataBind();

			this.DropDownFirmListEdit.Items.Clear();
			DropDownFirmListEdit.DataSource = myFirmData;
			DropDownFirmListEdit.DataTextField = "cComAbbName";//供应商简称
			DropDownFirmListEdit.DataValueField = "cComCode";//供应商代码
			DropDownFirmListEdit.DataBind();
        }               

        /// <summary>
        /// RootID 0 loads every node with ExpandLevel 0; any other value loads only that root's
        /// nodes with ExpandLevel 2. The rest of the page expects each built node's ID to be a
        /// NodeID and its NodeData to follow the code&amp;name&amp;property&amp;stamp format.
        /// </summary>
        private void InitTreeView(int RootID)
        {
            //初始化树型
            SELSARO.HBBB.BusinessFacade.FirmSortSystem FirmSorts = new SELSARO.HBBB.BusinessFacade.FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            SELSARO.HBBB.Common.Data.FirmSortData myData;

            //所有类别
            if (RootID == 0)
            {
                myData = FirmSorts.GetAllNode();
                TreeViewFirmSort.ExpandLevel = 0;
            }
                //某个树
            else
            {
                myData = FirmSorts.GetNodeInOneRoot(RootID);
                TreeViewFirmSort.ExpandLevel = 2;
            }

            TreeViewBuilder myBuilder = SELSARO.HBBB.BusinessFacade.FirmSortSystem.GetFirmSortEditTreeViewBuilder(myData);
            myBuilder.Build(TreeViewFirmSort);
        }

        //设置窗体可用属性
        private void SetViewState()
        {

            // The first switch sets up the add panel for the kind chosen in RadioProperty. An
            // entity uses the firm dropdown and a read-only code box filled with the chosen firm's
            // code; a grouping node has an editable name and code; a root has an editable name and
            // a read-only code. An unknown value changes nothing.
            switch (this.RadioProperty.SelectedValue)
            {
                //实体节点
                case "E":
                    this.DropDownFirmListAdd.Width = txtWidth;
                    this.TxtAddName.Width = 0;
                    this.TxtAddCode.ReadOnly = true;
                    this.TxtAddCode.BackColor = txtBackColor;
                    if(this.DropDownFirmListAdd.Items.Count > 0)
                        this.TxtAddCode.Text = this.DropDownFirmListAdd.SelectedValue;
                    break;
                //虚拟节点
                case "S":
                    this.DropDownFirmListAdd.Width = 0;
                    this.TxtAddName.Width = txtWidth;
                    this.TxtAddCode.ReadOnly = false;
                    this.TxtAddCode.BackColor = System.Drawing.Color.White;
                    break;
                //树的根节点
                case "R":
                    this.DropDownFirmListAdd.Width = 0;
                    this.TxtAddName.Width = txtWidth;
                    this.TxtAddCode.ReadOnly = true;
                    this.TxtAddCode.BackColor = txtBackColor;
                    break;
            }


            // The second switch applies the same rules to the edit panel, using the selected
            // node's own kind; with no selection the edit panel is left as it was.
            TreeNode CurrentNode = TreeViewFirmSort.GetNodeFromIndex(TreeViewFirmSort.SelectedNodeIndex);     

            if (CurrentNode == null)
                return;
		
            clsNodeData nodeData = new clsNodeData(CurrentNode.NodeData);
            //根据节点性质更新客户端对象属性
            switch (nodeData.NodeProperty)
            {
                //实体节点
                case "E":
                    this.DropDownFirmListEdit.Width = txtWidth;
                    this.TxtCurrentName.Width = 0;
                    this.TxtCurrentCode.ReadOnly = true;
                    this.TxtCurrentCode.BackColor = txtBackColor;
                    break;
                //虚拟节点
                case "S":
                    this.DropDownFirmListEdit.Width = 0;
                    this.TxtCurrentName.Width = txtWidth;
                    this.TxtCurrentCode.ReadOnly = false;
                    this.TxtCurrentCode.BackColor = System.Drawing.Color.White;
                    break;
                //树的根节点
                case "R":
                    this.DropDownFirmListEdit.Width = 0;
                    this.TxtCurrentName.Width = txtWidth;
                    this.TxtCurrentCode.ReadOnly = true;
                    this.TxtCurrentCode.BackColor = txtBackColor;
                    break;
            }
        }

        //更新当前节点信息
        private void SetCurrentNodeInfo()
        {
            // With no selected node, all current-node fields are cleared.
            TreeNode CurrentNode = TreeViewFirmSort.GetNodeFromIndex(TreeViewFirmSort.SelectedNodeIndex);

            //根节点
            if (CurrentNode == null)
            {            
                TxtCurrentName.Text = "";
                TxtCurrentCode.Text = "";
                TxtCurrentFatherName.Text = "";
                TxtlCurrentProperty.Text = "";
            }
            else
            {
                clsNodeData nd = new clsNodeData(CurrentNode.NodeData);

                //当前节点属性
                TxtCurrentCode.Text = nd.NodeCode;
                TxtCurrentName.Text = nd.NodeName;
                this.TxtlCurrentProperty.Text = GetPropertyNameByCode(nd.NodeProperty);

                //当前节点父节点名称
                if (CurrentNode.Parent is TreeNode)
                {
                    TreeNode FatherNode = (TreeNode)CurrentNode.Parent;
                    clsNodeData fd = new clsNodeData(FatherNode.NodeData);
                    TxtCurrentFatherName.Text = fd.NodeName;
                }
                else
                    TxtCurrentFatherName.Text = "";
            }
        }

        /// <summary>
        /// Entity nodes are checked for the same entity within their root. Grouping and root nodes
        /// are checked for a repeated code and then a repeated name, with no RootID passed. The
        /// first failed check writes an alert script to the response and returns false.
        /// </summary>
        private bool CanSave(int NodeID, int RootID, string NodeCode, string NodeName,string NodeProperty)
        {
            FirmSortSystem myDataBase = new FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            //实体节点
            if (NodeProperty.Equals("E"))
            {
                if (myDataBase.IsEntityRepeated(NodeID, RootID, NodeCode,"Update"))
                {
                    this.Response.Write(CommonFunction.GetAlertScript("FirmSort.EntityRepeated"));
                    return false;
                }
            }
            //虚拟节点和根节点
            else
            {
                if (myDataBase.IsCodeRepeated(NodeID, NodeCode, "Update"))
                {    
                    this.Response.Write(CommonFunction.GetAlertScript("FirmSort.CodeRepeated"));
                    return false;
                }
                if (myDataBase.IsNameRepeated(NodeID, NodeName, "Update"))
                {
                    this.Response.Write(CommonFunction.GetAlertScript("FirmSort.NameRepeated"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same checks as CanSave, run in "Insert" mode; Add always passes 0 as NodeID.
        /// </summary>
        private bool CanAdd(int NodeID, int RootID, string NodeCode, string NodeName,string NodeProperty)
        {
            FirmSortSystem myDataBase = new FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

            //实体节点
            if (NodeProperty.Equals("E"))
            {
                if (myDataBase.IsEntityRepeated(NodeID, RootID, NodeCode, "Insert"))
                {
                    this.Response.Write(CommonFunction.GetAlertScript("FirmSort.EntityRepeated"));
                    return false;
                }
            }
            //虚拟节点和根节点
            else
            {
                if (myDataBase.IsCodeRepeated(NodeID, NodeCode, "Insert"))
                {
                    this.Response.Write(CommonFunction.GetAlertScript("FirmSort.CodeRepeated"));
                    return false;
                }

                if (myDataBase.IsNameRepeated(NodeID, NodeName, "Insert"))
                {
					this.Response.Write(CommonFunction.GetAlertScript("FirmSort.NameRepeated"));
                    return false;
                }
            }
            return true;
        }
        
        //根据节点性质代码获取节点性质名称
        private string GetPropertyNameByCode(string nodeProperty)
        {
            // Any code other than R, S or E gives an empty name.
            switch (nodeProperty)
            {
                case "R":
                    return resMgr.GetString("FirmSort.NodeProperty.R");
                case "S":
                    return resMgr.GetString("FirmSort.NodeProperty.S");
                case "E":
                    return resMgr.GetString("FirmSort.NodeProperty.E");
            }

            return "";

        }

        //根据窗体元素产生一条业务数据
        private SELSARO.HBBB.Common.Data.FirmSortData GetFirmSortData(int nodeID ,
                                                           string nodeCode,
                                                           string nodeName,
                                                           int fatherID,
                                                           int rootID,
                                                           string nodeProperty,
                                                           long stamp,
                                                           bool IsUpdate
                                                           )
        {
            // Builds a FirmSortData holding exactly one row in its "FirmSort" table.
            SELSARO.HBBB.Common.Data.FirmSortData myData = new SELSARO.HBBB.Common.Data.FirmSortData();

            DataTable EntityDataTable = myData.Tables["FirmSort"];
            DataRow dr;
            dr = EntityDataTable.NewRow();

            // An ID of 0 means no ID yet and is stored as DBNull; FatherID 0 is handled the same
            // way below.
            if(nodeID == 0)
                dr["NodeID"] = System.DBNull.Value;
            else
                dr["NodeID"] = nodeID;
            
            dr["NodeCode"]  =  nodeCode;
            dr["NodeName"]  =  nodeName;

            if(fatherID == 0 )
                dr["FatherID"] = System.DBNull.Value;
            else
                dr["FatherID"] = fatherID;

            dr["RootID"] = rootID;
            dr["NodeProperty"] = nodeProperty;
            dr["Stamp"] = stamp;  

            EntityDataTable.Rows.Add(dr);

            // For updates, AcceptChanges turns the added row into an unchanged one, and assigning
            // NodeID again changes its RowState to Modified, so the row travels as a modified row
            // instead of an added one.
            if (IsUpdate)
            {
                EntityDataTable.AcceptChanges();
                dr["NodeID"] = nodeID;
            }
            
            return myData;
        }
                
        //根据根节点numNodeId查找Node
        private TreeNode GetNodebyNodeID(TreeNode node, string nodeID)
        {
            if (node.ID.Equals(nodeID))
                return node;

            TreeNode result;

            foreach (TreeNode subNode in node.Nodes)
            {
                result = GetNodebyNodeID(subNode, nodeID);
                if (result != null)
                    return result;
            }

            return null;

        }

        #endregion

        #endregion
        
    #endregion

        #region Nested type: clsNodeData

	/// <summary>
	/// 树节点数据类的定义
	/// </summary>
	
	private class clsNodeData
	{
		private string nodeCode;
		private string nodeName;
		private string nodeProperty;
		
		/// <summary>
		/// NodeData holds the '&amp;'-separated parts code, name, property and stamp; the property and
		/// the stamp are the last two parts, so a '&amp;' inside a name stays in the name.
		/// </summary>
		public clsNodeData(string NodeData)
		{
			string[] d=NodeData.Split('&');
			nodeCode = d[0];
			// The name spans everything between the first part and the last two. "A&B&C&S&5"
			// splits into five parts, giving code "A", name "B&C" and property "S". Fewer than
			// three parts makes the count negative and the join throws.
			nodeName = string.Join("&", d, 1, d.Length - 3);
			nodeProperty = d[d.Length - 2];
		}

        public string NodeCode
        {
            get { return nodeCode; }
        }

        public string NodeName
        {
            get { return nodeName; }
        }

        public string NodeProperty
        {
            get { return nodeProperty; }
        }
	}

        #endregion
       

        
    }
}
