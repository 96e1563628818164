/*
 * Clears the tree and adds one flat node per table row, in row order, with no nesting.
 */
using System;
using System.Data;
using Microsoft.Web.UI.WebControls;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 由一张表生成一层的树（列表）：节点 ID 取自编码列，文字取自名称列，NodeData 为“编码&amp;名称”。
	/// </summary>
	public class TreeViewBuilderList : TreeViewBuilder
	{
		private DataTable table;
		private string idColumn;
		private string textColumn;

		public TreeViewBuilderList(DataTable table, string idColumn, string textColumn)
		{
			this.table = table;
			this.idColumn = idColumn;
			this.textColumn = textColumn;
		}

		public override void Build(TreeView treeView)
		{
			treeView.Nodes.Clear();
			foreach (DataRow row in table.Rows)
			{
				TreeNode node = new TreeNode();
				node.ID = HBBBString.ToString(row[idColumn]);
				node.Text = HBBBString.ToString(row[textColumn]);
				// NodeData joins the ID and text with '&': ID 01 with text Cash gives 01&Cash.
				node.NodeData = node.ID + "&" + node.Text;
				treeView.Nodes.Add(node);
			}
		}
	}
}
