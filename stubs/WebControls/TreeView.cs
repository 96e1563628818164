// Stand-in for the old Internet Explorer web controls (Microsoft.Web.UI.WebControls): a tree of
// nodes rendered as plain nested HTML lists of links. Only the members the project calls.
using System.Collections;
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

		public void Remove(TreeNode node)
		{
			List.Remove(node);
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

		internal void Render(HtmlTextWriter writer, int level, int expandLevel, string defaultTarget)
		{
			string label = HttpUtility.HtmlEncode(Text);
			string target = Target != null && Target != "" ? Target : defaultTarget;
			if (NavigateUrl != null && NavigateUrl != "")
			{
				label = "<a href=\"" + HttpUtility.HtmlAttributeEncode(NavigateUrl) + "\""
					+ (target != null && target != "" ? " target=\"" + HttpUtility.HtmlAttributeEncode(target) + "\"" : "")
					+ ">" + label + "</a>";
			}
			writer.Write("<li>");
			if (nodes.Count == 0)
			{
				writer.Write(label);
			}
			else
			{
				writer.Write(Expanded || level < expandLevel ? "<details open><summary>" : "<details><summary>");
				writer.Write(label + "</summary><ul>");
				foreach (TreeNode child in nodes)
				{
					child.Render(writer, level + 1, expandLevel, defaultTarget);
				}
				writer.Write("</ul></details>");
			}
			writer.Write("</li>");
		}
	}

	public class TreeView : WebControl
	{
		private readonly TreeNodeCollection nodes;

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

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Ul; }
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			foreach (TreeNode node in Nodes)
			{
				node.Render(writer, 0, ExpandLevel, Target);
			}
		}
	}
}
