/*
 * DataBind fills the left list, kept in view state, from both tables and resets the right list to
 * the right table's items; Render then draws both lists, the move buttons and the hidden field
 * through the SelectControl helpers.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace SELSARO.HBBB.WebControls
{
	/// <summary>
	/// 两个列表框：左边是可选的项（DataSource 的 DataLeftBoxMember 表），右边是选中的项
	/// （开始时为 DataRightBoxMember 表的项）。项可在两边之间移动。
	/// </summary>
	public class DualListBox : SelectControl
	{
		public object DataSource;
		public string DataLeftBoxMember;
		public string DataLeftBoxText;
		public string DataLeftBoxValue;
		public string DataRightBoxMember;
		public string DataRightBoxText;
		public string DataRightBoxValue;

		public override void DataBind()
		{
			base.DataBind();
			ArrayList left = LeftItems;
			left.Clear();
			rightItems = new ArrayList();
			// A null value column skips that table entirely.
			if (DataLeftBoxValue != null)
			{
				left.AddRange(ReadItems(DataSource, DataLeftBoxMember, DataLeftBoxValue, DataLeftBoxText));
			}
			if (DataRightBoxValue != null)
			{
				rightItems = ReadItems(DataSource, DataRightBoxMember, DataRightBoxValue, DataRightBoxText);
				// Right items are also kept on the left so moving one back finds it there;
				// RenderList hides left items whose value is on the right.
				left.AddRange(rightItems);
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<table cellspacing=\"0\" cellpadding=\"3\" border=\"0\" id=\"" + ClientID + "\"><tr><td valign=\"top\">");
			RenderList(writer, "_left", LeftItems, true);
			writer.Write("</td>");
			RenderButtons(writer);
			writer.Write("<td valign=\"top\">");
			RenderList(writer, "_right", rightItems, false);
			writer.Write("</td></tr></table>");
			RenderField(writer);
		}
	}
}
