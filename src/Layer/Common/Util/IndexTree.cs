/*
 * Builds the index selection tree from an IndexData set. IndexTree turns the BasicIndex and
 * ComplexIndex tables into two group nodes, each with one leaf per row. TreeViewBuilderIndex
 * places those groups in a TreeView. Each leaf carries its fields joined by '&' in NodeData.
 */
using System;
using System.Data;
using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 样表指标的树：一个“基础指标”节点和一个“复合指标”节点，下面每个指标一个叶子。叶子的 ID 为 B 或 C 加指标号，
	/// NodeData 为“编码&amp;类型&amp;名称&amp;是否合计”：编码是基础指标的别名（没有别名时为单元坐标）或复合指标的算式，
	/// 类型 B 基础、C 复合；基础指标总是可合计（Y）。
	/// </summary>
	public class IndexTree
	{
		private IndexTree()
		{
		}

		public static TreeNode BuildBasicIndexNodes(IndexData data)
		{
			TreeNode group = Group("Content.IndexSearches.BasicIndex");
			foreach (DataRow row in data.Tables["BasicIndex"].Rows)
			{
				string alias = HBBBString.ToString(row["BasicIndexAlias"]);
				// The leaf ID is B plus the basic index id, e.g. B12. An empty alias falls back to
				// the cell coordinate as the code, and the total flag is always Y.
				group.Nodes.Add(Leaf("B" + row["BasicIndexID"], alias != "" ? alias : HBBBString.ToString(row["BasicIndexCellCoor"]), "B",
					HBBBString.ToString(row["BasicIndexName"]), "Y"));
			}
			return group;
		}

		public static TreeNode BuildComplexIndexNodes(IndexData data)
		{
			TreeNode group = Group("Content.IndexSearches.ComplexIndex");
			foreach (DataRow row in data.Tables["ComplexIndex"].Rows)
			{
				string alias = HBBBString.ToString(row["ComplexIndexAlias"]);
				group.Nodes.Add(Leaf("C" + row["ComplexIndexID"], alias != "" ? alias : HBBBString.ToString(row["ComplexIndexCellCoor"]), "C",
					HBBBString.ToString(row["ComplexIndexName"]), HBBBString.ToString(row["IsTotal"]) == "N" ? "N" : "Y"));
			}
			return group;
		}

		private static TreeNode Group(string key)
		{
			TreeNode node = new TreeNode();
			node.Text = HBBBResources.HBBBRes().HBBBResMgr.GetString(key);
			// Groups start expanded, so their leaves show without a click.
			node.Expanded = true;
			return node;
		}

		private static TreeNode Leaf(string id, string code, string type, string name, string isTotal)
		{
			TreeNode node = new TreeNode();
			node.ID = id;
			node.Text = name;
			node.NodeData = code + "&" + type + "&" + name + "&" + isTotal;
			return node;
		}
	}

	/// <summary>指标选择控件（TreeListSelect，SelectRule "Index"）的树：同 IndexTree，没有指标的组不显示</summary>
	public class TreeViewBuilderIndex : TreeViewBuilder
	{
		private IndexData data;

		public TreeViewBuilderIndex(IndexData data)
		{
			this.data = data;
		}

		public override void Build(TreeView treeView)
		{
			treeView.Nodes.Clear();
			// Clears the tree first, then adds a group only when its table has rows. An empty
			// BasicIndex table therefore leaves only the complex group.
			if (data.Tables["BasicIndex"].Rows.Count > 0)
			{
				treeView.Nodes.Add(IndexTree.BuildBasicIndexNodes(data));
			}
			if (data.Tables["ComplexIndex"].Rows.Count > 0)
			{
				treeView.Nodes.Add(IndexTree.BuildComplexIndexNodes(data));
			}
		}
	}
}
