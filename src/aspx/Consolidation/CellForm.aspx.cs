/*
 * Gathers everything a report cell view needs and saves it in assistant data under "ReportCell" on
 * every request, postbacks included. It loads the user's consolidation arguments, overwrites the
 * user and firm fields from the session, and looks up the alias for the report named in the
 * request. It also resolves the sample's GUID and its cell coordinate alias list. The alias list
 * goes into the hidden AliasToCoor field; the other values, mostly request parameters, are stored
 * as they came in.
 */
using System;
using System.Web;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Consolidation
{
	/// <summary>
	/// CellForm 的摘要说明
	/// </summary>
	public class CellForm : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlInputHidden SampleXmlData;
		protected System.Web.UI.WebControls.Label lblMessage;
		/// <summary>
		/// Receives the text of the cell coordinate alias list for the client.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden AliasToCoor;

		/// <summary>
		/// 页面装载时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConsolidateArguments arg;

			string reportName = HBBBString.ToString(Request["ReportName"]);
			ConsolidateSystem cnsSystem = new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			
			// Arguments are loaded by user code; the session values assigned next replace the user
			// and firm fields of what was loaded.
			arg = cnsSystem.GetConsolidateArguments(GetSessionStringValue(SESSION_USERCODE));

			//调用ConsolidateArguments类
			arg.UserCode = GetSessionStringValue(SESSION_USERCODE);
			arg.UserName = GetSessionStringValue(SESSION_USERNAME);
			//查询界面已经验证过不能为空,此处可以直接取值
			arg.DealFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
			arg.DealFirmName = GetSessionStringValue(SESSION_FIRMNAME);
			//获取母公司抵销分录流水号Alias

			string alias = cnsSystem.GetConsolidateAlias(arg.SampleID, reportName);

			// The alias lookup above uses arg.SampleID, while this request SampleID feeds the GUID
			// lookup, the alias list and the stored values.
			string sampleId=HBBBString.ToString(Request["SampleID"]);
			string type = HBBBString.ToString(Request["Type"]);
			string fisPeriod=HBBBString.ToString(Request["Period"]);

			string sheetId=HBBBString.ToString(Request["SheetID"]);
			string version=HBBBString.ToString(Request["Version"]);
			// Connection is always stored as an empty string.
			string connection="";
			// SampleID must be numeric here, since Convert.ToInt32 throws on text that is not a
			// number.
			string sampleGUID=new ConsolidateSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetGuidBySampleID(Convert.ToInt32(sampleId));
			string sampleName=HBBBString.ToString(Request["SampleName"]);
			string fisPeriodName=HBBBString.ToString(Request["FisPeriod"]);
			string dealFirm=HBBBString.ToString(Request["DealFirm"]);


			////返回报表单元格坐标别名的对应关系//////////////////////////
			ReportSystem rSystem = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));//create an object
			string ret=rSystem.RetrieveCoorAliasList(sampleId);//get the alias of cell with coor
            this.AliasToCoor.Value=ret;
			////////////////////////////////end////////////////////////////////////////

			//保存到当前页辅助数据中...................
			SetAssistantData("ReportCell","SampleID",sampleId);
			SetAssistantData("ReportCell","Type",type);
			SetAssistantData("ReportCell","Period",fisPeriod);
			SetAssistantData("ReportCell","SheetID",sheetId);
			SetAssistantData("ReportCell","ReportName",reportName);
			SetAssistantData("ReportCell","Alias",alias);
			SetAssistantData("ReportCell","Version",version);
			SetAssistantData("ReportCell","Connection",connection);
			SetAssistantData("ReportCell","SampleGUID",sampleGUID);
			SetAssistantData("ReportCell","SampleName",sampleName);
			SetAssistantData("ReportCell","FisPeriod",fisPeriodName);
			SetAssistantData("ReportCell","DealFirm",dealFirm);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Uses the ConsolidateQuery function code, the same code the ConsolidateQuery page
			// sets.
			this.FunctionCode = "ConsolidateQuery";	//选择合并样表页面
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
			this.ID="CellForm";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
