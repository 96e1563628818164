/*
 * Supplies a Label-based DataGrid item template whose conversions are objects with Value and
 * DisplayValue, with no tooltip and no currency formatting of doubles. InstantiateIn adds a Label
 * whose DataBinding event runs Bind. Bind formats the row's column and then either HTML-encodes it
 * or maps it through the first matching conversion.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	/// DataColumnTemplate2 的摘要说明。
	/// 一个简单的数据列模版，只有一个文本显示框。外部要用到这个类，必须把Control类包含进去。
	/// 主要供TableCtl使用。
	/// </summary>
	public class DataColumnTemplate2 : System.Web.UI.Control, ITemplate
	{
		#region 自定义属性

		private string bindColumnCaption;
		public System.String BindColumnCaption
		{
			get { return bindColumnCaption; }
			set { bindColumnCaption = value; }
		}

		private string formater;
		/// <summary>
		/// 字段格式化控制
		/// </summary>
		public System.String Formater
		{
			set { formater = value; }
		}


        //数据转换数组
        private Conversion[] conversions = null;

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="Conversions">数据转换数组</param>
		public DataColumnTemplate2(Conversion[] Conversions)
		{
			// Passing null makes Bind show the HTML-encoded value instead of mapping it.
			this.conversions = Conversions;
		}

		#endregion


		/// <summary>
		/// 实例化模版
		/// </summary>
		/// <param name="container"></param>
		public void InstantiateIn(System.Web.UI.Control container)
		{
			Label defaultLabel = new Label();
			defaultLabel.ID = bindColumnCaption;
            defaultLabel.DataBinding += new EventHandler(Bind);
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
			string aString = ToString(((DataRowView)container.DataItem)[bindColumnCaption]);
            

            if (conversions == null)
			{
				defaultLabel.Text = System.Web.HttpUtility.HtmlEncode(aString);
                return;
			}

			// The first entry whose Value equals the formatted text sets the Label and ends the
			// loop; with no match the Label text stays empty.
			for (int i = 0; i < conversions.Length; i++)
			{
				if (conversions[i].Value.Equals(aString))
				{
					defaultLabel.Text = conversions[i].DisplayValue;
                    return;
				}
			}
		}
		

		/// <summary>
		/// obj转化为string类型
		/// </summary>
		/// <param name="obj">需转化的对象</param>
		/// <returns>转化后的字符</returns>
		private string ToString(object obj)
		{
			// obj must not be null; byte arrays become Base64, and the format string, if set,
			// applies to everything else.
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
