/*
 * Right-hand selections make a round trip through one hidden field: RenderField writes them
 * URL-encoded, the browser script edits the field, and LoadPostData parses it back on postback,
 * which OnInit arranges by registering the control. Left items survive postbacks in view state, so
 * derived controls fill them in DataBind. Derived controls lay out list, buttons, list and field
 * with the shared rendering helpers.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.WebControls
{
	/// <summary>
	/// 左右两个列表的选择控件的公共部分：右边的项（选中的数据）由 hbbb.js 写入与控件同名的隐含域，
	/// 格式为“值=文字&amp;值=文字”（各自 URL 编码）；左边的项保存在视图状态中。
	/// </summary>
	public abstract class SelectControl : WebControl, IPostBackDataHandler
	{
		/// <summary>选中的项：每项为 Pair(值, 文字)</summary>
		protected ArrayList rightItems = new ArrayList();

		protected ArrayList LeftItems
		{
			get
			{
				// Stored in ViewState on first use, so changes made to the returned list are what
				// gets saved.
				ArrayList items = (ArrayList)ViewState["LeftItems"];
				if (items == null)
				{
					items = new ArrayList();
					ViewState["LeftItems"] = items;
				}
				return items;
			}
		}

		/// <summary>数据源（DataTable、DataView 或 DataSet 的 member 表）中的项</summary>
		protected static ArrayList ReadItems(object source, string member, string valueColumn, string textColumn)
		{
			ArrayList items = new ArrayList();
			if (source is DataSet)
			{
				DataSet data = (DataSet)source;
				// An empty member name picks the first table of the DataSet.
				source = member != null && member != "" ? data.Tables[member] : data.Tables[0];
			}
			// Any other source type yields no view and so an empty list.
			DataView view = source is DataTable ? ((DataTable)source).DefaultView : source as DataView;
			if (view != null)
			{
				foreach (DataRowView row in view)
				{
					items.Add(new Pair(Convert.ToString(row[valueColumn]), Convert.ToString(row[textColumn])));
				}
			}
			return items;
		}

		/// <summary>右边各项的值，以逗号分隔</summary>
		public string GetRightValues()
		{
			string[] values = new string[rightItems.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = (string)((Pair)rightItems[i]).First;
			}
			// E.g. values "1" and "2" give "1,2"; no items give an empty string.
			return string.Join(",", values);
		}

		/// <summary>右边的项：[i, 0] 为值，[i, 1] 为文字</summary>
		public string[,] GetSelectedDataArray()
		{
			string[,] result = new string[rightItems.Count, 2];
			for (int i = 0; i < rightItems.Count; i++)
			{
				result[i, 0] = (string)((Pair)rightItems[i]).First;
				result[i, 1] = (string)((Pair)rightItems[i]).Second;
			}
			return result;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Makes sure LoadPostData is called on every postback.
			Page.RegisterRequiresPostBack(this);
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[UniqueID];
			if (posted == null)
			{
				// A missing field leaves the current right items as they are.
				return false;
			}
			rightItems = new ArrayList();
			foreach (string item in posted.Split('&'))
			{
				int equals = item.IndexOf('=');
				// Pieces with no '=' or an empty value before it are skipped; e.g. "1=A%20B&2=C"
				// gives (1, "A B") and (2, "C").
				if (equals > 0)
				{
					rightItems.Add(new Pair(HttpUtility.UrlDecode(item.Substring(0, equals)), HttpUtility.UrlDecode(item.Substring(equals + 1))));
				}
			}
			// Always false, so no change event is raised and RaisePostDataChangedEvent does
			// nothing.
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		private bool IsRight(string value)
		{
			foreach (Pair item in rightItems)
			{
				if ((string)item.First == value)
				{
					return true;
				}
			}
			return false;
		}

		protected string RightField()
		{
			StringBuilder text = new StringBuilder();
			foreach (Pair item in rightItems)
			{
				// Each value and text is encoded on its own so '&' or '=' inside them cannot break
				// the split in LoadPostData.
				text.Append(text.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode((string)item.First)).Append('=').Append(HttpUtility.UrlEncode((string)item.Second));
			}
			return text.ToString();
		}

		/// <summary>一个多选列表；左边的列表不含已选入右边的项</summary>
		protected void RenderList(HtmlTextWriter writer, string suffix, ArrayList items, bool left)
		{
			writer.Write("<select multiple size=\"16\" style=\"width:200px\" id=\"" + ClientID + suffix + "\" ondblclick=\""
				+ (left ? "HbbbPickAdd" : "HbbbPickRemove") + "('" + ClientID + "')\">");
			foreach (Pair item in items)
			{
				if (!left || !IsRight((string)item.First))
				{
					// Values and texts are HTML-encoded before being written into the option.
					writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode((string)item.First) + "\">" + HttpUtility.HtmlEncode((string)item.Second) + "</option>");
				}
			}
			writer.Write("</select>");
		}

		protected void RenderButtons(HtmlTextWriter writer)
		{
			writer.Write("<td valign=\"middle\" align=\"center\">");
			string[,] buttons = { { " > ", "HbbbPickAdd", "选入所选项" }, { ">>", "HbbbPickAddAll", "全部选入" }, { " < ", "HbbbPickRemove", "移出所选项" }, { "<<", "HbbbPickRemoveAll", "全部移出" } };
			for (int i = 0; i < 4; i++)
			{
				writer.Write("<input type=\"button\" style=\"width:40px\" value=\"" + HttpUtility.HtmlAttributeEncode(buttons[i, 0]) + "\" title=\"" + buttons[i, 2]
					+ "\" onclick=\"" + buttons[i, 1] + "('" + ClientID + "')\"><br>");
			}
			writer.Write("</td>");
		}

		protected void RenderField(HtmlTextWriter writer)
		{
			// The name is UniqueID, the key LoadPostData reads back; the id gets a _value suffix
			// for the script.
			writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" id=\"" + ClientID + "_value\" value=\"" + HttpUtility.HtmlAttributeEncode(RightField()) + "\">");
		}
	}
}
