/*
 * Intro page of the template guide: it has no controls or logic of its own and only sets
 * FunctionCode to "Template", as the choice page does, before the base page initializes.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SelsaRo.U8.Framework.LoginContext;
using U8Login;
using System.Resources;
namespace U8HBBB_860.HBBB.aspx.Template
{
	/// <summary>
	/// TemplateIntro 的摘要说明。
	/// </summary>
	public class TemplateIntro : PageBase
	{
		

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "Template";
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
