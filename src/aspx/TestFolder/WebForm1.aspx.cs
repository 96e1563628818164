/*
 * Test page for the TreeListSelect control and a web service call. On first load it binds all
 * firms to the control's left list, showing cComAbbName with cComCode as the value. One button
 * shows the right-side values and the selected pairs as a comma list; the other passes two text
 * boxes to GetSampleFormatlist and shows the reply.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.WebControls;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.TestFolder
{
	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Label1;
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeListSelect1;
		protected System.Web.UI.WebControls.TextBox TextBox5;
		protected System.Web.UI.WebControls.TextBox TextBox4;
		protected System.Web.UI.WebControls.TextBox TextBox3;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Label Label2;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if( !this.Page.IsPostBack )
			{
				InitTreeView();
			}
		}

		/// <summary>
		/// Copies the rows visible in the view, in the view's sort and filter order, into a new
		/// table; columns are added by name only, so they are string columns and every value is
		/// stored as text.
		/// </summary>
		public DataTable ConvertDataViewToDataTable(DataView view)
		{
			DataTable dt = new DataTable();
			int rowCount; rowCount = view.Count;
			int columnCount = view.Table.Columns.Count;
			for(int i = 0; i < columnCount; i++)
			{
				dt.Columns.Add(view.Table.Columns[i].ColumnName);
			}
			for(int i = 0; i < rowCount; i++)
			{
				DataRow dr = dt.NewRow();
				for(int j = 0; j < columnCount; j++)
				{
					dr[j] = view[i][j];
				}
				dt.Rows.Add(dr);
			}
			return dt;
		}

		private void InitTreeView()
		{
			SELSARO.HBBB.BusinessFacade.FirmSystem firmSystem = new FirmSystem(HBBBConfiguration.ConnectionString);
			FirmData firmData = firmSystem.GetAllFirms();
			DataView dvFirmList = new DataView(firmData.Tables[0]);
			dvFirmList.Sort = "cComCode desc";
			TreeListSelect1.DataLeftListText  = "cComAbbName";
			TreeListSelect1.DataLeftListValue = "cComCode";
			TreeListSelect1.DataSourceLeftList = firmData.Tables[0];
			TreeListSelect1.DataBind();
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			Label1.Text = TreeListSelect1.GetRightValues();

			string[,] strData = TreeListSelect1.GetSelectedDataArray();
			string s = "";
			// GetLength(0) counts the selected rows; the first row is written without a leading
			// comma, so rows (A,a) and (B,b) give A,a,B,b and no rows give an empty label.
			int len = strData.GetLength(0);
			if ( len > 0 )
			{
				s = strData[0,0] + "," + strData[0,1];
			}
			for ( int i=1;i<len ;i++)
			{
				s = s + "," + strData[i,0] + "," + strData[i,1];
			}
			Label2.Text = s;
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			// A new client is created on each click, and the call runs synchronously inside the
			// postback.
			U8HBBB_860.HBBB.service.HBBBClient svr = new U8HBBB_860.HBBB.service.HBBBClient();
			TextBox1.Text  = svr.GetSampleFormatlist(TextBox4.Text,TextBox5.Text);
		}
		
	}
}
