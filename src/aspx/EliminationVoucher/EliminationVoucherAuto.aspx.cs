/*
 * Loads the current user's consolidation work parameters on the first request. It hands the
 * sample, instance, period and identity values to SetAssistantData under the EliminationVoucher
 * group and shows only the sort name on the page itself. The parameter set must hold exactly one
 * row with a non-empty SampleID; otherwise a CommonException carrying a resource message is thrown
 * and nothing is stored.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using System.Web.UI.WebControls;
using System.Resources;
using System.Xml;
using XmlNodeType = System.Xml.XmlNodeType;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher{
	/// <summary>
	/// EliminationVoucherAuto 的摘要说明。
	/// </summary>
	public class EliminationVoucherAuto : PageBase
	{
		protected System.Web.UI.WebControls.TextBox txtCreateDate;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox txtVoucherCode;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox txtVoucherSort;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtPeriod;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtFirm;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txtUser;

		#region SystemRes
		/// <summary>
		/// Resource manager supplying the localized error texts thrown below.
		/// </summary>
		ResourceManager rm  = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		#endregion
		protected System.Web.UI.HtmlControls.HtmlForm CellForm;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.TextBox txtSortName;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{	
			if(!IsPostBack)
			{
				ConsolidateWorkParaData conData = new ConsolidateWorkParaData();
				EliminationVoucherData eliData = new EliminationVoucherData();
				string USER_CODE =GetSessionStringValue(PageBase.SESSION_USERCODE);
				string USER_NAME = GetSessionStringValue(PageBase.SESSION_USERNAME);
				string FIRM_CODE = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				string connStr = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
		
				ConsolidateWorkParaSystem conSys = new ConsolidateWorkParaSystem(connStr);
				// Work parameters are looked up by the session's user code; the connection string
				// also comes from the session.
				conData = conSys.GetConsolidateWorkParaByUserCode(USER_CODE);
				string SAMPLE_ID ="";
				string INSTANCE_ID ="";
				string During="";
				string DuringInPage ="";
				string sortName="";
				int para = conData.Tables["ConsolidateWorkPara"].Rows.Count;
				// Zero rows and several rows are both rejected, so the single row read below
				// always exists.
				if(para != 1)
				{
					CommonException ex = new CommonException();
					ex.ErrorCause = rm.GetString("Info.UserEliminationWorkParaIsNull");
					throw ex;
				}
				else
				{
					DataRow dr = conData.Tables["ConsolidateWorkPara"].Rows[0];
					SAMPLE_ID =HBBBString.ToString(dr["SampleID"]) ;
					INSTANCE_ID=HBBBString.ToString(dr["InstanceID"]);
					During=HBBBString.ToString(dr["During"]);
					DuringInPage=HBBBString.ToString(dr["DuringInPage"]);
					sortName=HBBBString.ToString(dr["SortName"]);
					// Only SampleID is checked; an empty InstanceID or period is passed on as an
					// empty string.
					if(SAMPLE_ID.Equals("") || SAMPLE_ID.Equals(null))
					{
						CommonException ex = new CommonException();
						ex.ErrorCause = rm.GetString("Error.ParaIsNull");
						throw ex;
					}
					// The sort name is the only value written to a visible control; the other
					// values go through SetAssistantData.
					txtSortName.Text = sortName;
					SetAssistantData("EliminationVoucher","SampleID",SAMPLE_ID);
					SetAssistantData("EliminationVoucher","FirmCode",FIRM_CODE);
					SetAssistantData("EliminationVoucher","UserCode",USER_CODE);
					SetAssistantData("EliminationVoucher","InstanceID",INSTANCE_ID);
					// Both period values are stored, During under the key During and DuringInPage
					// under the key DuringPage.
					SetAssistantData("EliminationVoucher","During",During);
					SetAssistantData("EliminationVoucher","DuringPage",DuringInPage);
				}					
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "EliminationVoucherWorkPara";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.ID = "PageBase";    
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
