/*
 * Supplies a DataGrid item template that shows one column of each bound row in a Label.
 * InstantiateIn creates the Label with BindColumnCaption as its ID and hooks its DataBinding
 * event. When the grid binds a row, Bind reads that column from the row's DataRowView and turns it
 * into text with ToString. It then either HTML-encodes the text or maps it through the conversion
 * pairs, and BindToolTip builds an optional tooltip from the same value.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	/// DataColumnTemplate 的摘要说明。
	/// 一个简单的数据列模版，只有一个文本显示框。外部要用到这个类，必须把Control类包含进去。
	/// 主要供TableCtl使用。
	/// </summary>
	public class DataColumnTemplate : System.Web.UI.Control, ITemplate
	{
		#region 自定义属性

		private string bindColumnCaption;
		public System.String BindColumnCaption
		{
			get { return bindColumnCaption; }
			set { bindColumnCaption = value; }
		}

		/// <summary>
		/// 在文本框上显示的提示
		/// </summary>
		private string toolTipBindString;
		public System.String ToolTipBindString
		{
			get { return toolTipBindString; }
			set { toolTipBindString = value; }
		}

		/// <summary>
		/// Has no getter; it is used only for values that are neither byte arrays nor doubles.
		/// </summary>
		private string formater;
		/// <summary>
		/// 字段格式化控制
		/// </summary>
		public System.String Formater
		{
			set { formater = value; }
		}

		#endregion

		//数据转换数组
		private string[] conversion = null;


		/// <summary>
		/// 构造器
		/// </summary>
		public DataColumnTemplate()
		{

		}

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="conversion">数据转换数组</param>
		public DataColumnTemplate(string[] conversion)
		{
			// Entries come in pairs: an even index holds the raw text to match, the next index
			// holds the text shown instead.
			this.conversion = conversion;
		}

		/// <summary>
		/// 实例化模版
		/// </summary>
		/// <param name="container"></param>
		public void InstantiateIn(System.Web.UI.Control container)
		{
			Label defaultLabel = new Label();
			defaultLabel.ID = bindColumnCaption;

			defaultLabel.DataBinding += new EventHandler(this.Bind);
			container.Controls.Add(defaultLabel);
		}

		/// <summary>
		/// 绑定数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Bind(object sender, EventArgs e) 
		{
			Label defaultLabel = (Label)sender;
			DataGridItem container = (DataGridItem)defaultLabel.NamingContainer;
			// NamingContainer must be a DataGridItem and DataItem a DataRowView, as they are when
			// the grid is bound to a DataView, DataTable or DataSet.
			string aString = this.ToString(((DataRowView)container.DataItem)[bindColumnCaption]);

			if (toolTipBindString != null)
			{
				defaultLabel.ToolTip = BindToolTip(toolTipBindString, container);
			}

			if (conversion == null)
			{
				defaultLabel.Text = System.Web.HttpUtility.HtmlEncode(aString);
				return;
			}

			// Every pair is checked and the last match wins, so {"0","No","1","Yes"} turns "1"
			// into "Yes"; with no match the Label text stays empty.
			for (int i = 0; i < conversion.Length; i += 2)
			{
				if (conversion[i].Equals(aString))
				{
					defaultLabel.Text = conversion[i + 1];
				}
			}
		}
		
		/// <summary>
		/// 数据绑定, 主要用于提示
		/// 用%号改变提示文本，&lt%abc%%c&d%&gt
		/// </summary>
		/// <param name="toolTipBindString"></param>
		/// <param name="container"></param>
		/// <returns></returns>
		private string BindToolTip(string toolTipBindString, DataGridItem container)
		{
			// Even '%' segments stay literal and odd non-empty ones become the column value,
			// whatever they say: "Code %x% ok" gives "Code " + value + " ok", while "%%" adds
			// nothing.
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
						aString = aString + ToString(((DataRowView)container.DataItem)[bindColumnCaption]);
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
						aString = aString + ToString(((DataRowView)container.DataItem)[bindColumnCaption]);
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
		private string ToString(object obj)
		{
			if (obj.GetType().Equals(typeof(byte[])))
			{
				return System.Convert.ToBase64String((byte[])obj);
			}

			if (obj.GetType().Equals(typeof(Double)))
			{
				// Doubles use the current culture's currency format with its symbol stripped, e.g.
				// 1234.5 under en-US gives "$1,234.50", then "1,234.50".
				return System.String.Format("{0:C}", System.Convert.ToDouble(obj)).Replace(System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol, "");
			}
			
			if (formater != null)
			{
				return System.String.Format(formater, obj);
			}

			return obj.ToString();
		}

	}
}
