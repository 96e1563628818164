/*
 * Supplies a DataGrid item template that shows one column of each bound row as a HyperLink whose
 * address is built from that row. InstantiateIn creates the link, copies Target and hooks
 * DataBinding. Bind sets the text the same way as the plain data column template, fills the
 * tooltip through BindToolTip and appends the identity columns as a query string. When Features is
 * set, Bind wraps the address in a window.open script escaped by EscapeScriptString. All per-row
 * values come from the DataRowView behind the DataGridItem.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	/// HyperLinkDataColumnTemplate 的摘要说明。
	/// 用来提供一个超链接绑定的超链接样式(文本这一级)
	/// 主要供TableCtl使用。
	///
	/// 在调用HyperLinkDataColumnTemplate时，如果有链接就需要指明哪里是超链接要显示的文字:
	/// HyperLinkDataColumnTemplate aTemplate = new HyperLinkDataColumnTemplate("~/modules/component/ModableSelect.aspx?Parameter=1");
	/// aTemplate.BindColumnCaption = aStylenameColumnCaption;
	/// aTemplate.IdentityColumnCaptions = new string[]{anIIdentityColumnCaption};
	/// </summary>
	public class HyperLinkDataColumnTemplate : System.Web.UI.Control, ITemplate
	{
		/// <summary>
		/// Bind copies this into a local, so each row starts from the same base address.
		/// </summary>
		private string NavigateUrl;//导航连接
		/// <summary>
		/// Pairs of raw text and display text: the even index is matched and the next index is
		/// shown.
		/// </summary>
		private string[] conversion;// 数据转换

		#region 自定义属性

		/// <summary>
		/// 字段格式化控制
		/// </summary>
		private string formater;
		public System.String Formater
		{
			set { formater = value; }
		}
		/// <summary>
		/// 绑定文本, bindColumnCaption 为要显示的文本
		/// 如果不加本行代码,就将显示url. 
		/// </summary>
		private string bindColumnCaption;
		public System.String BindColumnCaption
		{
			get { return bindColumnCaption; }
			set { bindColumnCaption = value; }
		}

		/// <summary>
		/// 辨认列名称
		/// </summary>
		private string identityColumnCaption;
		/// <summary>
		/// When set it takes priority, and IdentityColumnCaptions is ignored.
		/// </summary>
		public System.String IdentityColumnCaption
		{
			get { return identityColumnCaption; }
			set { identityColumnCaption = value; }
		}

		/// <summary>
		/// 辨认列名称数组
		/// </summary>
		private string[] identityColumnCaptions;
		/// <summary>
		/// Each name becomes a query argument in order; the array must hold at least one name.
		/// </summary>
		public System.String[] IdentityColumnCaptions
		{
			get { return identityColumnCaptions; }
			set { identityColumnCaptions = value; }
		}

		/// <summary>
		/// 追加的参数
		/// </summary>
		private string appendArgument;
		/// <summary>
		/// Appended as written after '&amp;' only when an identity column is set; without one it is
		/// dropped.
		/// </summary>
		public System.String AppendArgument
		{
			get { return appendArgument; }
			set { appendArgument = value; }
		}

		/// <summary>
		/// 在超链接上显示的提示
		/// </summary>
		private string toolTipBindString;
		public System.String ToolTipBindString
		{
			get { return toolTipBindString; }
			set { toolTipBindString = value; }
		}

		/// <summary>
		/// 转到目标界面，一般为_blank（新建一个页面）
		/// </summary>
		private string target;
		public System.String Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// 不为空时用新窗口打开,features为窗口参数
		/// </summary>
		private string features;

		/// <summary>
		/// Window feature string passed to window.open as it is; any non-null value switches the
		/// link to script.
		/// </summary>
		public System.String Features
		{
			get { return features; }
			set { features = value; }
		}

		#endregion

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="NavigateUrl">导航连接</param>
		public HyperLinkDataColumnTemplate(string NavigateUrl)
		{
			this.NavigateUrl = NavigateUrl;
		}

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="NavigateUrl">导航连接</param>
		/// <param name="conversion">转换数组</param>
		public HyperLinkDataColumnTemplate(string NavigateUrl, string[] conversion)
		{
			this.NavigateUrl = NavigateUrl;
			this.conversion = conversion;
		}

		/// <summary>
		/// 实例话模版
		/// </summary>
		/// <param name="container"></param>
		public void InstantiateIn(System.Web.UI.Control container)
		{
			HyperLink aLink = new HyperLink();
			aLink.ID = bindColumnCaption;
			// Target is read when the control is created, so it must be set before the grid
			// instantiates the template; Bind may clear it again.
			aLink.Target = target;
			aLink.DataBinding += new EventHandler(this.Bind);
			container.Controls.Add(aLink);
		}

		/// <summary>
		/// 绑定数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Bind(object sender, EventArgs e) 
		{
			HyperLink aLink = (HyperLink)sender;
			DataGridItem container = (DataGridItem)aLink.NamingContainer;
			string aNavigateUrl = NavigateUrl;
			string aString = this.TypeToString(((DataRowView)container.DataItem)[bindColumnCaption]);
			
			if (toolTipBindString != null)
			{
				aLink.ToolTip = BindToolTip(toolTipBindString, container);
			}

			if (conversion == null)
			{
				aLink.Text = System.Web.HttpUtility.HtmlEncode(aString);
			}
			else
			{
				// Every pair is checked and the last match wins; with no match the link text stays
				// unset.
				for (int i = 0; i < conversion.Length; i += 2)
				{
					if (conversion[i].Equals(aString))
					{
						aLink.Text = conversion[i + 1];
					}
				}
			}

			if (identityColumnCaption != null)
			{
				// Identity values are URL encoded before they are appended to the query.
				string identityValue = System.Web.HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaption].ToString());
				// Only the value is URL-encoded and the column name goes in as written, so with
				// base a.aspx, column Id and value 5 the result is a.aspx?Id=5.
				aNavigateUrl = aNavigateUrl + "?" + identityColumnCaption + "=" + identityValue;

				if (appendArgument != null)
				{
					aNavigateUrl = aNavigateUrl + "&" + appendArgument;
				}
			}
			else
			{
				if (identityColumnCaptions != null)
				{
					string identityValue = System.Web.HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaptions[0]].ToString());
					// The first name starts the query with '?' and the rest add '&name=value',
					// e.g. a.aspx?Id=5&Type=2.
					aNavigateUrl = aNavigateUrl + "?" + identityColumnCaptions[0] + "=" + identityValue;

					for (int i = 1; i < identityColumnCaptions.Length; i++)
					{
						identityValue = System.Web.HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaptions[i]].ToString());
						aNavigateUrl = aNavigateUrl + "&" + identityColumnCaptions[i] + "=" + identityValue;
					}

					if (appendArgument != null)
					{
						aNavigateUrl = aNavigateUrl + "&" + appendArgument;
					}
				}
			}

			// With Features set the link opens a new window through script, run in this page: the
			// link has no target then.
			if (Features != null)
			{
				aLink.Target = null;
				aNavigateUrl = "javascript:window.open('" + EscapeScriptString(aNavigateUrl) + "','_blank','" + features +"');";
			}

			aLink.NavigateUrl = aNavigateUrl;
		}

		private static string EscapeScriptString(string value)
		{
			if (value == null)
			{
				return value;
			}
			System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '\\' || c == '\'' || c == '"' || c == '%' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
				{
					builder.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// 绑定提示
		/// </summary>
		/// <param name="toolTipBindString"></param>
		/// <param name="container"></param>
		/// <returns></returns>
		private string BindToolTip(string toolTipBindString, DataGridItem container)
		{
			// Even '%' segments stay literal and odd non-empty ones become the column value: "Id
			// %v%" splits into three parts and gives "Id " + value.
			string aString = "";
			string tempString = toolTipBindString;
			string[] aStringArray = tempString.Split('%');

			if (aStringArray.Length % 2 != 1)
			{
				for (int i = 0; i < aStringArray.Length; i += 2)
				{
					if (aStringArray[i] != "")
					{
						aString = aString + aStringArray[i];
					}
					if (aStringArray[i + 1] != "")
					{
						aString = aString + TypeToString(((DataRowView)container.DataItem)[this.bindColumnCaption]);
					}
				}
			}
			else
			{
				for (int i = 0; i < aStringArray.Length - 1; i += 2)
				{
					if (aStringArray[i] != "")
					{
						aString = aString + aStringArray[i];
					}
					if (aStringArray[i + 1] != "")
					{
						aString = aString + TypeToString(((DataRowView)container.DataItem)[bindColumnCaption]);
					}
				}

				aString = aString + aStringArray[aStringArray.Length - 1];
			}

			return aString;
		}

		/// <summary>
		/// obj转化为string类型
		/// </summary>
		/// <param name="obj">需转化的对象</param>
		/// <returns>转化后的字符</returns>
        private string TypeToString(object obj)
		{
			// obj must not be null; unlike the plain data column template, doubles get no currency
			// formatting here.
			if (obj.GetType().Equals(typeof(byte[])))
			{
				return System.Convert.ToBase64String((byte[])obj);
			}
			
			if (formater != null)
			{
				return System.String.Format(formater, obj);
			}

			return obj.ToString();
		}

	}
}
