/*
 * Clears the tree, then adds one top node per root row. BuildNode fills each node's ID, text, data
 * and icon, and recursively attaches children found with DataTable.Select.
 */
using System;
using System.Data;
using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 由单位分类数据生成树：节点 ID 为 NodeID，文字为“编码 名称”，
	/// NodeData 为“编码&amp;名称&amp;性质”，编辑用的树再加“&amp;时间戳”。先清空树中原有的节点。
	/// </summary>
	public class FirmSortTreeViewBuilder : TreeViewBuilder
	{
		private DataTable table;
		private bool withStamp;

		public FirmSortTreeViewBuilder(FirmSortData data, bool withStamp)
		{
			table = data.Tables["FirmSort"];
			this.withStamp = withStamp;
		}

		public override void Build(TreeView treeView)
		{
			treeView.Nodes.Clear();
			foreach (DataRow row in table.Rows)
			{
				// A row is a root when FatherID is null or names no row in the table, so a partial
				// table still shows its topmost rows. Rows whose fathers form a cycle never reach
				// a root and are not shown.
				if (row["FatherID"] == DBNull.Value || table.Select("NodeID = " + row["FatherID"]).Length == 0)
				{
					treeView.Nodes.Add(BuildNode(row));
				}
			}
		}

		private TreeNode BuildNode(DataRow row)
		{
			TreeNode node = new TreeNode();
			string code = HBBBString.ToString(row["NodeCode"]);
			string name = HBBBString.ToString(row["NodeName"]);
			string property = HBBBString.ToString(row["NodeProperty"]);
			node.ID = HBBBString.ToString(row["NodeID"]);
			node.Text = (code + " " + name).Trim();
			node.NodeData = code + "&" + name + "&" + property + (withStamp ? "&" + HBBBString.ToString(row["Stamp"]) : "");
			node.ImageUrl = CommonFunction.GetImagePath(property, false);
			// Children are sorted by NodeProperty descending, then by NodeCode.
			foreach (DataRow child in table.Select("FatherID = " + row["NodeID"], "NodeProperty desc, NodeCode"))
			{
				node.Nodes.Add(BuildNode(child));
			}
			return node;
		}
	}
}
