/*
 * TreeViewBuilderByDataSet fills a TreeView from one table; its column names come from public
 * fields, and ShowManagerSimple supplies the node text. TreeViewBuilder is the common base that
 * every builder here overrides.
 */
using System;
using System.Data;
using Microsoft.Web.UI.WebControls;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 节点文字取自一列。
	/// </summary>
	public class ShowManagerSimple
	{
		private string strColumn;

		public ShowManagerSimple(string column)
		{
			strColumn = column;
		}

		public string GetText(DataRow row)
		{
			return HBBBString.ToString(row[strColumn]);
		}
	}

	/// <summary>
	/// 生成树的节点。
	/// </summary>
	public abstract class TreeViewBuilder
	{
		public abstract void Build(TreeView treeView);
	}

	/// <summary>
	/// 由一张带父节点列的表生成树：父节点为空或等于 RootTag 的行是根节点。
	/// </summary>
	public class TreeViewBuilderByDataSet : TreeViewBuilder
	{
		public DataTable DT;
		public string NodeIdColumn;
		public ShowManagerSimple NodeTextColumn;
		public string NodeUrlColumn;
		public string ParentNodeIdColumn;
		public string RootTag;
		public string NodeTargetColumn;

		public override void Build(TreeView treeView)
		{
			// Nodes already in treeView are kept, and the roots are appended after them.
			foreach (DataRow row in DT.Rows)
			{
				string parent = HBBBString.ToString(row[ParentNodeIdColumn]);
				if (parent == "" || parent == RootTag)
				{
					treeView.Nodes.Add(BuildNode(row));
				}
			}
		}

		private TreeNode BuildNode(DataRow row)
		{
			TreeNode node = new TreeNode();
			string id = HBBBString.ToString(row[NodeIdColumn]);
			node.ID = id;
			node.Text = NodeTextColumn.GetText(row);
			if (NodeUrlColumn != null)
			{
				node.NavigateUrl = HBBBString.ToString(row[NodeUrlColumn]);
			}
			if (NodeTargetColumn != null)
			{
				node.Target = HBBBString.ToString(row[NodeTargetColumn]);
			}
			// Each node scans every row for children, comparing parent and id as strings, so n
			// rows cost about n² row reads. NavigateUrl and Target are set only when their column
			// names are given.
			foreach (DataRow child in DT.Rows)
			{
				if (HBBBString.ToString(child[ParentNodeIdColumn]) == id)
				{
					node.Nodes.Add(BuildNode(child));
				}
			}
			return node;
		}
	}
}
