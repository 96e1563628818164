/*
 * Writes the title, the captions and the table rows into one HTML table, which Excel opens as a
 * sheet. Cell j of a row comes from table column j by position, not by name.
 */
using System;
using System.Data;
using System.Text;
using System.Web;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 把一个表导出为 Excel 能打开的 HTML 表格：标题行 TitleHead，列头 captions（依次对应表的列），至多 MaxRecords 行。
	/// </summary>
	public class ExcelHelper
	{
		private string[] captions;
		private DataTable table;

		public string TitleHead = "";
		public int MaxRecords = int.MaxValue;

		public ExcelHelper(string[] captions, DataTable table)
		{
			this.captions = captions;
			this.table = table;
		}

		/// <summary>HTML 文本（UTF-8）</summary>
		public string Export()
		{
			StringBuilder html = new StringBuilder();
			html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>");
			html.Append("<table border=\"1\"><tr><td colspan=\"").Append(captions.Length).Append("\">").Append(TitleHead).Append("</td></tr><tr>");
			foreach (string caption in captions)
			{
				html.Append("<th>").Append(HttpUtility.HtmlEncode(caption)).Append("</th>");
			}
			html.Append("</tr>");
			// MaxRecords caps the number of rows. Columns stop at whichever is shorter: captions
			// or the table's columns.
			for (int i = 0; i < table.Rows.Count && i < MaxRecords; i++)
			{
				html.Append("<tr>");
				for (int j = 0; j < captions.Length && j < table.Columns.Count; j++)
				{
					// mso-number-format @ makes Excel treat each cell as text, so codes such as
					// 001 keep their leading zeros. Null and DBNull become empty cells.
					html.Append("<td style=\"mso-number-format:'\\@'\">").Append(HttpUtility.HtmlEncode(HBBBString.ToString(table.Rows[i][j]))).Append("</td>");
				}
				html.Append("</tr>");
			}
			html.Append("</table></body></html>");
			return html.ToString();
		}
	}
}
