/*
 * An empty page whose OnInit sets FunctionCode to "FetchParameter" before base initialization, and
 * whose wired Load handler does nothing.
 */
namespace U8Fetch
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class WebFetchParameter : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.Label Label2;

		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "FetchParameter";
			InitializeComponent();

			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.ID = "WebFetchParameter";
			this.Load += new System.EventHandler(this.Page_Load);
		}
    }
}
