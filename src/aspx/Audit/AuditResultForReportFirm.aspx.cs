/*
 * Audits one sample report for the session's own firm and shows the outcome. Page_Load reads
 * SampleID, StateStamp, SurfaceID and DealType from the request and asks whether the sample must
 * be audited. It then runs the audit, records the resulting report state through ReportStateSystem
 * and binds the failed formulas to DGAFResult. DealType "R" means the report is also submitted
 * when the audit passes. When DealType is "R" and the sample needs no audit, the state is set
 * straight to submitted and the user is redirected before any audit runs. RedirectForm, used on
 * that path and by btnClose, returns the user to the period report list for the same sample.
 */
using System;
using System.Data;
using System.Web.UI;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using System.Resources;


namespace SELSARO.HBBB.Web.aspx.Audit
{
	public class AuditResultForReportFirm : PageBase
	{
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labSample;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.DataGrid DGAFResult;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Button btnClose;
		protected System.Web.UI.WebControls.Label AuditResultTitle;
		protected System.Web.UI.WebControls.Label lblPeriod;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!Page.IsPostBack)
			{
                HBBB.BusinessFacade.AuditResultSystem auditResultSystem = new HBBB.BusinessFacade.AuditResultSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				HBBB.BusinessFacade.AuditFormulaDefineSystem auditFormulaDefine = new HBBB.BusinessFacade.AuditFormulaDefineSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				HBBB.Common.Data.AuditFormulaData afd = new HBBB.Common.Data.AuditFormulaData();
				
				// The audit runs over a one-element list holding only the firm code stored in the
				// session.
				string[] reportFirmCodeList = new string [] {GetSessionStringValue(PageBase.SESSION_FIRMCODE)};
				string sampleID = Request["SampleID"]; //报表主题
				string stateStamp = Request["StateStamp"];
				string surfaceID = Request["SurfaceID"]; 
				string dealtype = Request["DealType"];

                // mustAudit is compared with "N" below, and any other value sends the report
                // through the audit path.
                string mustAudit = new HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrieveIsMustAudit(sampleID, reportFirmCodeList[0]);
				//根据报表主题,表格界面ID等参数调用审核函数得到审核结果
				if(mustAudit.Equals("N") && dealtype.Equals("R") ) //如果不需要审核并且是直接上报
				{
					string state = "3";  //已上报
					new HBBB.BusinessFacade.ReportStateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).setState(sampleID, surfaceID, state, stateStamp);
					// Response.Redirect with a single argument ends the response, so the audit
					// below does not run on this path.
					RedirectForm();
				}
				InitSampleType(sampleID);
			
				//得到当前单位的上报期间
				string period = new HBBB.BusinessFacade.ReportSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)).RetrievePeriod(sampleID,surfaceID);
				
				lblPeriod.Text = period;

				// Report type "0" and an empty last argument are passed, and DealType is forwarded
				// as received.
				string auditInfor = auditResultSystem.ExecAudit( sampleID, period, "0", reportFirmCodeList, dealtype ,"");
				
				// The audit result is read as a comma-separated string whose last entry is "True"
				// when the audit passed. For example, "12,15,False" splits into three entries, and
				// the last one, "False", selects a failure branch below.
				string [] mblResult = auditInfor.Split(Convert.ToChar(",",System.Globalization.CultureInfo.InvariantCulture));
				
				//得到未通过的审核公式
				if(!auditInfor.Equals("True"))
				{
					// Everything before the last comma is taken as the list of failed formula IDs:
					// with "12,15,False" that is "12,15", and those formulas are loaded for the
					// grid. When the result is exactly "True", afd stays the instance created
					// above.
					afd = auditFormulaDefine.GetAuditFormulaDataByIDList(auditInfor.Substring(0, auditInfor.LastIndexOf(",")) );
				}
				
				// This one instance is used by all the outcome branches below.
				HBBB.BusinessFacade.ReportStateSystem reportState = new HBBB.BusinessFacade.ReportStateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				
				//如果审核通过( 1)审核，状态为"1";2)上报，状态为"3"
				
				if(mblResult[mblResult.Length-1].Equals("True"))
				{
					AuditResultTitle.Text = "审核通过！";
					if(dealtype.Equals("R"))  //如果传过来的参数是R,需要上报
					{
						AuditResultTitle.Text = "审核通过！上报成功";
						string state = "3";  //已上报
						// A false return is shown to the user as a concurrency conflict on the
						// state, and the update is not retried.
						bool successFlag = reportState.setState(sampleID,surfaceID,state,stateStamp); 
						if(!successFlag){
							AuditResultTitle.Text = "审核通过！但设置状态的时候发生并发冲突，请重新执行上报操作！";
						}
					} 
					else
					{
						string state = "1";  //已审核通过
						bool successFlag = reportState.setState(sampleID,surfaceID,state,stateStamp); 
						if(!successFlag){
							AuditResultTitle.Text = "审核通过！但设置状态的时候发生并发冲突，请重新执行审核操作！";
						}
					}
				}else if(mustAudit.Equals("N") && dealtype.Equals("R") ) //如果不需要审核并且是直接上报
				{
					string state = "3";  //已上报
					bool successFlag = reportState.setState(sampleID,surfaceID,state,stateStamp); 
					if (!successFlag)
						AuditResultTitle.Text = "设置状态的时候发生并发冲突，请重新上报！";
					else
						AuditResultTitle.Text = "已上报，但审核未通过！";
				}else 
				{
					AuditResultTitle.Text = "审核未通过，请检查！";
					string state = "2";  //审核未通过
					// State "2" is written whenever the audit fails outside the no-audit
					// submission case.
					reportState.setState(sampleID,surfaceID,state,stateStamp); 
				}
				// The formulas are sorted by MsgLayer before binding, so rows with the same
				// message level sit together, with level 0 ahead of level 1.
				System.Data.DataView dview = new DataView(afd.Tables["HB_AuditFormula"]);
				dview.Sort = "MsgLayer";
				System.Data.DataTable ht =HBBBData.ConvertDataViewToDataTable(dview);
				DGAFResult.DataSource=ht;
				DGAFResult.DataBind();
			}
		}
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
			this.DGAFResult.ItemDataBound+=new System.Web.UI.WebControls.DataGridItemEventHandler(this.DGAFResult_ItemDataBound);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//********************         根据样表ID 初始化  样表类型   begin     *************************
		private string  InitSampleType(string sampleID)
		{
			HBBB.BusinessFacade.SampleAttribSystem sampleAttrib = new HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			
			HBBB.Common.Data.SampleAttribData data = new SampleAttribData();
			// Only the first SampleAttrib row is read, so the sample ID must match at least one
			// row.
			data = sampleAttrib.GetSampleAttribByID(Convert.ToInt32(sampleID));
		
			string type = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]);
			labSample.Text = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SName"]);
			
			// SType codes map to label text: "D" daily, "Y" annual, "H" half-year and "M" monthly.
			// Any other code, including an empty one, shows quarterly.
			if( type == "D" )
				lblType.Text="日报";
			else if( type == "Y" )
				lblType.Text="年报";
			else if( type == "H" )
				lblType.Text="半年报";
			else if( type == "M" )
				lblType.Text="月报";
			else   lblType.Text="季报";
			return type;
		}
		//*****************************     初始化  样表类型    end    ***********************************

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			RedirectForm();
		}

		/// <summary>
		/// Looks the sample up again by the SampleID request value to pass its SType along, so
		/// PeriodReportList opens for the same sample and type.
		/// </summary>
		private void RedirectForm()
		{
			string strID = Request["SampleID"];
			HBBB.BusinessFacade.SampleAttribSystem sampleAttrib = new HBBB.BusinessFacade.SampleAttribSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			HBBB.Common.Data.SampleAttribData data = new SampleAttribData();
			data = sampleAttrib.GetSampleAttribByID(Convert.ToInt32(strID));
			string type = Convert.ToString(data.Tables["SampleAttrib"].Rows[0]["SType"]);			
			Response.Redirect("../Report/PeriodReportList.aspx?SampleID=" + strID + "&SType=" + type);
		}

		/// <summary>
		/// Data rows get client-side mouse-over and mouse-leave handlers. Header and footer items
		/// have no DataItem and are left alone.
		/// </summary>
		private void DGAFResult_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Any exception raised while adding the attributes is caught and ignored, so one row
			// cannot stop the binding.
			try
			{
				//在这里设置DataGrid项的属性
				if (e.Item.DataItem != null)
				{
					e.Item.Attributes.Add("OnMouseOver","javascript:MouseOver(this)");
					e.Item.Attributes.Add("OnMouseLeave","javascript:MouseLeave(this)");
				}

			}
			catch 
			{				
			}
		}
	}
}
