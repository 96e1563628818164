/*
 * Shows the audit detail rows for one firm, using the template ID, period and report type that
 * AuditResult left in session and the FirmCode from the request. On the first load it fills in the
 * template name, its type and a readable period heading, then binds the first table of the detail
 * query to the grid. Rows that have data get mouse-over scripts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
namespace U8HBBB_860.HBBB.aspx.Audit
{
	/// <summary>
	/// AuditResultDetail 的摘要说明。
	/// </summary>
	public class AuditResultDetail : PageBase
	{
		protected System.Web.UI.WebControls.DataGrid DGAFResult;
		protected System.Web.UI.WebControls.Label lblPeriod;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label labSample;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlForm QueryAudit;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				// If no search was run first, DetailSampleID is missing; Convert.ToString turns
				// that into an empty string, which Convert.ToInt32 in InitSampleTypeAndName
				// rejects.
				string   sampleID = Convert.ToString(Session["DetailSampleID"]);
				string   period = Convert.ToString(Session["DetailPeriod"]);
				string reportType = Convert.ToString(Session["ReportType"]);
				string   firmCode = Request["FirmCode"];
				//初始化sample
				InitSampleTypeAndName(sampleID,period);
				AuditResultSystem auditSys =  new AuditResultSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				DataSet ds = new DataSet();
				ds = auditSys.GetAuditResultDetailData(sampleID,period,firmCode,reportType);
            
				// Only the first table of the returned set is shown.
				this.DGAFResult.DataSource = ds.Tables[0];
				this.DGAFResult.DataBind();
			}
		}

		private void InitSampleTypeAndName(string sampleID,string period)
		{
			SampleAttribSystem sampleSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleAttribData data = new SampleAttribData();
			data = sampleSys.GetSampleAttribByID(Convert.ToInt32(sampleID));
			this.labSample.Text = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SName"]);
			//时间变化
			string sType = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]) ;
			string strTemp = period;
			// The period is split on hyphens and rebuilt by type: for D, 2005-10-10 becomes year
			// 2005, month 10, day 10; Y keeps only the year; H reads month 01 as the first half
			// and any other month as the second half; M gives year and month.
			string[] strTempList = strTemp.Split(Convert.ToChar("-"));
			if(sType=="D")
			{
				//2005-10-10
				period = strTempList[0] +"年" +strTempList[1]+ "月" +strTempList[2] +"日";
		
				lblType.Text="日报";
			}
			else if(sType=="Y")
			{
				//2005
				period =strTempList[0] +"年";
				lblType.Text="年报";
			}
			else if(sType=="H")
			{
				//2005-01
				if(strTempList[1].Equals("01"))
				{
					period =strTempList[0] +"年上半年";
				}
				else
				{
					period =strTempList[0] +"年下半年";
				}
				lblType.Text="半年报";
			}
			else if(sType=="M")
			{
				//2005-0
				period =strTempList[0] +"年" +strTempList[1]+"月";
				lblType.Text="月报";
			}
			else
			{
				//2005-1//03-05
				if(strTempList[1].Equals("01"))
				{
					// Quarters are keyed by their first month (01, 04, 07, 10); any other month
					// leaves the heading as the raw period string.
					period =strTempList[0] +"年一季度";
				}
				else if(strTempList[1].Equals("04"))
				{
					period =strTempList[0] +"年二季度";
				}
				else if(strTempList[1].Equals("07"))
				{
					period =strTempList[0] +"年三季度";
				}
				else if(strTempList[1].Equals("10"))
				{
					period =strTempList[0] +"年四季度";
				}
				lblType.Text="季报";
			}
			lblPeriod.Text = period;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DGAFResult.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DGAFResult_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void DGAFResult_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			try
			{
				// Header and footer items have no DataItem, so only data rows get the MouseOver
				// and MouseLeave handlers.
				if (e.Item.DataItem != null )
				{
					e.Item.Attributes.Add("OnMouseOver", "javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave", "javascript:MouseLeave(this)");
				}
			}
			catch(Exception)
			{}
		}
	}
}
