/*
 * Shows the function menu as a tree: on every load the page reads all rows of HB_FuncInfo ordered
 * by funcOrder through FuncAccess. It then hands the FuncInfo table to a dataset-driven builder
 * that links rows by FuncID and FatherId and fills TreeView1. The system connection string must
 * already be in session, as main sets it.
 */
using System;
using System.Data;
using MySqlConnector;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web
{
	/// <summary>
	/// FuncTree 的摘要说明。
	/// </summary>
	public class FuncTree : System.Web.UI.Page
	{
		protected Microsoft.Web.UI.WebControls.TreeView TreeView1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			InitializeTree();
		}

		private void InitializeTree()
		{
			// ToString on the session entry throws when the system connection string is absent, so
			// this page needs a session prepared beforehand.
			FuncAccess ac = new FuncAccess(Session[common.PageBase.SESSION_SYSCONNSTR].ToString());
			FuncData funcs;
			funcs = ac.GetFuncs();

			TreeViewBuilderByDataSet tb = new TreeViewBuilderByDataSet();
			tb.DT = funcs.Tables["FuncInfo"];
			tb.NodeIdColumn = "FuncID";
			tb.NodeTextColumn = new ShowManagerSimple("FuncName");
			tb.NodeUrlColumn = "FuncUrl";
			tb.ParentNodeIdColumn = "FatherId";
			tb.RootTag = null;
			tb.NodeTargetColumn = "FuncTarget";
			tb.Build(TreeView1);
			// Applied after Build so it acts on the nodes just created.
			TreeView1.ExpandLevel = 1;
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

	/// <summary>
	/// 作用：
	/// 		用于获取功能数据
	/// 功能定义类
	/// </summary>
	public class FuncAccess
	{
		private const string USER_CODE = "@UserCode";
		private MySqlConnection connection;
		private MySqlDataAdapter sqlDataAdapter;
		private MySqlCommand  sqlCommand;
		
		public FuncAccess(string AccConnStr)
		{
			connection = new MySqlConnection(AccConnStr);
		}


		public FuncData GetFuncs()
		{
			sqlCommand  = new MySqlCommand("select * from HB_FuncInfo order by funcOrder",connection);
			sqlCommand.CommandType = CommandType.Text;
			sqlDataAdapter = new MySqlDataAdapter();
			sqlDataAdapter.SelectCommand = sqlCommand;
			FuncData funcs = new FuncData();
			try
			{
				// Fill opens the closed connection itself and closes it again; if the query fails,
				// the exception is swallowed and the caller gets whatever Fill had loaded,
				// possibly no rows, instead of an error.
				sqlDataAdapter.Fill(funcs.Tables["FuncInfo"]);
			}
			catch(Exception)
			{
				if (sqlCommand.Connection.State != ConnectionState.Closed)
					sqlCommand.Connection.Close();
			}
			finally
			{
				if (sqlCommand.Connection.State != ConnectionState.Closed)
					sqlCommand.Connection.Close();
			}
			return funcs;
		}
	}
}
