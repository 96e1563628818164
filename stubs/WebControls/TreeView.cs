// Stand-in for the old Internet Explorer web controls (Microsoft.Web.UI.WebControls): a tree of
// nodes rendered as plain nested HTML lists of links. Only the members the project calls.
// The selected node travels in a hidden field named after the tree ("0.1.2": the node's position
// at each level), set by the click handler of src/js/hbbb.js; the nodes are kept in view state.
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
	public class TreeNodeCollection : CollectionBase
	{
		private readonly object owner;

		internal TreeNodeCollection(object owner)
		{
			this.owner = owner;
		}

		public TreeNode this[int index]
		{
			get { return (TreeNode)List[index]; }
		}

		public void Add(TreeNode node)
		{
			node.Parent = owner;
			List.Add(node);
		}

		public int IndexOf(TreeNode node)
		{
			return List.IndexOf(node);
		}

		public void Remove(TreeNode node)
		{
			List.Remove(node);
			node.Parent = null;
		}
	}

	public class TreeNode
	{
		private TreeNodeCollection nodes;

		public TreeNode()
		{
			nodes = new TreeNodeCollection(this);
		}

		public string ID;
		public string Text;
		public string NavigateUrl;
		public string Target;
		public string NodeData;
		public string ImageUrl;
		public bool Expanded;
		public object Parent;

		public TreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		/// <summary>Takes the node out of its parent's nodes.</summary>
		public void Remove()
		{
			TreeNode node = Parent as TreeNode;
			TreeView tree = Parent as TreeView;
			if (node != null)
			{
				node.Nodes.Remove(this);
			}
			else if (tree != null)
			{
				tree.Nodes.Remove(this);
			}
		}

		internal object Save()
		{
			ArrayList children = new ArrayList();
			foreach (TreeNode child in nodes)
			{
				children.Add(child.Save());
			}
			return new object[] { ID, Text, NavigateUrl, Target, NodeData, ImageUrl, Expanded, children };
		}

		internal static TreeNode Load(object state)
		{
			object[] values = (object[])state;
			TreeNode node = new TreeNode();
			node.ID = (string)values[0];
			node.Text = (string)values[1];
			node.NavigateUrl = (string)values[2];
			node.Target = (string)values[3];
			node.NodeData = (string)values[4];
			node.ImageUrl = (string)values[5];
			node.Expanded = (bool)values[6];
			foreach (object child in (ArrayList)values[7])
			{
				node.Nodes.Add(Load(child));
			}
			return node;
		}

		internal void Render(HtmlTextWriter writer, string index, int level, int expandLevel, string defaultTarget, string selected)
		{
			string label = HttpUtility.HtmlEncode(Text);
			string target = Target != null && Target != "" ? Target : defaultTarget;
			if (NavigateUrl != null && NavigateUrl != "")
			{
				label = "<a href=\"" + HttpUtility.HtmlAttributeEncode(NavigateUrl) + "\""
					+ (target != null && target != "" ? " target=\"" + HttpUtility.HtmlAttributeEncode(target) + "\"" : "")
					+ ">" + label + "</a>";
			}
			if (ImageUrl != null && ImageUrl != "")
			{
				label = "<img src=\"" + HttpUtility.HtmlAttributeEncode(ImageUrl) + "\" alt=\"\"> " + label;
			}
			label = "<span class=\"hbbb-node\">" + label + "</span>";
			writer.Write("<li data-index=\"" + index + "\"");
			if (ID != null)
			{
				writer.Write(" data-id=\"" + HttpUtility.HtmlAttributeEncode(ID) + "\"");
			}
			if (NodeData != null)
			{
				writer.Write(" data-nodedata=\"" + HttpUtility.HtmlAttributeEncode(NodeData) + "\"");
			}
			writer.Write(index == selected ? " class=\"hbbb-selected\">" : ">");
			if (nodes.Count == 0)
			{
				writer.Write(label);
			}
			else
			{
				bool open = Expanded || level < expandLevel || selected.StartsWith(index + ".");
				writer.Write(open ? "<details open><summary>" : "<details><summary>");
				writer.Write(label + "</summary><ul>");
				for (int i = 0; i < nodes.Count; i++)
				{
					nodes[i].Render(writer, index + "." + i, level + 1, expandLevel, defaultTarget, selected);
				}
				writer.Write("</ul></details>");
			}
			writer.Write("</li>");
		}
	}

	public class TreeView : WebControl, IPostBackDataHandler
	{
		private readonly TreeNodeCollection nodes;
		private string selectedIndex = "0";
		private TreeNode selectedNode;

		public TreeView()
		{
			nodes = new TreeNodeCollection(this);
		}

		public int ExpandLevel;

		/// <summary>The frame or window of node links that name none.</summary>
		public string Target;

		public TreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		/// <summary>
		/// The selected node's position, "0.1.2" (the first node is selected at first). The
		/// selection stays on its node when nodes move; when the node leaves the tree it goes back
		/// to "0".
		/// </summary>
		public string SelectedNodeIndex
		{
			get
			{
				if (selectedNode == null)
				{
					selectedNode = GetNodeFromIndex(selectedIndex);
				}
				if (selectedNode != null)
				{
					string index = IndexOf(selectedNode);
					if (index != null)
					{
						return index;
					}
					selectedNode = null;
					selectedIndex = "0";
				}
				return selectedIndex;
			}
			set
			{
				selectedIndex = value == null || value == "" ? "0" : value;
				selectedNode = null;
			}
		}

		/// <summary>The node at a position "0.1.2", or null.</summary>
		public TreeNode GetNodeFromIndex(string index)
		{
			if (index == null || index == "")
			{
				return null;
			}
			TreeNodeCollection level = nodes;
			TreeNode node = null;
			foreach (string part in index.Split('.'))
			{
				int i;
				if (!int.TryParse(part, out i) || i < 0 || i >= level.Count)
				{
					return null;
				}
				node = level[i];
				level = node.Nodes;
			}
			return node;
		}

		private string IndexOf(TreeNode node)
		{
			string index = null;
			object current = node;
			while (current is TreeNode)
			{
				TreeNode n = (TreeNode)current;
				TreeNodeCollection siblings = n.Parent is TreeNode ? ((TreeNode)n.Parent).Nodes : n.Parent == this ? nodes : null;
				if (siblings == null)
				{
					return null;
				}
				string position = siblings.IndexOf(n).ToString();
				index = index == null ? position : position + "." + index;
				current = n.Parent;
			}
			return index;
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			if (Page != null)
			{
				Page.RegisterRequiresPostBack(this);
			}
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string value = postCollection[UniqueID + "_index"];
			if (value != null)
			{
				SelectedNodeIndex = value;
			}
			// This always returns false, so RaisePostDataChangedEvent (empty in this stub) is
			// never called and a posted node change only updates SelectedNodeIndex; the library's
			// TreeView raises its SelectedIndexChange event for such a change.
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override object SaveViewState()
		{
			ArrayList list = new ArrayList();
			foreach (TreeNode node in nodes)
			{
				list.Add(node.Save());
			}
			return new Pair(base.SaveViewState(), list);
		}

		protected override void LoadViewState(object savedState)
		{
			Pair pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			nodes.Clear();
			foreach (object node in (ArrayList)pair.Second)
			{
				nodes.Add(TreeNode.Load(node));
			}
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Ul; }
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute("data-hbbb-tree", ClientID + "_index");
			base.AddAttributesToRender(writer);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "_index\" id=\"" + ClientID + "_index\" value=\"" + HttpUtility.HtmlAttributeEncode(SelectedNodeIndex) + "\">");
			base.Render(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			string selected = SelectedNodeIndex;
			for (int i = 0; i < nodes.Count; i++)
			{
				nodes[i].Render(writer, i.ToString(), 0, ExpandLevel, Target, selected);
			}
		}
	}
}
