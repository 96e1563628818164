/*
 * Entry page that seeds the session. On every load it sets a demo user code, name and admin flag,
 * overwriting earlier values. When no account connection string is held yet, it derives one from
 * the configured connection string, together with the server, password, database name and a system
 * connection string.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common;

namespace SELSARO.HBBB.Web.common
{
	/// <summary>
	/// main 的摘要说明。
	/// </summary>
	public class main : System.Web.UI.Page
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
            Session[PageBase.SESSION_USERCODE] = "demo";
			Session[PageBase.SESSION_USERNAME] = "demoname";
            Session[PageBase.SESSION_ISADMIN] = "-1";
			//为测试而添加		
			if(Session[PageBase.SESSION_ACCCONNSTR] == null)
			{
				string s = HBBBConfiguration.ConnectionString;
				string dbName,server,pwd;
				// Each value is the text between its key and the next semicolon; for
				// server=h;database=d;Password=p; this gives h, p and d. Keys match
				// case-sensitively and each value needs a trailing semicolon.
				int at = s.IndexOf("server=",0) + 7;
				int td = s.IndexOf(";", at);
				server = s.Substring(at,td-at);
				at = s.IndexOf("Password=",0) + 9;
				td = s.IndexOf(";", at);
				pwd = s.Substring(at,td-at);
				at = s.IndexOf("database=",0) + 9;
				td = s.IndexOf(";", at);
				dbName = s.Substring(at,td-at);

				Session[PageBase.SESSION_ACCCONNSTR] = s;
				// Replace swaps every occurrence of the database name anywhere in the string, not
				// only the database key's value, to point at ufsystem.
				Session[PageBase.SESSION_SYSCONNSTR] = s.Replace(dbName,"ufsystem");
				
				Session[PageBase.SESSION_DBNAME] = dbName;
				Session[PageBase.SESSION_SERVER] = server;
				Session[PageBase.SESSION_DBPWD] = pwd;
			}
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
