/*
 * Shows one consolidation instance's sample, sort, period and parent firm, with a grid of
 * equivalent share proportions for the other firms. On first load Page_Load reads the instance by
 * the ID in the query string and fills the header boxes from its first row. When the instance has
 * at least two member rows, EliminationArithmatic computes the proportions, and the grid binds to
 * them sorted by other-firm code. InitializeTable builds the grid's columns from OnInit before
 * that binding. The sample and sort IDs are also saved as assistant data under "EquitRate".
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Resources;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Exceptions;
	using SELSARO.HBBB.GenerateEliminationItem;
	using SELSARO.HBBB.Web.modules.component;
    using SELSARO.HBBB.Common.Resources;


	public class EquitRate : PageBase
	{
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txtSortName;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labFatherFirm;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.TextBox txtPeriod;
        protected TableCtlNoNavi EquitRateModule;
        protected System.Web.UI.WebControls.Label lblEquitRate;
        protected System.Web.UI.WebControls.Label lblPeriod;

        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 页面加载处理

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				string sampleID =HBBBString.ToString((Request["SampleID"]));
				string sortID = HBBBString.ToString((Request["SortID"]));
				string instanceID = HBBBString.ToString(Request["ID"]);
				// FatherFirmCode and During come from the query string and go straight into the
				// computation. The sample, sort, period and parent firm name shown on the page
				// come from the stored instance instead.
				string fatherFirm = HBBBString.ToString(Request["FatherFirmCode"]);
				string During = HBBBString.ToString(Request["During"]);
				SetAssistantData("EquitRate","SampleID",sampleID);
				SetAssistantData("EquitRate","SortID",sortID);

				//合并实例表获得sample,合并方案,父公司
				string firmCode = HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_FIRMCODE));
				ConsolidateInstanceSystem  lConsolidateInstanceSystem = new ConsolidateInstanceSystem (GetSessionStringValue(SESSION_ACCCONNSTR));
				ConsolidateInstanceData lConsolidateInstanceData = 
					lConsolidateInstanceSystem.GetConsolidateInstanceByID(firmCode ,instanceID);
				DataTable lConsolidateInstanceTable = lConsolidateInstanceData.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCE];
				DataTable lSonTable = lConsolidateInstanceData.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCESON];

				//父公司
				string fatherFirmName = "";
				// If no instance row exists, the boxes stay empty and fatherFirmName reaches the
				// computation as an empty string.
				if (lConsolidateInstanceTable.Rows.Count > 0 )
				{
					txtSampleName.Text = HBBBString.ToString(lConsolidateInstanceTable.Rows[0][ConsolidateInstanceData.C_SampleName]);
					this.txtSortName.Text =HBBBString.ToString(lConsolidateInstanceTable.Rows[0][ConsolidateInstanceData.C_SortName]);
					this.txtPeriod.Text = HBBBString.ToString(lConsolidateInstanceTable.Rows[0][ConsolidateInstanceData.C_DuringInPage]);
					fatherFirmName = HBBBString.ToString(lConsolidateInstanceTable.Rows[0][ConsolidateInstanceData.C_FatherFirmName]);
					this.labFatherFirm.Text = fatherFirmName;
				}

				//比例
				EquivalentShareProportionData lDataSet = new EquivalentShareProportionData();
				DataView lTable = new DataView ();
				// With fewer than two rows in the CONSOLIDATEINSTANCESON table, the computation is
				// skipped and an empty DataView is bound, so the grid shows no rows.
				if (lSonTable.Rows.Count >= 2)
				{
					EliminationArithmatic lEliminationArithmatic = new EliminationArithmatic(GetSessionStringValue(SESSION_ACCCONNSTR));
					lDataSet = lEliminationArithmatic.ComputingEquivalentShareProportion(sampleID, During,fatherFirm,fatherFirmName , lConsolidateInstanceData.Tables[ConsolidateInstanceData.CONSOLIDATEINSTANCESON]);
					lTable = lDataSet.Tables[EquivalentShareProportionData.RESTable].DefaultView ;
					// Only the view is sorted; it orders the grid rows by other-firm code
					// ascending.
					lTable.Sort = EquivalentShareProportionData.C_OtherFirmCode +" ASC";
				}

				this.EquitRateModule.DataSource = lTable;
				this.EquitRateModule.DataBind();
			}//end if
		}

		#endregion

		/// <summary>
		/// Page_Load binds EquitRateModule, so the columns must exist before that, which is why
		/// OnInit calls this method.
		/// </summary>
		private void InitializeTable()
		{
			string sampleID = HBBBString.ToString(Request["SampleID"]);
			TemplateColumn lHyperLinkColumn ;
			lHyperLinkColumn = EquitRateModule.AddDataColumn(resMgr.GetString("Sort.OtherFirm"));
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption =EquivalentShareProportionData.C_OtherFirmName;

			// Right-aligned and formatted with "{0:P}", which multiplies by 100. A stored 0.35
			// shows as 35.00 % under an en-US culture, with the symbol and spacing set by the
			// current culture.
			lHyperLinkColumn = EquitRateModule.AddDataColumn(resMgr.GetString("Sort.EquitRate"));
			lHyperLinkColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption =EquivalentShareProportionData.C_ShareProportion;
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).Formater= "{0:P}";
			// Grid rows are identified by the other firm's name.
			EquitRateModule.IdentityColumnCaption = EquivalentShareProportionData.C_OtherFirmName;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// 在此处放置页面初始化的用户代码
			FunctionCode = "ConsolidateSortList";
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
