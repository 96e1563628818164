using System;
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
			document.XmlResolver = null;
			try
			{
				document.LoadXml(xmlstr);
			}
			catch (Exception)
			{
				document.LoadXml("<Data/>");
			}
			return document;
		}

		private static XmlElement FindItem(XmlDocument document, string kind, string section, string key)
		{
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
			item.InnerText = keyValue == null ? "" : keyValue;
			return document.DocumentElement.OuterXml;
		}

		/// <summary>在浏览器状态栏显示当前账套</summary>
		public static string getStatusScript(string firmName)
		{
			return "<script language=\"javascript\">window.status = '" + HttpUtility.JavaScriptStringEncode("当前账套：" + firmName) + "';</script>";
		}

		/// <summary>弹出资源文字的脚本</summary>
		public static string GetAlertScript(string resKey)
		{
			string text = HBBBResources.HBBBRes().HBBBResMgr.GetString(resKey);
			return "<script language=\"javascript\">alert('" + HttpUtility.JavaScriptStringEncode(text == null ? resKey : text) + "');</script>";
		}

		/// <summary>单位分类节点（性质 R、S、E）的图标，opened 为展开时的图标；路径相对 aspx/ 下一层的页面</summary>
		public static string GetImagePath(string nodeProperty, bool opened)
		{
			return "../../../Image/hbbb/FirmSort/" + nodeProperty + (opened ? "1" : "") + ".gif";
		}
	}
}
