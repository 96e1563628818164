/*
 * Prepares the fetch-formula page for one sample on every request, postbacks included. It reads
 * the sample and report parameters from the request and resolves the operating firm and its name.
 * It stores them, along with the user code, a consolidation flag and the connection string, under
 * the "ReportCell" assistant-data group. btnGetTemplet_Click later reads SampleID back from that
 * group. The save button is hidden unless the logged-in firm owns the sample.
 */
namespace SELSARO.HBBB.Web.aspx.U8Fetch
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Security;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Enum;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.Common.Resources;

	public class SampleFetchFormulaForm : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSaveTemplet;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnGetTemplet;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string sampleID = HBBBString.ToString(Request["SampleID"]);
			string sampleGUID = HBBBString.ToString(Request["SampleGUID"]);
			string type = HBBBString.ToString(Request["Type"]);
			string surfaceID = HBBBString.ToString(Request["SurfaceID"]);
			// ReportSystem.IsCons is turned into "Y" or "N" by GetIsCons before being stored.
			string isCons = GetIsCons(sampleID);
			string reportOwnerFirmCode = HBBBString.ToString(Request["FirmReportCode"]);
			string connstr = HBBBString.ToString(GetSessionStringValue(SESSION_ACCCONNSTR));
			string operateFirmName ="";

			// Without FirmReportCode the session firm is used. Otherwise the name is looked up by
			// code and stays "" when no company row is found.
			if(HBBBString.IsNull(reportOwnerFirmCode))
			{
				reportOwnerFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
				operateFirmName = GetSessionStringValue(SESSION_FIRMNAME);
			}
			else
			{
				FirmSystem firmFacade = new FirmSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				FirmData firmData = firmFacade.GetFirmByCode(reportOwnerFirmCode);
				DataTable table = firmData.Tables["Company"];
				if(table.Rows.Count>0)
				{
					operateFirmName = HBBBString.ToString(table.Rows[0]["cComAbbName"]);
				}
			}

			string userCode = GetSessionStringValue(SESSION_USERCODE);

			SetAssistantData("ReportCell","SampleID",sampleID);
			SetAssistantData("ReportCell","SampleGUID",sampleGUID);
			SetAssistantData("ReportCell","OperateFirmCode",reportOwnerFirmCode);
			SetAssistantData("ReportCell","Operator",userCode);
			SetAssistantData("ReportCell","Type",type);
			SetAssistantData("ReportCell","SurfaceID",surfaceID);
			SetAssistantData("ReportCell","IsConsolidated",isCons);
			SetAssistantData("ReportCell","OperatrFirmName",operateFirmName);
			SetAssistantData("ReportCell","Connection",connstr);

			DevolveSystem relationFacade=new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The ownership check uses the session firm code, not reportOwnerFirmCode. Viewing
			// another firm's report is therefore still judged by the logged-in firm.
			FirmSampleRelationEnum firmSampleRelationEnum = relationFacade.GetFirmSampleRelation(sampleID,GetSessionStringValue(SESSION_FIRMCODE));
			// 如果不是本公司的样表
			if(FirmSampleRelationEnum.OWNREPORT != firmSampleRelationEnum)
			{
				// Hidden for every relation except OWNREPORT, including devolved samples.
				btnSaveTemplet.Visible = false;
			}
		}

		private string GetIsCons(string sampleID)
		{
			ReportSystem sys = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			bool isCons = sys.IsCons(sampleID);
			if(!isCons)
			{
				return "N";
			}
			return "Y";
		}

		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "SampleListForU8Fetch";		
			InitializeComponent();

			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.ID = "CellForm";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		private FetchTempleteData GetTempleteDataByXml(string xml)
		{
			FetchTempleteData data=new FetchTempleteData();
			return data;
		}

		private void btnGetTemplet_Click(object sender, System.EventArgs e)
		{
			// Reads the SampleID that Page_Load stored in the ReportCell group rather than the
			// request.
			string sampleID = GetAssistantData("ReportCell","SampleID");
            FetchTempleteSystem sys =new FetchTempleteSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			sys.GetFetchTempleteData(sampleID);
		}
	}
}
