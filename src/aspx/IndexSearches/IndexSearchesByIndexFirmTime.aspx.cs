/*
 * Serves a search form fixed on one index taken from the IndexRefValue entries, searching across
 * chosen companies or company sorts and a period range. On the first request Page_Load loads the
 * companies defined for the sample with the user's firm code. It derives two sort trees from them,
 * binds one with the company list to TreeLSFirm and the other to TreeLSFirmSort, sets the period
 * controls and saves the sample and search-type values with SetAssistantData. On Search,
 * rbtFirmSpreadType picks company or company-sort spread, the matching picker supplies the firm
 * selection, and the IndexRefValue entries supply a single index row. The resulting
 * IndexSearchesParaInfo goes into session, and IndexSearchesRpt.aspx is opened by script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
	/// <summary>
	/// IndexSearchesByIndexFirmTime 的摘要说明。2004-3-3
	/// </summary>
	public class IndexSearchesByIndexFirmTime : PageBase
	{
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label lblSearchesType;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label9;
		/// <summary>
		/// Holds a tree plus a left-hand company list and supplies the company selection when the
		/// spread is by company.
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirm;
		/// <summary>
		/// Supplies the chosen sort values when the radio list selects company-sort spread.
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSFirmSort;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtSearchesTable;
		protected System.Web.UI.WebControls.TextBox txtFirm;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.TextBox txtFirmSortLevel;
		protected System.Web.UI.WebControls.TextBox txtIndexRefValue;
		protected System.Web.UI.WebControls.TextBox txtIndex;
		protected System.Web.UI.WebControls.Button btnSearches;
		protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
		protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected SELSARO.HBBB.WebControls.DualListBox  firmList;
		/// <summary>
		/// SelectedIndex 1 means company-sort spread; any other index, including -1 for no
		/// selection, means company spread.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButtonList rbtFirmSpreadType;

		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlStart;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlEnd;

		private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

		/// <summary>
		/// Connection string from session. Page_Load sets it only on the first request, so
		/// btnSearches_Click reloads it on each postback.
		/// </summary>
		private string strConn;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.IsPostBack) 
			{
				this.strConn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
				//获取当前登录用户所属部门编码--公司性质加权使用
				string firmCode = this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);

				string sampleID = HBBBString.ToString(Request.Params["SampleID"]);
				string sampleName = HBBBString.ToString(Request.Params["SampleName"]);
				string searchesTable = HBBBString.ToString(Request.Params["SearchesTable"]);
				string sampleType = HBBBString.ToString(Request.Params["SampleType"]);
				string searchesType = HBBBString.ToString(Request.Params["SearchesType"]);

				int intSampleID = HBBBString.ToInt(sampleID);

				// A missing SampleID stops the page with a CommonException before any data access.
				if (sampleID == "" || sampleID.Equals(null)) 
				{
					CommonException exp = new CommonException();
					exp.ErrorCause = rm.GetString("Error.ParaIsNull"); ;
					throw exp;
				}

				//获取表样已定义的公司数据
				IndexSearchesSystem indexSearcheSystem = new IndexSearchesSystem(this.strConn);
				// This FirmData feeds both trees below: with flag true it yields the source for
				// TreeLSFirm, and with false the source for TreeLSFirmSort.
				FirmData firmData = indexSearcheSystem.GetFirmExactDataBySampleID(intSampleID,firmCode);//获取已经定义的公司数据

				FirmSortData firmSortData = new FirmSortData();

				//获取基于已定义的公司数据的的公司性质树
				firmSortData = new IndexSearches().GetExactFirmSortDataForSearches(strConn,firmData,true);
				//设置选择框
				this.SetFirmTreeListSelect(firmData, firmSortData, "TL");
				
				//获取基于已定义的公司数据的公司树
				firmSortData = new IndexSearches().GetExactFirmSortDataForSearches(strConn,firmData,false);
				//设置选择框
				this.SetFirmTreeListSelect(null, firmSortData,"T");				

				// Each period control gets its own instance name and the sample type; their
				// ReturnPeriod values form the time range on Search.
				this.periodCtrlStart.UCSelfName = "periodCtrlStart";
				this.periodCtrlEnd.UCSelfName = "periodCtrlEnd";

				this.periodCtrlStart.SampleType = sampleType;
				this.periodCtrlEnd.SampleType = sampleType;

				this.txtSampleName.Text = sampleName;
				this.txtSearchesTable.Text = searchesTable;
				this.txtSampleType.Text = sampleType;

				// Any search type other than the exact string Normal disables both total check
				// boxes.
				if (searchesType != "Normal")
				{
					this.chkXIsTotal.Enabled = false;
					this.chkYIsTotal.Enabled = false;
				}


				// The click handler reads these entries back; SampleID must be stored or its
				// int.Parse has nothing valid to parse.
				SetAssistantData("SampleAttrib", "SampleID", sampleID);
				SetAssistantData("SampleAttrib", "SampleType", sampleType);
				SetAssistantData("Searches", "AnalyType", searchesType);
			}
		}

		//设置公司树
		private void SetFirmTreeListSelect(FirmData firmData,FirmSortData firmSortData,string type)
		{
			// A type of T binds only TreeLSFirmSort. Any other value binds TreeLSFirm with a tree
			// and the Company table of firmData as its left list, showing cComAbbName and using
			// cComCode as the value. firmData is read only outside the T branch, so the T call can
			// pass null.
			if(type != "T" )
			{
				this.TreeLSFirm.DataSourceTree =
					FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);
				//将公司数据中的公司列表绑定到左侧列表上
				this.TreeLSFirm.DataLeftListText = "cComAbbName";
				this.TreeLSFirm.DataLeftListValue = "cComCode";
				this.TreeLSFirm.DataSourceLeftList =
					firmData.Tables["Company"];
				this.TreeLSFirm.DataBind();
			}

			if(type == "T")
			{
				this.TreeLSFirmSort.DataSourceTree =
					FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);
				this.TreeLSFirmSort.DataBind();
			}

		}

		/// <summary>
		/// FunctionCode is set before the base OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "IndexSearches";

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
			this.btnSearches.Click += new System.EventHandler(this.btnSearches_Click);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Frm_PreRender);
		}

		/// <summary>
		/// Runs on every request, first or postback, so the rendered radio list always calls the
		/// client function rbtFirmSpreadType_OnClick when clicked.
		/// </summary>
		private void Frm_PreRender(object sender, System.EventArgs e)
		{
			//通过公司属性选择是否可用
			this.rbtFirmSpreadType.Attributes.Add("onclick", "rbtFirmSpreadType_OnClick()");
		}

		/// <summary>
		/// Runs after Page_Load on the postback and assembles the parameters for the report page.
		/// </summary>
		private void btnSearches_Click(object sender, System.EventArgs e)
		{
			// Reloaded because a fresh page object serves this postback and Page_Load did not set
			// the field.
			this.strConn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			//获取当前登录用户所属部门编码--公司性质加权使用
			string firmCode = this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);

			//获取页面信息，并保存信息到会话信息中
			int intSampleID = int.Parse(this.GetAssistantData("SampleAttrib", "SampleID"));
			string sampleType = HBBBString.ToString(this.txtSampleType.Text);

			SearchesTypeEnum.IndexSearchesParaInfo indexSearchesParaInfo = new SearchesTypeEnum.IndexSearchesParaInfo();

			indexSearchesParaInfo.SampleID = intSampleID;
			indexSearchesParaInfo.SampleType = sampleType;

			// The radio choice sets both the search type and the spread type, so the two always
			// agree.
			if (this.rbtFirmSpreadType.SelectedIndex == 1)
			{
				indexSearchesParaInfo.IndexSearchesType
					= SearchesTypeEnum.IndexSearchesTypeEnum.ByIndexFirmSortTime;
				indexSearchesParaInfo.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort;
			}
			else
			{
				indexSearchesParaInfo.IndexSearchesType
					= SearchesTypeEnum.IndexSearchesTypeEnum.ByIndexFirmTime;
				indexSearchesParaInfo.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.Firm;
			}
			if(indexSearchesParaInfo.FirmSpreadType == SearchesTypeEnum.FirmSpreadTypeEnum.FirmSort)
			{
				// For a sort spread, the right-hand values of the sort picker, with the sample ID
				// and the user's firm code, are expanded into the sort array.
				string firmSortID = this.TreeLSFirmSort.GetRightValues();
				indexSearchesParaInfo.FirmSortArray = new IndexSearchesSystem(this.strConn).GetSelectedFirmSortArray(firmSortID, intSampleID, firmCode);
			}
			else
			{
				// For a company spread, the company codes come straight from the picker's
				// selection; only one of the two firm arrays is filled.
				indexSearchesParaInfo.FirmCodeArray = TreeLSFirm.GetSelectedDataArray();
			}
			indexSearchesParaInfo.SearchesTableName = this.txtSearchesTable.Text;
			// The title is the type's display name, two spaces, then the IndexRefValue name.
			indexSearchesParaInfo.SearchesTypeName =
				SearchesTypeEnum.GetIndexSearchesTypeName(indexSearchesParaInfo.IndexSearchesType)
				+ "  " + HBBBString.ToString(this.GetAssistantData("IndexRefValue", "Name"));

			//获取选中的指标列表
			//基于指标计算的指标
			string[,] indexArray = new String[1,4];
			// The single index row has four columns: alias, type, total flag and name.
			indexArray[0,0]=GetAssistantData("IndexRefValue","IndexAlias");
			indexArray[0,1]=GetAssistantData("IndexRefValue","Type");
			indexArray[0,2]=GetAssistantData("IndexRefValue","IsTotal");
			indexArray[0,3]=GetAssistantData("IndexRefValue","Name");
			indexSearchesParaInfo.IndexArray = indexArray;
			
			// Sheet IDs depend only on the sample.
			indexSearchesParaInfo.SheetIDArray = new
				IndexSearchesSystem(this.strConn).GetSheetIDArray(indexSearchesParaInfo.SampleID);

			// Row 0 holds the start period and row 1 the end period.
			string[,] timeArray = new String[2,1];
			timeArray[0,0] = this.periodCtrlStart.ReturnPeriod;
			timeArray[1,0] = this.periodCtrlEnd.ReturnPeriod;
			indexSearchesParaInfo.TimeArray = timeArray;

			string analyType = this.GetAssistantData("Searches", "AnalyType");
			// The SearchesType saved on the first request becomes the analysis-type enum.
			indexSearchesParaInfo.AnalyType = SearchesTypeEnum.GetAnalyTypeEnumByStringValue(analyType);

			// Each axis flag is Y when its box is checked and N otherwise.
			indexSearchesParaInfo.XAxesIsTotal = this.chkXIsTotal.Checked ? "Y" : "N";
			indexSearchesParaInfo.YAxesIsTotal = this.chkYIsTotal.Checked ? "Y" : "N";

			//Para信息保存到会话信息中
			this.Session.Add("IndexSearchesParaInfo", indexSearchesParaInfo);

			//打开数据查询结果界面IndexSearchesRpt.aspx
			string url = "IndexSearchesRpt.aspx?";
			// IndexSearchesRpt.aspx reads the query from the session entry, which replaces any
			// earlier entry with the same name; the URL itself carries nothing.
			Response.Write("<script language=\"javascript\">window.open(\"" + url + "\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
		}

	}
}
