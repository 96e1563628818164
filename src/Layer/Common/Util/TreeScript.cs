/*
 * Both classes emit a client script block for double-clicking a node in the tree with client id
 * treeID. The handler gets the selected item through HbbbTreeSelected and passes a string to
 * HbbbRefReturn.
 */
using System;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 单位分类树的双击脚本 tv_ondbclick()：所选节点的性质在选择规则中（如 "RSE"、"E"）时，
	/// 返回“节点号&amp;编码&amp;名称&amp;性质”并关闭窗口（hbbb.js 的 HbbbRefReturn）。
	/// </summary>
	public class ScriptlTreeFirmSort
	{
		private string selectRule;
		private string treeID;

		public ScriptlTreeFirmSort(string selectRule, string treeID)
		{
			this.selectRule = selectRule;
			this.treeID = treeID;
		}

		public string GetScript()
		{
			return "<script type=\"text/javascript\">function tv_ondbclick() {"
				+ " var li = HbbbTreeSelected('" + treeID + "'); if (!li) { return; }"
				+ " var d = (li.getAttribute('data-nodedata') || '').split('&');"
				+ " if ('" + selectRule + "'.indexOf(d[2]) < 0 || d[2] === '') { return; }"
				+ " HbbbRefReturn(li.getAttribute('data-id') + '&' + d[0] + '&' + d[1] + '&' + d[2]); }</script>";
		}
	}

	/// <summary>
	/// 一般的树（列表）的双击脚本 &lt;树的客户端 ID&gt;_ondbclick()：返回所选节点的 NodeData（“编码&amp;名称”）。
	/// </summary>
	public class ScriptTreeGeneral
	{
		private string type;
		private string treeID;

		public ScriptTreeGeneral(string type, string treeID)
		{
			this.type = type;
			this.treeID = treeID;
		}

		public string GetScript()
		{
			// Only type REF gets a script; any other type returns null.
			if (type != "REF")
			{
				return null;
			}
			return "<script type=\"text/javascript\">function " + treeID + "_ondbclick() {"
				+ " var li = HbbbTreeSelected('" + treeID + "'); if (!li) { return; }"
				+ " HbbbRefReturn(li.getAttribute('data-nodedata')); }</script>";
		}
	}
}
