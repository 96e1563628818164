// Stand-in for the spreadsheet-file COM wrapper CellWrapLib: SaveToExcelXML converts a cell file of the
// spreadsheet control to an Excel XML (SpreadsheetML) workbook. The control's own file format cannot be
// read here: a file that already holds a SpreadsheetML workbook is returned as it is, any other gives an
// empty workbook with one sheet. Only the members the code calls.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace CellWrapLib
{
	public class CellWrapClass
	{
		private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

		/// <summary>The cell file fileName (a Windows path may use backslashes) as Excel XML.</summary>
		public string SaveToExcelXML(string fileName)
		{
			byte[] content = File.ReadAllBytes(fileName.Replace('\\', Path.DirectorySeparatorChar));
			try
			{
				XmlDocument workbook = new XmlDocument();
				workbook.XmlResolver = null;
				workbook.LoadXml(Encoding.UTF8.GetString(content).TrimStart('\uFEFF'));
				if (workbook.DocumentElement.LocalName == "Workbook" && workbook.DocumentElement.NamespaceURI == SpreadsheetNamespace)
				{
					return workbook.OuterXml;
				}
			}
			catch (XmlException)
			{
			}
			return "<?xml version=\"1.0\"?><?mso-application progid=\"Excel.Sheet\"?>" +
				"<Workbook xmlns=\"" + SpreadsheetNamespace + "\" xmlns:ss=\"" + SpreadsheetNamespace + "\">" +
				"<Worksheet ss:Name=\"Sheet1\"><Table /></Worksheet></Workbook>";
		}
	}
}
