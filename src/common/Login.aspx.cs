/*
 * Turns the server, password and account-database entries into two SQL Server connection strings
 * and keeps them in session state for the pages that follow. On the button click it builds both
 * strings, stores them along with the raw entries, then hands the request to main.aspx on the
 * server.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.common
{
	/// <summary>
	/// Login 的摘要说明。
	/// </summary>
	public class Login : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtDBServer;
		protected System.Web.UI.WebControls.TextBox txtPWD;
		protected System.Web.UI.WebControls.Button BtnOK;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox TxtAcc;
		protected System.Web.UI.WebControls.Label Label2;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		#region Web 窗体设计器生成的代码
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
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void BtnOK_Click(object sender, System.EventArgs e)
		{
			string accConnStr = "server=" + CommonFunction.QuoteConnValue(txtDBServer.Text.Trim());
			accConnStr += "; User ID=sa";
			accConnStr += "; Password=" + CommonFunction.QuoteConnValue(txtPWD.Text.Trim());
			// Copied before any database is appended, so both strings share the server and
			// credentials and differ only in their database.
			string sysConnStr = accConnStr;
			accConnStr += "; database=" + CommonFunction.QuoteConnValue(TxtAcc.Text.Trim()) + ";Connection Reset=FALSE";
			sysConnStr += "; database=UFSYSTEM;Connection Reset=FALSE";

			Session[PageBase.SESSION_ACCCONNSTR] = accConnStr;
			Session[PageBase.SESSION_SYSCONNSTR] = sysConnStr;
			
			// These copies are the trimmed text without the QuoteConnValue treatment used in the
			// connection strings.
			Session[PageBase.SESSION_DBNAME] = TxtAcc.Text.Trim();
			Session[PageBase.SESSION_SERVER] = txtDBServer.Text.Trim();

			Session[PageBase.SESSION_DBPWD] = txtPWD.Text.Trim();			
			
			// Passing true keeps the form and query-string values available to main.aspx.
			Server.Transfer("main.aspx",true);
		}
	}
}
