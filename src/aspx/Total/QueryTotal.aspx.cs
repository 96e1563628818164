/*
 * Prepares, on first load, the data for a total query. Request parameters, the period text and the
 * operating firm name go under ReportCell, with Type fixed to "T". If any firm in the total sort
 * lacks a report for the sample and period, their names are stored as CancelFirmList and the page
 * stops there. Otherwise it stores the selected sheet names and puts the coordinate alias list and
 * the sample's formula XML into hidden fields. It also records the sort name, the sample name and
 * the comma-joined firm names.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Total
{
	/// <summary>
	/// QueryTotal 的摘要说明。
	/// </summary>
	public class QueryTotal : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtFormulaData;
		protected System.Web.UI.HtmlControls.HtmlInputButton ExportExcel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden AliasToCoor;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				//类型
				string type = "T";
				//参数
				string sampleId = HBBBString.ToString(Request["SampleID"]);						//表样ID
				string sampleGUID = HBBBString.ToString(Request["SampleGUID"]);					//表样GUID
				string sampleType = HBBBString.ToString(Request["SampleType"]);					//表样类型
				string totalSortID = HBBBString.ToString(Request["TotalSortID"]);				//汇总类型ID
				string selectSheet = HBBBString.ToString(Request["SelectSheet"]);				//选择的表页
				string period = HBBBString.ToString(Request["Period"]);							//时间
				//存储基本查询定义节点
				this.SetAssistantData("ReportCell", "SampleID", sampleId);
				this.SetAssistantData("ReportCell", "SampleGUID", sampleGUID);
				this.SetAssistantData("ReportCell", "SampleType", sampleType);
				this.SetAssistantData("ReportCell", "TotalSortID", totalSortID);
				this.SetAssistantData("ReportCell", "Period", period);
				this.SetAssistantData("ReportCell", "Type", type);
				this.SetAssistantData("ReportCell", "SelectSheet", selectSheet);
				string chinesePeriod		= HBBBDate.GetChinesePeriod(period,sampleType);
				this.SetAssistantData("ReportCell", "ChinesePeriod", chinesePeriod);
				//操作单位
				string firmName = this.GetSessionStringValue(SESSION_FIRMNAME);
				this.SetAssistantData("ReportCell", "OperateFirmName", firmName);
				
				//获取汇总类型中的企业清单字符串
				TotalSystem totalSystem = new TotalSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				TotalSortData totalSortData = totalSystem.GetTotalSortByID( totalSortID );
				DataTable dtTotalSortSon = totalSortData.Tables["HB_TotalSortSon"];
				DataTable dtTotalSort = totalSortData.Tables["HB_TotalSort"];

                //获取撤消报表的企业清单
                string cancelFirmList = this.GetCancelReportFirmList(sampleId, period, dtTotalSortSon);
                // This check runs before anything else is loaded, so a non-empty list leaves
                // AliasToCoor, txtFormulaData and the name entries unset.
                if (cancelFirmList.Length > 0)
                {
                    //存储没有填报的企业清单
                    this.SetAssistantData("ReportCell", "CancelFirmList", cancelFirmList);
                    return;
                }

				//处理表名清单
				string reportName = "";
				// Keeps only the part of each name:id entry before the colon: "S1:10,S2:11" gives
				// ReportName "S1,S2". An entry without a colon is kept whole.
				string[] selectSheetallArray = selectSheet.Split(',');
				foreach(string perSelectSheetaAll in selectSheetallArray)
				{
					string[] perSelectSheetArray = perSelectSheetaAll.Split(':');
					reportName += perSelectSheetArray[0]+","; 
				}
				if(reportName.Length > 0)
				{
					reportName = reportName.Substring(0,reportName.Length-1);
				}
				//存储表页清单  
				this.SetAssistantData("ReportCell", "ReportName", reportName);

				//存储坐标别名列表
				ReportSystem reportSystem = new ReportSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				string aliasToCoor = reportSystem.RetrieveCoorAliasList( sampleId );
				this.AliasToCoor.Value = aliasToCoor;
				//存储公式数据
				DefineFormulaSystem defineFormulaSystem = new DefineFormulaSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
				SampleFormulaData sampleFormulaData = defineFormulaSystem.GetFormulaBySampleID_Full( sampleId );
				// GetXml serializes the whole formula data set as XML text into the hidden field.
				this.txtFormulaData.Value = sampleFormulaData.GetXml();

				string sortName = "";
				string firmNameList = "";
				string sampleName = "";
				//存储企业清单和汇总类型名称
				if(totalSortData != null)
				{
					// Both names come from the first HB_TotalSort row only; firm names are joined
					// in HB_TotalSortSon row order, and the trailing comma is removed.
					sortName = dtTotalSort.Rows[0]["TotalName"].ToString();
					sampleName = dtTotalSort.Rows[0]["SampleName"].ToString();
					for(int i=0;i<dtTotalSortSon.Rows.Count;i++)
					{
						firmNameList = firmNameList + dtTotalSortSon.Rows[i]["FirmName"].ToString() + ",";
					}
					if(firmNameList.Length > 0)
					{
						firmNameList = firmNameList.Substring(0,firmNameList.Length-1);
					}
				}
				// These three entries are stored even when they are left empty.
				this.SetAssistantData("ReportCell", "FirmNameList", firmNameList);
				this.SetAssistantData("ReportCell", "SortName", sortName);
				this.SetAssistantData("ReportCell", "SampleName", sampleName);
			}
		}

        /// <summary>
        /// 获得没有填写报表的企业列表
        /// </summary>
        /// <param name="sampleID"></param>
        /// <param name="period"></param>
        /// <param name="sortSonTable"></param>
        /// <returns></returns>
        private string GetCancelReportFirmList(string sampleID, string period, DataTable sortSonTable)
        {
            // Reported firm codes go into a StringDictionary, which lowers its keys, so matching
            // ignores case; a duplicate reported code makes Add throw. Sort firms whose FirmCode
            // is missing are joined by name in row order. For example, codes 01, 02 and 03, with
            // 01 and 03 reported, give only the name of firm 02.
            ReportStateSystem rss = new ReportStateSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            ReportFirmListData ReportFirmListData = rss.GetReportFirmList(sampleID, period);

            DataTable dtReportFirmList = ReportFirmListData.Tables["ReportFirmList"];
            StringDictionary filledFirmSD = new StringDictionary();
            for (int i = 0; i < dtReportFirmList.Rows.Count; i++)
            {
                string firmCode = dtReportFirmList.Rows[i]["ReportFirmCode"].ToString();
                filledFirmSD.Add(firmCode, "1");
            }
            //排除
            string possiblyCancelFirmName = "";
            for (int i = 0; i < sortSonTable.Rows.Count; i++)
            {
                string firmCode = sortSonTable.Rows[i]["FirmCode"].ToString();
                string firmName = sortSonTable.Rows[i]["FirmName"].ToString();
                if (!filledFirmSD.ContainsKey(firmCode))
                {
                    possiblyCancelFirmName += firmName + ",";
                }
            }
            // Trims the trailing comma; an empty result means every firm in the sort has reported.
            if (possiblyCancelFirmName.Length > 0)
            {
                possiblyCancelFirmName = possiblyCancelFirmName.Substring(0, possiblyCancelFirmName.Length - 1);
            }
            return possiblyCancelFirmName;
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
		#endregion 


		#region 方法:装载本算法
		/// <summary>
		/// 装载本算法
		/// </summary>
		private void InitializeComponent() 
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion 
	}
}
