/*
 * Builds the query form for a consolidated search over one fixed category, with the index
 * selection and a start-to-end time range as the two axes. On the first request, Page_Load reads
 * the sample from the query parameters and fills the category drop-down and the index tree through
 * the business facade. It also sets up both period controls and keeps SampleID, SampleType and the
 * analysis type through SetAssistantData. On a later click, btnSearches_Click reads those values
 * back and gathers the user's choices into a ConsolidateSearchesParaInfo. It stores that object in
 * Session and writes a script that opens ConsolidateSearchesRpt.aspx in a new window.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.BusinessFacade.Report;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.SystemFramework.Util;
using SELSARO.HBBB.Common.Const;
using SELSARO.HBBB.Security;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
	/// <summary>
	/// Summary description for ConsolidateSearchesBySameSortXIndexYTime.
	/// </summary>
	public class ConsolidateSearchesBySameSortXIndexYTime : SELSARO.HBBB.Web.common.PageBase
	{
		#region Page Controls
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label lblEndYear;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.TextBox txtSearchesTable;
		protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
		protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
		/// <summary>
		/// Holds one item per row of the ConsolidateSort table; the click handler reads only the
		/// single selected item.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList drpSort;
		/// <summary>
		/// Index tree whose checked entries are read with GetSelectedDataArray when the search
		/// button is clicked.
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;
		protected System.Web.UI.WebControls.Button btnSearches;
		/// <summary>
		/// Start and end of the time range; their ReturnPeriod strings become the two entries of
		/// TimeArray.
		/// </summary>
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlStart;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlEnd;
		protected System.Web.UI.WebControls.Label lblStartYear;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label6;
		#endregion
	
		#region Object Internal Variables

		/// <summary>
		/// Connection string from the session. A new page object serves each request, so the value
		/// set in Page_Load on the first request is gone by the postback, and btnSearches_Click
		/// reads it again.
		/// </summary>
		private string strConn;
		/// <summary>
		/// Used here only to look up the message text for a missing SampleID.
		/// </summary>
		private System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;
	
		#endregion
	
		#region Load Page

		/// <summary>
		/// Run When Load Page Initialize
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// All loading runs on the first request only; running it again on a postback would
			// append every category to the drop-down a second time, since SetSortDropListSelect
			// never clears it.
			if(!IsPostBack)
			{
				strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
				
				//Step1 获取传入该页的参数
				string sampleID = HBBBString.ToString(Request.Params["SampleID"]);
				string sampleName = HBBBString.ToString(Request.Params["SampleName"]);
				string searchesTable = HBBBString.ToString(Request.Params["SearchesTable"]);
				string sampleType = HBBBString.ToString(Request.Params["SampleType"]);	
				string searchesType = HBBBString.ToString(Request.Params["SearchesType"]);
				string firmCode = GetSessionStringValue(SESSION_FIRMCODE);

				int intSampleID = HBBBString.ToInt(sampleID);
				//Step2 检验参数　sampleID
				if(sampleID == "" || sampleID.Equals(null))
				{
					// An empty SampleID stops the page with a CommonException carrying the
					// resource text Error.ParaIsNull, before any data is fetched.
					CommonException fe = new CommonException();
					fe.ErrorCause = this.rm.GetString("Error.ParaIsNull");
					throw fe;
				}			

				//Step3 取出数据
				//[Step3.1] 获取分类检索统计横向/纵向汇总信息
				ConsolidateSortSystem conSortdataOperator = new ConsolidateSortSystem(strConn);
				// Categories are fetched for the session's firm code together with this sample, so
				// the list depends on both.
				ConsolidateSortData consolidateSortData = conSortdataOperator.GetConsolidateSortListBySampleID(firmCode,sampleID);
				this.SetSortDropListSelect(consolidateSortData);
			
				//[Step3.3] 获取指标选择信息
				IndexDefineSystem defineIndexdataOperator = new IndexDefineSystem(strConn);
				// The index definitions are looked up by the numeric form of SampleID, while the
				// category query above used the string form.
				IndexData indexData = defineIndexdataOperator.GetDefineIndexNeedDataBySampleID(intSampleID,"complex");				
				this.SetIndexTreeListSelect(indexData);

				
				//Step 给常驻的DropDownList赋值
			
				this.periodCtrlStart.UCSelfName = "periodCtrlStart";
				// Each period control is given an instance name equal to its own field name.
				this.periodCtrlEnd.UCSelfName = "periodCtrlEnd";
			
				this.periodCtrlStart.SampleType = sampleType;
				this.periodCtrlEnd.SampleType = sampleType;
	

				//Step 数据展现
				this.txtSampleName.Text = sampleName;
				this.txtSearchesTable.Text = searchesTable;
				// The sample type is also kept in a text box because btnSearches_Click reads it
				// from txtSampleType, not from the assistant data stored below.
				this.txtSampleType.Text = sampleType;
				
				// Any analysis type other than exactly "Normal" (a case-sensitive comparison)
				// disables both total check boxes, so the user cannot tick them; the handler still
				// turns their state into "Y" or "N".
				if(searchesType!="Normal")
				{
					this.chkXIsTotal.Enabled = false;
					this.chkYIsTotal.Enabled = false;
				}
			
				//存储数据进 AssisstantData
				SetAssistantData("SampleAttrib","SampleID",sampleID);
				SetAssistantData("SampleAttrib","SampleType",sampleType);
				SetAssistantData("Searches","AnalyType",searchesType);
			}
		}

		#endregion
	
		#region Web Form Designer generated code
		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// FunctionCode is assigned before InitializeComponent and base.OnInit, so it is
			// already set when the base class's OnInit runs.
			this.FunctionCode = "IndexSearches";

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
			this.Load += new System.EventHandler(this.Page_Load);

		}

		#endregion
	
		#region Order Data

		/// <summary>
		/// 设置分类名称DropDownList的值
		/// </summary>
		/// <param name="sortData"></param>
		private void SetSortDropListSelect(ConsolidateSortData sortData)
		{			
			string sortName;
			string ID;
			// Each row of ConsolidateSort becomes one item, with SortName as the text and ID as
			// the value; for example, a row with ID 7 and SortName A adds an item showing A whose
			// value is 7.
			DataTable dataTableSort = sortData.Tables["ConsolidateSort"];
			for(int i=0;i<dataTableSort.Rows.Count;i++)
			{
				sortName = HBBBString.ToString(dataTableSort.Rows[i]["SortName"]);
				ID = HBBBString.ToString(dataTableSort.Rows[i]["ID"]);
				ListItem li = new ListItem(sortName,ID);
				this.drpSort.Items.Add(li);	
			}			
		}

		/// <summary>
		/// 设置指标树形选择栏的值
		/// </summary>
		/// <param name="indexData"></param>
		private void SetIndexTreeListSelect(IndexData indexData)
		{
			// The tree gets its source and the selection rule "Index" before DataBind, so binding
			// sees both settings.
			this.TreeLSIndex.DataSourceTree = new SELSARO.HBBB.Common.Util.TreeViewBuilderIndex(indexData);
			TreeLSIndex.SelectRule = "Index";
			this.TreeLSIndex.DataBind();				
		}

		#endregion

		#region button function
		/// <summary>
		/// 单击检索后，打开视图报表
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSearches_Click(object sender, System.EventArgs e)
		{
			//Step1 取出所需的参数　
			string firmCode = GetSessionStringValue(SESSION_FIRMCODE);
			string firmName = GetSessionStringValue(SESSION_FIRMNAME);//增加企业名称信息
			// Read again from the session because the field value set on the first request does
			// not survive to this postback.
			strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
			// Taken from the text box filled on first load.
			string sampleType = HBBBString.ToString(this.txtSampleType.Text);

			string displayStr;

			SearchesTypeEnum.ConsolidateSearchesParaInfo para = new SearchesTypeEnum.ConsolidateSearchesParaInfo();
			// Int32.Parse throws a FormatException if the stored SampleID is not a whole number,
			// so a non-numeric SampleID passes the emptiness check on load but fails here.
			para.SampleID = Int32.Parse(GetAssistantData("SampleAttrib","SampleID"));		
			para.SampleType = sampleType;			
			para.FirmCode = firmCode;
			para.FirmName = firmName;//增加企业名称信息			
			// Apart from this enum value, the parameters are gathered the same way as on
			// ConsolidateSearchesBySameSortXTimeYIndex.
			para.ConsolidateSearchesType= SearchesTypeEnum.ConsolidateSearchesTypeEnum.BySameSortXIndexYTime;
			if(this.drpSort.SelectedItem == null)
			{
				return;
			}
			// This gives the report a non-empty caption: "分类名称  " followed by the chosen category
			// name. With no categories loaded, the handler returns above without opening a report.
			para.SearchesTypeName = "分类名称  " + this.drpSort.SelectedItem.Text;//解决view视图中名称为空问题
			para.SearchesTableName = this.txtSearchesTable.Text;
			//[Step1.1] 获取检索分类名称及ID
			string selectedValue = this.drpSort.SelectedItem.Value;
			string selectedDisplayName = this.drpSort.SelectedItem.Text;

			// A 1-by-2 array holding the category ID and its display name, for example
			// {{"7","A"}}; this page always sends exactly one category.
			string[,] sortIDArray = new string[1,2] {{selectedValue,selectedDisplayName}};
			para.SortIDArray = sortIDArray;
			
			//[Step1.2] 获取检索指标名称及ID
			string[,] selectedIndexArray = this.TreeLSIndex.GetSelectedDataArray();
			IndexSearches tool = new IndexSearches();
			// The raw tree selection is passed through IndexSearches.GetSelectedIndexDataArray,
			// and only that result reaches the report parameters.
			string[,] newSelectedIndexArray = tool.GetSelectedIndexDataArray(selectedIndexArray);
			para.IndexArray = newSelectedIndexArray;

			//[Step1.3] 获取时间
			string startPeriod = this.periodCtrlStart.ReturnPeriod;
			string endPeriod = this.periodCtrlEnd.ReturnPeriod;
			// Start period at position 0, end period at position 1, each exactly as its PeriodCtrl
			// returned it.
			string[] timeArray = new string[2] {startPeriod,endPeriod};
			para.TimeArray = timeArray;
			//[Step1.3] 获取分析方式
			string analyType;
			analyType = GetAssistantData("Searches","AnalyType");
			// The analysis type string stored on first load is converted to the enum here.
			para.AnalyType = SearchesTypeEnum.GetAnalyTypeEnumByStringValue(analyType);
			//获取X轴是否按合计来检索
			para.XAxesIsTotal = this.chkXIsTotal.Checked?"Y":"N";			
			//获取Y轴是否按合计来检索
			para.YAxesIsTotal = this.chkYIsTotal.Checked?"Y":"N";					
			// Session.Add replaces any earlier value under this key, and all four search pages use
			// the same key, so only the latest submitted search stays stored.
			Session.Add("ConsolidateSearchesParaInfo",para);

			//Step3 调用报表显示
			displayStr="ConsolidateSearchesRpt.aspx?";
			// The script opens the report in a new window without address bar, menu or toolbar;
			// the URL carries no parameters, so the search settings travel only through the
			// Session entry above.
			this.Response.Write("<script language=\"javascript\">window.open(\""+ displayStr+"\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
		}

		#endregion
	}
}
