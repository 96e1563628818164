/*
 * Wraps a user control's date box, four text boxes and one button, exposing each through a public
 * property so a hosting page can read or replace them. The validators, labels and table stay
 * protected. Page_Load does nothing, so every value comes from the markup, the postback, or code
 * that uses the properties.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.modules.control
{
	/// <summary>
	///		PurchaseModule 的摘要说明。
	/// </summary>
	public abstract class PurchaseModule : System.Web.UI.UserControl
	{
		protected System.Web.UI.HtmlControls.HtmlInputButton btnRef;
		protected System.Web.UI.WebControls.TextBox txtDate;
		protected System.Web.UI.WebControls.TextBox txt1;
		protected System.Web.UI.WebControls.TextBox txt2;
		protected System.Web.UI.WebControls.TextBox txt3;
		protected System.Web.UI.WebControls.TextBox txt4;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator2;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator3;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator4;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator5;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.Label lblPurchaseDay;
		protected System.Web.UI.WebControls.Label lblRate;
		protected System.Web.UI.WebControls.Label lblGB;
		protected System.Web.UI.WebControls.Label lblZBGJ;
		protected System.Web.UI.WebControls.Label lblYYGJ;
		protected System.Web.UI.WebControls.Label lblWFPLR;
		protected System.Web.UI.HtmlControls.HtmlTable Table1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		/// <summary>
		/// Each property returns its field directly; a set only replaces the field reference and
		/// does not swap the control already in the control tree.
		/// </summary>
		public TextBox PDate
		{
			get
			{
				return this.txtDate;
			}
			set
			{
				this.txtDate = value;
			}
		}
		/// <summary>
		/// PCapitalization, PCapital, PSurplus and PAllot map in order to txt1 through txt4.
		/// </summary>
		public TextBox PCapitalization
		{
			get{
				return this.txt1;
			}
			set{
				this.txt1=value;
			}
		}
		public TextBox PCapital
		{
			get{
				return this.txt2;
			}
			set{
				this.txt2=value;
			}
		}
		public TextBox PSurplus
		{
			get{
				return this.txt3;
			}
			set{
				this.txt3=value;
			}
		}
		public TextBox PAllot
		{
			get{
				return this.txt4;
			}
			set{
				this.txt4=value;
			}
		}
		/// <summary>
		/// Exposes btnRef, the only button, under the lowercase name pref.
		/// </summary>
		public HtmlInputButton pref
		{
			get{
				return this.btnRef;
			}
			set{
				this.btnRef=value;
			}
		}
        
        

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
