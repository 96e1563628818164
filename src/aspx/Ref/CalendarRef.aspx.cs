using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Ref
{
	/// <summary>
	/// Summary description for CalendarRef.
	/// </summary>
	public class CalendarRef : System.Web.UI.Page
	{
		#region 页面控件

		protected System.Web.UI.WebControls.Calendar Calendar1;


		#endregion

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Calendar1.SelectionChanged += new System.EventHandler(this.Calendar1_SelectionChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region
		private void Calendar1_SelectionChanged(object sender, System.EventArgs e)
		{
			// The chosen date is handed back to the opener through window.returnValue and the
			// window then closes. The yyyy-MM-dd format matches the date text the purchase pages
			// use.
			Response.Write("<script>window.returnValue='"+Calendar1.SelectedDate.ToString("yyyy-MM-dd")+"';window.close();</script>");
		}

		#endregion

	}
}
