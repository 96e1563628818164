/*
 * Lets a user move items from a tree or a left list into a right list. OnInit adds a TreeView
 * child. DataBind fills the tree from DataSourceTree, loads both lists through ReadItems, and
 * keeps the mode and rule in view state, so they still hold on postbacks that skip DataBind.
 * Render writes one table that carries the mode and rule as data-mode and data-rule, and holds the
 * tree and/or left list, the buttons and the right list.
 */
using System;
using System.Collections;
using System.Web.UI;
using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.WebControls
{
	/// <summary>
	/// 从树（DataSourceTree）或列表（DataSourceLeftList）中选择项放到右边的列表中。选入树节点时：
	/// SelectRule 为 "Index" 时只能选叶子节点，值为节点的 NodeData；有左边列表（单位列表）时选入节点
	/// 及其下级中的单位（性质 E），值为单位编码；否则选入节点本身（性质须在 SelectRule 中，默认 "RSE"），
	/// 值为节点号。右边开始时为 DataSourceRightList 的项。
	/// </summary>
	public class TreeListSelect : SelectControl, INamingContainer
	{
		private TreeView tree;

		public TreeViewBuilder DataSourceTree;
		public string SelectRule = "RSE";
		public object DataSourceLeftList;
		public string DataLeftListText;
		public string DataLeftListValue;
		public object DataSourceRightList;
		public string DataRightListText;
		public string DataRightListValue;

		protected override void OnInit(EventArgs e)
		{
			// Added in OnInit, before base.OnInit, so the tree takes part in view-state loading
			// and posted-data handling on postback; the fixed ID keeps its name stable inside this
			// naming container.
			tree = new TreeView();
			tree.ID = "tree";
			Controls.Add(tree);
			base.OnInit(e);
		}

		public override void DataBind()
		{
			base.DataBind();
			tree.Nodes.Clear();
			if (DataSourceTree != null)
			{
				DataSourceTree.Build(tree);
			}
			LeftItems.Clear();
			if (DataSourceLeftList != null)
			{
				LeftItems.AddRange(ReadItems(DataSourceLeftList, null, DataLeftListValue, DataLeftListText));
			}
			rightItems = new ArrayList();
			if (DataSourceRightList != null)
			{
				rightItems = ReadItems(DataSourceRightList, null, DataRightListValue, DataRightListText);
			}
			// "Index" gives "index" even when there is a left list; otherwise a left list gives
			// "firm" and no left list gives "sort".
			ViewState["Mode"] = SelectRule == "Index" ? "index" : DataSourceLeftList != null ? "firm" : "sort";
			ViewState["Rule"] = SelectRule;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// With no left items the tree box is drawn even when the tree is empty. For example, 5
			// nodes and 3 items draw both with the radio switch, while 0 nodes and 3 items draw
			// only the list.
			bool hasTree = tree.Nodes.Count > 0 || LeftItems.Count == 0;
			bool hasList = LeftItems.Count > 0;
			writer.Write("<table cellspacing=\"0\" cellpadding=\"3\" border=\"0\" id=\"" + ClientID + "\" data-mode=\"" + ViewState["Mode"]
				+ "\" data-rule=\"" + ViewState["Rule"] + "\"><tr><td valign=\"top\">");
			if (hasTree && hasList)
			{
				writer.Write("<label><input type=\"radio\" name=\"" + ClientID + "_show\" checked onclick=\"HbbbPickShow('" + ClientID + "', true)\">按分类</label> "
					+ "<label><input type=\"radio\" name=\"" + ClientID + "_show\" onclick=\"HbbbPickShow('" + ClientID + "', false)\">按列表</label><br>");
			}
			if (hasTree)
			{
				writer.Write("<div id=\"" + ClientID + "_treebox\" style=\"width:240px;height:280px;overflow:auto;border:1px solid #A0B4CC\" ondblclick=\"HbbbPickAdd('" + ClientID + "')\">");
				tree.Attributes["data-pick"] = ClientID;
				tree.RenderControl(writer);
				writer.Write("</div>");
			}
			if (hasList)
			{
				// When both are drawn the list starts hidden, which matches the radio for the tree
				// being the checked one.
				writer.Write(hasTree ? "<div id=\"" + ClientID + "_listbox\" style=\"display:none\">" : "<div id=\"" + ClientID + "_listbox\">");
				RenderList(writer, "_left", LeftItems, true);
				writer.Write("</div>");
			}
			writer.Write("</td>");
			RenderButtons(writer);
			writer.Write("<td valign=\"top\">");
			RenderList(writer, "_right", rightItems, false);
			writer.Write("</td></tr></table>");
			RenderField(writer);
		}
	}
}
