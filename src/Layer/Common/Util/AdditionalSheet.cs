/*
 * Adds three worksheets to a SpreadsheetML workbook and describes their input cells. The
 * constructor takes the report firm list and the consolidate items, and Columns gives each sheet's
 * value columns. AddAdditionalSheets writes a header and one row per firm; GetAdditionalRefXml
 * lists one reference per firm and value column, with the cell it occupies. Both public methods
 * must receive the three names in the same order, or the references will not match the sheets.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using SELSARO.HBBB.Common.Data;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 合并样表导出到离线客户端时的往来类附表：在样表的 Excel XML 中加三个表，投资表（每个报告单位一行：持股比例、投资金额）、
	/// 内部销售表（每个报告单位一行：销售金额）和内部往来表（每个报告单位一行，每个合并项目一列），并给出各填数单元的对照。
	/// </summary>
	public class AdditionalSheet
	{
		/// <summary>
		/// Every element and every ss attribute is created in this namespace, so the sheets belong
		/// to the spreadsheet schema.
		/// </summary>
		private const string SS = "urn:schemas-microsoft-com:office:spreadsheet";

		private XmlDocument workbook;
		private DataTable firms;
		private DataTable items;

		public AdditionalSheet(XmlDocument workbook, ReportFirmListData firmList, ConsolidateItemData itemData)
		{
			this.workbook = workbook;
			firms = firmList.Tables["ReportFirmList"];
			items = itemData.Tables["ConsolidateItem"];
		}

		/// <summary>各附表的列（第三列起）：代码和标题</summary>
		private string[,] Columns(int sheet)
		{
			// Sheet 0 is the investment sheet, 1 the sales sheet, and any other index the trade
			// sheet, matching the order of the names arrays.
			if (sheet == 0)
			{
				return new string[,] { { "Rate", "持股比例" }, { "Money", "投资金额" } };
			}
			if (sheet == 1)
			{
				return new string[,] { { "Money", "销售金额" } };
			}
			// One trade column per consolidate item, in table row order. With no items, the trade
			// sheet has only the two firm columns and gets no references.
			string[,] columns = new string[items.Rows.Count, 2];
			for (int i = 0; i < items.Rows.Count; i++)
			{
				columns[i, 0] = Convert.ToString(items.Rows[i]["ConsolidateItemCode"]);
				columns[i, 1] = Convert.ToString(items.Rows[i]["ConsolidateItemName"]);
			}
			return columns;
		}

		/// <summary>第 column 列（从 0 起）第 row 行（从 1 起）的坐标，如 C2</summary>
		private static string CellCoor(int column, int row)
		{
			string letters = "";
			// Uses bijective base 26: column 2 gives C, column 25 gives Z, and column 26 gives AA
			// (n = 27 yields A, then n = 1 yields A again).
			for (int n = column + 1; n > 0; n = (n - 1) / 26)
			{
				letters = (char)('A' + (n - 1) % 26) + letters;
			}
			return letters + row;
		}

		private XmlElement Row(XmlElement table, string[] texts)
		{
			XmlElement row = (XmlElement)table.AppendChild(workbook.CreateElement("Row", SS));
			foreach (string text in texts)
			{
				XmlElement data = (XmlElement)row.AppendChild(workbook.CreateElement("Cell", SS)).AppendChild(workbook.CreateElement("Data", SS));
				data.Attributes.Append(workbook.CreateAttribute("ss", "Type", SS)).Value = "String";
				data.InnerText = text;
			}
			return row;
		}

		/// <summary>加上名为 invest、sell、trade 的三个附表，返回加过的 Excel XML</summary>
		public XmlDocument AddAdditionalSheets(string invest, string sell, string trade)
		{
			string[] names = { invest, sell, trade };
			for (int sheet = 0; sheet < names.Length; sheet++)
			{
				XmlElement worksheet = (XmlElement)workbook.DocumentElement.AppendChild(workbook.CreateElement("Worksheet", SS));
				worksheet.Attributes.Append(workbook.CreateAttribute("ss", "Name", SS)).Value = names[sheet];
				XmlElement table = (XmlElement)worksheet.AppendChild(workbook.CreateElement("Table", SS));
				string[,] columns = Columns(sheet);
				string[] header = new string[columns.GetLength(0) + 2];
				header[0] = "单位编码";
				header[1] = "单位名称";
				for (int i = 0; i < columns.GetLength(0); i++)
				{
					header[i + 2] = columns[i, 1];
				}
				Row(table, header);
				// Firm rows hold only the code and the name; the value cells are not written.
				foreach (DataRow firm in firms.Rows)
				{
					Row(table, new string[] { Convert.ToString(firm["ReportFirmCode"]), Convert.ToString(firm["ReportFirmName"]) });
				}
			}
			return workbook;
		}

		/// <summary>附表填数单元的对照：每个单元一个 AdditionalRef（Sheet、CellCoor、FirmCode、Item）</summary>
		public string GetAdditionalRefXml(string invest, string sell, string trade)
		{
			string[] names = { invest, sell, trade };
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("AdditionalRefs");
			for (int sheet = 0; sheet < names.Length; sheet++)
			{
				string[,] columns = Columns(sheet);
				for (int row = 0; row < firms.Rows.Count; row++)
				{
					for (int column = 0; column < columns.GetLength(0); column++)
					{
						XmlElement reference = (XmlElement)root.AppendChild(document.CreateElement("AdditionalRef"));
						reference.SetAttribute("Sheet", names[sheet]);
						// Value column 0 comes after the code and name columns, and firm row 0
						// comes below the header row, so the first reference of each sheet is C2.
						reference.SetAttribute("CellCoor", CellCoor(column + 2, row + 2));
						reference.SetAttribute("FirmCode", Convert.ToString(firms.Rows[row]["ReportFirmCode"]));
						reference.SetAttribute("Item", columns[column, 0]);
					}
				}
			}
			return root.OuterXml;
		}
	}
}
