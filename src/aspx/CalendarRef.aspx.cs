/*
 * Code-behind for a date-picking page: choosing a day in Calendar1 sends that date back to the
 * window that opened this one, then closes this one.
 */
using System;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx
{
	/// <summary>
	/// CalendarRef 的摘要说明。
	/// </summary>
	public class CalendarRef : System.Web.UI.Page
	{
        #region 控件声明
        protected System.Web.UI.WebControls.Calendar Calendar1;

		#endregion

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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.Calendar1.SelectionChanged += new System.EventHandler(this.Calendar1_SelectionChanged);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        private void Calendar1_SelectionChanged(object sender, System.EventArgs e)
        {
            // Writes script that sets window.returnValue to the date with a four-digit year, then
            // month and day, joined by hyphens, and closes the window. A page that opened this one
            // as a modal dialog receives that value.
            Response.Write("<script>window.returnValue='" + Calendar1.SelectedDate.ToString("yyyy-MM-dd") + "';window.close();</script>");
        }
    }
}
