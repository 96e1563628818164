/*
 * Builds the query form for a consolidated search over one chosen category, with a time range and
 * a set of indexes as its axes. The first request loads the category drop-down, the index tree and
 * the two period controls. It also saves SampleID, SampleType and the analysis type for the
 * postback. Clicking the search button packs the category, indexes, period range and total flags
 * into a ConsolidateSearchesParaInfo and puts it in Session. It then writes script that opens
 * ConsolidateSearchesRpt.aspx in a separate window.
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
	/// Summary description for ConsolidateSearchesBySameSortXTimeYIndex.
	/// </summary>
	public class ConsolidateSearchesBySameSortXTimeYIndex : SELSARO.HBBB.Web.common.PageBase
	{
		#region Page Controls
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.TextBox txtSearchesTable;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
		protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
		/// <summary>
		/// Filled from the ConsolidateSort rows; exactly one selected entry is sent as the search
		/// category.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList drpSort;
		/// <summary>
		/// Tree of indexes for the sample; the checked nodes are collected on the search click.
		/// </summary>
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;
		protected System.Web.UI.WebControls.Button btnSearches;
		/// <summary>
		/// Together with periodCtrlEnd, supplies the two ends of the time range sent to the report.
		/// </summary>
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlStart;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlEnd;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label4;
		#endregion
	
		#region Object Internal Variables

		/// <summary>
		/// Set from the session in each handler that needs it, because page fields start empty on
		/// every request.
		/// </summary>
		private string strConn;
		/// <summary>
		/// Used only to fetch the missing-parameter message.
		/// </summary>
		private ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;
	
		#endregion
	
		#region Load Page

		/// <summary>
		/// Run When Load Page Initialize
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loading happens only on the first request, so the drop-down is filled once and is
			// not duplicated on postbacks.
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
					// A blank SampleID raises a CommonException with the Error.ParaIsNull resource
					// text, so nothing is queried without a sample.
					CommonException fe = new CommonException();
					fe.ErrorCause = this.rm.GetString("Error.ParaIsNull");
					throw fe;
				}			

				//Step3 取出数据
				//[Step3.1] 获取分类检索统计横向/纵向汇总信息
				ConsolidateSortSystem conSortdataOperator = new ConsolidateSortSystem(strConn);
				// The category list is scoped by both the session's firm code and the sample ID
				// string.
				ConsolidateSortData consolidateSortData = conSortdataOperator.GetConsolidateSortListBySampleID(firmCode,sampleID);
				this.SetSortDropListSelect(consolidateSortData);
			
				//[Step3.3] 获取指标选择信息
				IndexDefineSystem defineIndexdataOperator = new IndexDefineSystem(strConn);
				// The index data uses the integer produced by HBBBString.ToInt from the same
				// SampleID.
				IndexData indexData = defineIndexdataOperator.GetDefineIndexNeedDataBySampleID(intSampleID,"complex");
				this.SetIndexTreeListSelect(indexData);

				
				//Step 给常驻的DropDownList赋值
			
				this.periodCtrlStart.UCSelfName = "periodCtrlStart";
				// Each control is told its own instance name, matching its field name.
				this.periodCtrlEnd.UCSelfName = "periodCtrlEnd";
			
				this.periodCtrlStart.SampleType = sampleType;
				this.periodCtrlEnd.SampleType = sampleType;
	

				//Step 数据展现
				this.txtSampleName.Text = sampleName;
				this.txtSearchesTable.Text = searchesTable;
				// The click handler later reads the sample type from this text box rather than
				// from the stored assistant data.
				this.txtSampleType.Text = sampleType;
				// Only the exact string "Normal" keeps the total check boxes enabled; any other
				// value, including an empty one, disables both.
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
			// Wires the button and load handlers before the base class's initialization runs.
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
			// Every row of the ConsolidateSort table is appended as an item with SortName as the
			// text and ID as the value, in row order; an empty table adds nothing.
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
			// Source and the "Index" selection rule are set first so that DataBind uses them.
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
			// Re-read because the field assigned during the first request is not available on this
			// postback.
			strConn = GetSessionStringValue(SESSION_ACCCONNSTR);
			string sampleType = HBBBString.ToString(this.txtSampleType.Text);

			string displayStr;

			SearchesTypeEnum.ConsolidateSearchesParaInfo para = new SearchesTypeEnum.ConsolidateSearchesParaInfo();
			// Int32.Parse fails with a FormatException if the stored SampleID is not numeric.
			para.SampleID = Int32.Parse(GetAssistantData("SampleAttrib","SampleID"));		
			para.SampleType = sampleType;			
			para.FirmCode = firmCode;
			para.FirmName = firmName;//增加企业名称信息			
			// This enum value marks the request as the BySameSortXTimeYIndex kind of search.
			para.ConsolidateSearchesType= SearchesTypeEnum.ConsolidateSearchesTypeEnum.BySameSortXTimeYIndex;
			if(this.drpSort.SelectedItem == null)
			{
				return;
			}
			// This gives the report a non-empty caption, for example "分类名称  " followed by the
			// category name. With no categories loaded, the handler returns above without opening a report.
			para.SearchesTypeName = "分类名称  " + this.drpSort.SelectedItem.Text;//解决view视图中名称为空问题
			para.SearchesTableName = this.txtSearchesTable.Text;
			//[Step1.1] 获取检索分类名称及ID
			string selectedValue = this.drpSort.SelectedValue;
			string selectedDisplayName = this.drpSort.SelectedItem.Text;

			// Exactly one row: for example, a selected item with value 7 and text A gives
			// {{"7","A"}}.
			string[,] sortIDArray = new string[1,2] {{selectedValue,selectedDisplayName}};
			para.SortIDArray = sortIDArray;
			
			//[Step1.2] 获取检索指标名称及ID
			string[,] selectedIndexArray = this.TreeLSIndex.GetSelectedDataArray();
			IndexSearches tool = new IndexSearches();
			// Only the array returned by GetSelectedIndexDataArray is sent to the report, not the
			// raw tree selection.
			string[,] newSelectedIndexArray = tool.GetSelectedIndexDataArray(selectedIndexArray);
			para.IndexArray = newSelectedIndexArray;

			//[Step1.3] 获取时间
			string startPeriod = this.periodCtrlStart.ReturnPeriod;
			string endPeriod = this.periodCtrlEnd.ReturnPeriod;
			// The array holds the start period first and the end period second.
			string[] timeArray = new string[2] {startPeriod,endPeriod};
			para.TimeArray = timeArray;
			//[Step1.3] 获取分析方式
			string analyType;
			analyType = GetAssistantData("Searches","AnalyType");
			// Turns the analysis type saved on first load back into its enum value.
			para.AnalyType = SearchesTypeEnum.GetAnalyTypeEnumByStringValue(analyType);
			//获取X轴是否按合计来检索
			para.XAxesIsTotal = this.chkXIsTotal.Checked?"Y":"N";			
			//获取Y轴是否按合计来检索
			para.YAxesIsTotal = this.chkYIsTotal.Checked?"Y":"N";			

			// Session.Add overwrites any earlier entry under this key, which every page in this
			// group shares, so only the latest search is stored.
			Session.Add("ConsolidateSearchesParaInfo",para);

			//Step3 调用报表显示
			displayStr="ConsolidateSearchesRpt.aspx?";
			// The report window is opened with no query string; the parameter object in Session is
			// what carries this search.
			this.Response.Write("<script language=\"javascript\">window.open(\""+ displayStr+"\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
		}

		#endregion
	}
}
