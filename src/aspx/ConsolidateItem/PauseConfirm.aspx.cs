/*
 * Page class that attaches only an empty Page_Load, so its labels and button are rendered as the
 * markup defines them; nothing in this class sets their text or handles the button.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace U8HBBB_860.HBBB.aspx.ConsolidateItem
{
	public class PauseConfirm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label MessageTitle;
		protected System.Web.UI.WebControls.Label MessageContent;
		protected System.Web.UI.WebControls.Button BtnSave;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN:该调用是 ASP.NET Web 窗体设计器所必需的。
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
