/*
 * Static helpers for pages: reading and writing keyed values in the hidden-field XML, converting
 * between DataTable rows and XML with one attribute per column, building small script snippets,
 * and checking names and connection-string text. The hidden-field helpers share LoadDataXml and
 * FindItem, so GetValueFormXml reads back a value that SetValueToXml wrote under the same Kind,
 * Section and Key.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Xml;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Common.Util
{
	/// <summary>
	/// 页面公用函数。页面隐含域中的数据是 XML：
	/// &lt;Data&gt;&lt;Item Kind="Assistant|Event|System" Section="..." Key="..."&gt;值&lt;/Item&gt;...&lt;/Data&gt;
	/// </summary>
	public class CommonFunction
	{
		private CommonFunction()
		{
		}

		public static void SetControlShow(HtmlControl control, bool show)
		{
			if (show)
			{
				control.Style.Remove("display");
			}
			else
			{
				control.Style["display"] = "none";
			}
		}

		private static XmlDocument LoadDataXml(string xmlstr)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, external resources that the input refers to are not fetched.
			document.XmlResolver = null;
			try
			{
				document.LoadXml(xmlstr);
			}
			catch (Exception)
			{
				// Input that cannot be parsed is replaced by an empty Data root. A read then
				// returns an empty string, and a write starts a fresh document, dropping the bad
				// text.
				document.LoadXml("<Data/>");
			}
			return document;
		}

		private static XmlElement FindItem(XmlDocument document, string kind, string section, string key)
		{
			// Only direct children are searched, and the first exact, case-sensitive match wins. A
			// missing attribute reads as empty, so it matches an empty section or key.
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (item != null && item.GetAttribute("Kind") == kind && item.GetAttribute("Section") == section && item.GetAttribute("Key") == key)
				{
					return item;
				}
			}
			return null;
		}

		public static string GetValueFormXml(string xmlstr, string kind, string section, string key)
		{
			XmlElement item = FindItem(LoadDataXml(xmlstr), kind, section, key);
			return item == null ? "" : item.InnerText;
		}

		public static string SetValueToXml(string xmlstr, string kind, string section, string key, string keyValue)
		{
			XmlDocument document = LoadDataXml(xmlstr);
			XmlElement item = FindItem(document, kind, section, key);
			if (item == null)
			{
				item = document.CreateElement("Item");
				item.SetAttribute("Kind", kind);
				item.SetAttribute("Section", section);
				item.SetAttribute("Key", key);
				document.DocumentElement.AppendChild(item);
			}
			// Null is stored as empty text, and the returned string is the root element alone,
			// with no XML declaration.
			item.InnerText = keyValue == null ? "" : keyValue;
			return document.DocumentElement.OuterXml;
		}

		/// <summary>在浏览器状态栏显示当前账套</summary>
		public static string getStatusScript(string firmName)
		{
			return "<script language=\"javascript\">window.status = '" + HttpUtility.JavaScriptStringEncode("当前账套：" + firmName) + "';</script>";
		}

		/// <summary>
		/// 数据表转为 XML：&lt;rootName&gt;&lt;rowName 列1=".." 列2=".."/&gt;...&lt;/rootName&gt;，
		/// columns 为以分号分隔的列名（重复的列名只出现一次），二进制列为 Base64
		/// </summary>
		public static string ConvertDataTableToXml(DataTable table, string rootName, string rowName, string columns)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement(rootName);
			foreach (DataRow row in table.Rows)
			{
				XmlElement item = document.CreateElement(rowName);
				// Empty segments, such as the one after a trailing semicolon, are skipped. A
				// repeated name sets the same attribute again, so it appears only once.
				foreach (string column in columns.Split(';'))
				{
					if (column != "")
					{
						// A listed column that the table lacks is written from null through
						// HBBBString.ToString.
						object value = table.Columns.Contains(column) ? row[column] : null;
						item.SetAttribute(column, value is byte[] ? Convert.ToBase64String((byte[])value) : HBBBString.ToString(value));
					}
				}
				root.AppendChild(item);
			}
			return root.OuterXml;
		}

		/// <summary>
		/// ConvertDataTableToXml 的逆转换：按属性名把 columns 中的列读入新行（空值为 DBNull）；
		/// XML 或某个值不合格式时返回 false
		/// </summary>
		public static bool ConvertXmlToDataTable(DataTable table, string xml, string columns)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			try
			{
				document.LoadXml(xml);
				foreach (XmlNode node in document.DocumentElement.ChildNodes)
				{
					XmlElement item = node as XmlElement;
					if (item == null)
					{
						continue;
					}
					DataRow row = table.NewRow();
					foreach (string column in columns.Split(';'))
					{
						// Columns that are not listed, not in the table, or missing from the
						// element keep the new row's default values.
						if (column == "" || !table.Columns.Contains(column) || !item.HasAttribute(column))
						{
							continue;
						}
						string value = item.GetAttribute(column);
						Type type = table.Columns[column].DataType;
						if (type == typeof(byte[]))
						{
							row[column] = Convert.FromBase64String(value);
						}
						else if (value == "" && type != typeof(string))
						{
							row[column] = DBNull.Value;
						}
						else
						{
							// The DataTable converts the string to the column's type; a bad format
							// throws, and the method then returns false.
							row[column] = value;
						}
					}
					table.Rows.Add(row);
				}
			}
			catch (Exception)
			{
				// Rows added before the failure stay in the table.
				return false;
			}
			return true;
		}

		/// <summary>公式类型：等号右边有乘除为 M（乘除公式），否则为 A（加减公式）</summary>
		public static string GetFuncType(string formula)
		{
			// With no '=', IndexOf gives -1 and the whole formula is checked. For example, a=b*c
			// gives M, a=b+c gives A, and null gives A.
			string expression = formula == null ? "" : formula.Substring(formula.IndexOf('=') + 1);
			return expression.IndexOfAny(new char[] { '*', '/' }) >= 0 ? "M" : "A";
		}

		/// <summary>弹出资源文字的脚本</summary>
		public static string GetAlertScript(string resKey)
		{
			string text = HBBBResources.HBBBRes().HBBBResMgr.GetString(resKey);
			// If the key has no resource text, the alert shows the key itself.
			return "<script language=\"javascript\">alert('" + HttpUtility.JavaScriptStringEncode(text == null ? resKey : text) + "');</script>";
		}

		/// <summary>单位分类节点（性质 R、S、E）的图标，opened 为展开时的图标；路径相对 aspx/ 下一层的页面</summary>
		public static string GetImagePath(string nodeProperty, bool opened)
		{
			// For example, E with opened set to true gives ../../../Image/hbbb/FirmSort/E1.gif.
			return "../../../Image/hbbb/FirmSort/" + nodeProperty + (opened ? "1" : "") + ".gif";
		}

		/// <summary>连接串中的一个值加上双引号（值中的双引号写两遍），值里的分号或等号不再分出新的键</summary>
		public static string QuoteConnValue(string v)
		{
			// For example, a"b becomes "a""b".
			return "\"" + v.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>OLE DB 连接串（PROVIDER=...;DATA SOURCE=...;USER ID=...;PASSWORD=...;INITIAL CATALOG=...，键不分大小写）转为本系统的连接串</summary>
		public static string GetConnStrByOLEDBConnStr(string OLEDBConnStr)
		{
			System.Collections.Specialized.StringDictionary parts = new System.Collections.Specialized.StringDictionary();
			foreach (string part in OLEDBConnStr.Split(';'))
			{
				int index = part.IndexOf('=');
				if (index > 0)
				{
					// Each part is split at its first '=', so a value may itself contain '='.
					// StringDictionary keys ignore case, a repeated key keeps its last value, and
					// parts with no key before '=' are skipped.
					parts[part.Substring(0, index).Trim()] = part.Substring(index + 1).Trim();
				}
			}
			// An absent key reads as null and adds nothing to the string.
			return "server=" + parts["DATA SOURCE"] + "; User ID=" + parts["USER ID"] + "; Password=" + parts["PASSWORD"] + "; database=" + parts["INITIAL CATALOG"] + ";Connection Reset=FALSE";
		}

		/// <summary>名称可用：不含 &lt;&gt;,'&amp;|"/\ 和 =</summary>
		public static bool IsStrIrregular(string value)
		{
			// True means the name is usable because none of the listed characters appear; null
			// also gives true.
			return value == null || value.IndexOfAny("<>,'&|\"/\\=".ToCharArray()) < 0;
		}

		/// <summary>只有英文字母和数字（非空）</summary>
		public static bool IsStrAlphanumeric(string value)
		{
			// Allows only ASCII letters and digits; null or empty gives false.
			return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, "^[A-Za-z0-9]+$");
		}
	}
}
