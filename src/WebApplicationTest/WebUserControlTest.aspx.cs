/*
 * Test page for the period control: on first load it names the control and sets its sample type to
 * M; the button reads the returned period and shows it, or a range message when the control
 * returns an empty string.
 */
namespace WebApplicationTest
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using SELSARO.HBBB.Web.modules.component;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		// 定义控件
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox txtResult;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl myPeriod1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!IsPostBack) 
			{
				// UCSelfName is given the same text as this field's name.
				myPeriod1.UCSelfName = "myPeriod1";
				myPeriod1.SampleType = "M";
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			string wSelectedYear = myPeriod1.ReturnPeriod;
			// An empty ReturnPeriod is treated as an invalid entry.
			if (wSelectedYear!="")
				txtResult.Text = "正确的期间值为：" + wSelectedYear ;
			else 
				txtResult.Text = "请输入1900年到2050年之间的会计期间！";
		}
	}
}
