/*
 * Shows the settings page for an existing consolidation summary plan. On first load it reads the
 * plan named by the ID in the query string, copies the report's ID, GUID, type and the plan ID
 * into hidden fields, and shows the report and plan names. It then lists the plan's firms, passes
 * the report type to the period control and binds the report's sheets to the dual list box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.Total
{
	/// <summary>
	/// 定义合并参数
	/// </summary>
	public class DefineTotalPara : PageBase
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtTotalSortName;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label LabSheet;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtTotalSortID;
		protected System.Web.UI.WebControls.Button txtSave;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrl;
		protected SELSARO.HBBB.WebControls.DualListBox sheetList;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtQueryType;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.Label LabTitle;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleID_Hidden;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtTotalSortID_Hidden;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtQueryType_Hidden;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleType_Hidden;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleGuid_Hidden;
		protected System.Web.UI.HtmlControls.HtmlSelect listFirm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// Rows[0] of HB_TotalSort is read without a check, so the ID must name an existing
				// plan.
				String totalSortID = HBBBString.ToString(Request["ID"]);
				
				//设置全局变量
				TotalSystem totalSystem=new TotalSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				TotalSortData totalSortData = totalSystem.GetTotalSortByID(totalSortID);

				DataTable TotalSortTable = totalSortData.Tables["HB_TotalSort"];
				String sampleType = TotalSortTable.Rows[0]["SampleType"].ToString();
                String sampleID=TotalSortTable.Rows[0]["SampleID"].ToString();
                String sampleGuid = TotalSortTable.Rows[0]["SampleGuid"].ToString(); //单据号
				
				// Only the first request reads the plan; after that these hidden fields keep its
				// key values in the page.
				txtSampleID_Hidden.Value = sampleID;
				txtSampleGuid_Hidden.Value= sampleGuid;
				txtTotalSortID_Hidden.Value = totalSortID;
				txtSampleType_Hidden.Value = sampleType;

				//加载表格名称相关信息
				txtSampleName.Text = TotalSortTable.Rows[0]["SampleName"].ToString();
				txtSampleType.Text = TotalFunction.GetSampleType_Chinese(sampleType);
				txtTotalSortName.Text =TotalSortTable.Rows[0]["TotalName"].ToString();

				#region 生成公司列表
				DataTable TotalSortSonTable = totalSortData.Tables["HB_TotalSortSon"];
				// Clearing first leaves only the plan's firms; each HB_TotalSortSon row becomes
				// one option with the firm name as text and the firm code as value.
				listFirm.Items.Clear();
				for(int i=0;i<TotalSortSonTable.Rows.Count;i++)
				{
					//从表1中取值
					String firmCode = TotalSortSonTable.Rows[i]["FirmCode"].ToString();
					String firmName =  TotalSortSonTable.Rows[i]["FirmName"].ToString();
					listFirm.Items.Add(new System.Web.UI.WebControls.ListItem(firmName,firmCode));
				}
			    #endregion

				ShowPeriod(sampleType);

				ShowSheetList(sampleID);
			}
		}

		//设置启用期间的类型
		private void ShowPeriod(String sampleType)
		{
			// The period control receives its own field name and the report's type.
			periodCtrl.UCSelfName = "periodCtrl";
			periodCtrl.SampleType = sampleType;
		}

		//显示sheet页为列表框的值
		private void ShowSheetList(String sampleID)
		{
			SampleEditSystem sampleEditSystem=new SampleEditSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Sheets are fetched by the numeric report ID, so a non-numeric value fails here.
			SampleEditData sampleEditData = sampleEditSystem.GetSampleSheetAttribDataBySOrder(Int32.Parse(sampleID));

			sheetList.DataRightBoxText = "SName";
			sheetList.DataRightBoxValue = "SheetAttribID";
			// The SheetAttrib table of the returned data set fills the right box, with SName shown
			// and SheetAttribID as each item's value.
			sheetList.DataRightBoxMember = "SheetAttrib";

			sheetList.DataSource = sampleEditData;
			sheetList.DataBind();
		}
		

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
