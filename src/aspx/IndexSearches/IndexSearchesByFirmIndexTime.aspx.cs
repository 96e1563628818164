/*
 * A query page where the user picks indicators from a tree, a single firm or a firm tree node, and
 * a start and end period, then opens the report page in a new window. First load reads sample
 * parameters from the request, binds index definitions to TreeLSIndex, and sets up the period
 * controls and assistant data. The firm choice is read from the assistant-data group FirmRefValue
 * (Attribute, ID, Code, Name), and on postbacks txtFirm is refreshed from its Name. The search
 * button gathers everything into an IndexSearchesParaInfo, stores it in session under
 * "IndexSearchesParaInfo", and writes a script that opens IndexSearchesRpt.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.WebControls;

using SELSARO.HBBB.Common.Interface.Index;


namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
	/// <summary>
	/// IndexSearchesByFirmIndexTime 的摘要说明。
	/// </summary>
	public class IndexSearchesByFirmIndexTime : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label lblSearchesType;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtSearchesTable;
		protected System.Web.UI.WebControls.TextBox txtFirm;
		protected System.Web.UI.WebControls.TextBox txtFirmRefValue;
		protected System.Web.UI.WebControls.TextBox txtComplexIndexData;
		protected System.Web.UI.WebControls.CheckBox chkYIsTotal;
		protected System.Web.UI.WebControls.CheckBox CheckBox1;
		protected System.Web.UI.WebControls.CheckBox chkIsTotal;
		protected System.Web.UI.WebControls.CheckBox chkXIsTotal;
		protected System.Web.UI.WebControls.Button btnSearches;
		protected System.Web.UI.HtmlControls.HtmlForm Form;
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeLSIndex;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlStart;
		protected SELSARO.HBBB.Web.modules.component.PeriodCtrl periodCtrlEnd;
		
		private string strConn;

		System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr ;
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "IndexSearches" ;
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
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				strConn = (string)GetSessionStringValue(SESSION_ACCCONNSTR);

				// Request.Params searches the query string, form fields, cookies and server
				// variables for each key.
				string SampleID = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.Params["SampleID"]);
				string SampleName = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.Params["SampleName"]);
				string SearchesTable = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.Params["SearchesTable"]);
				string SampleType = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.Params["SampleType"]);			
				string SearchesType = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.Params["SearchesType"]);
				
				int SampleIDInt = SELSARO.HBBB.Common.Util.HBBBString.ToInt(SampleID);
				
				// An empty SampleID stops the page with a CommonException carrying the resource
				// text Error.ParaIsNull.
				if (SampleID == "" || SampleID.Equals(null))
				{
					SELSARO.HBBB.SystemFramework.UserException.CommonException e1 = new SELSARO.HBBB.SystemFramework.UserException.CommonException();
					e1.ErrorCause = rm.GetString("Error.ParaIsNull");
					throw e1;
				}				

				
				//采用多计划指标树TreeListSelect控件				
				IndexDefineSystem IndexDefine = new IndexDefineSystem(strConn);
				// Index definitions are loaded for the numeric sample id, with the fixed argument
				// "complex".
				IndexData IndexDefineDS = IndexDefine.GetDefineIndexNeedDataBySampleID(SampleIDInt, "complex");
				
				SetIndexTreeListSelect(IndexDefineDS);

				// Each period control gets its own name and the same sample type, so the start and
				// end periods use the same format.
				periodCtrlStart.UCSelfName = "periodCtrlStart";
				periodCtrlEnd.UCSelfName = "periodCtrlEnd";
				
				periodCtrlStart.SampleType = SampleType;
				periodCtrlEnd.SampleType = SampleType;

				txtSampleName.Text = SampleName;
				txtSearchesTable.Text = SearchesTable;
				txtSampleType.Text = SampleType;
				

				//不是正常型报表，则控制复制处属性
				if (SearchesType != "Normal")
				{
					this.chkXIsTotal.Enabled = false;
					this.chkYIsTotal.Enabled = false;
				}
				
				// btnSearches_Click reads SampleAttrib/SampleID and Searches/AnalyType back from
				// this assistant data, not from the request.
				SetAssistantData(("SampleAttrib"),("SampleID"),SampleID) ;
				SetAssistantData(("SampleAttrib"),("SampleType"),SampleType) ;
				SetAssistantData(("Searches"),("AnalyType"),SearchesType) ;
			}
			else
			{
				// On every postback, the firm box is refreshed from the current FirmRefValue name.
				this.txtFirm.Text = this.GetAssistantData("FirmRefValue","Name");
			}

		}
		

		//set the TreeListSelect
		private void SetIndexTreeListSelect(SELSARO.HBBB.Common.Data.IndexData indexData)
		{
			// The tree is rebuilt from the index data set, and SelectRule "Index" is passed to the
			// control before binding.
			this.TreeLSIndex.DataSourceTree = new SELSARO.HBBB.Common.Util.TreeViewBuilderIndex(indexData);
			this.TreeLSIndex.SelectRule = "Index";
			TreeLSIndex.DataBind();
		}
				
		/// <summary>
		/// int.Parse throws if the SampleAttrib/SampleID entry is missing or not numeric, so a
		/// first load must have stored it.
		/// </summary>
		private void btnSearches_Click(object sender, System.EventArgs e)
		{
			strConn = (string)GetSessionStringValue(SESSION_ACCCONNSTR);
			string firmCode = (String)GetSessionStringValue( SESSION_FIRMCODE ) ;

			int SampleID = int.Parse(GetAssistantData("SampleAttrib","SampleID")) ;
			string SampleType =  HBBBString.ToString(txtSampleType.Text);			

			SearchesTypeEnum.IndexSearchesParaInfo para = new SearchesTypeEnum.IndexSearchesParaInfo();

			para.SampleID = SampleID ;
			para.SampleType = SampleType ;

			para.IndexSearchesType = GetSearchesType();

			//firm spread
			if(GetAssistantData("FirmRefValue","Attribute") == "Firm")
				para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.FirmSpread;
			else
				para.FirmSpreadType = SearchesTypeEnum.FirmSpreadTypeEnum.TreeSpread;

			// Example: the type name, two spaces, then the firm name, as in "Type  FirmName".
			para.SearchesTypeName = SearchesTypeEnum.GetIndexSearchesTypeName(para.IndexSearchesType) + "  " +
									HBBBString.ToString(GetAssistantData("FirmRefValue","Name"));	

			para.SearchesTableName = this.txtSearchesTable.Text ;
			
			string strRefValue ;

			// Only one of the two firm fields is filled. Tree spread gets FirmSortArray from the
			// selected node ID, and single-firm spread gets FirmCodeArray.
			if(para.FirmSpreadType == SearchesTypeEnum.FirmSpreadTypeEnum.TreeSpread)
			{	
				
				strRefValue = GetAssistantData("FirmRefValue","ID");

				para.FirmSortArray = new IndexSearchesSystem(strConn).GetSelectedFirmSortArray(strRefValue,SampleID,firmCode);

			}
			else
			{
				para.FirmCodeArray = GetSelectedFirmData();
			}

			//from the TreeLSIndex to the String.
			
			string[,] indexResult = this.TreeLSIndex.GetSelectedDataArray();
			// The tree's selected rows are reshaped by IndexSearches into the IndexArray the
			// report later reads.
			para.IndexArray = new IndexSearches().GetSelectedIndexDataArray(indexResult);
			
			//Sheet ID
			para.SheetIDArray = new IndexSearchesSystem(strConn).GetSheetIDArray(para.SampleID);

						
			// Two rows and one column: [0,0] is the start period and [1,0] is the end period.
			string[,] temp = new string[2,1];

			temp[0,0] = this.periodCtrlStart.ReturnPeriod ;
			temp[1,0] = this.periodCtrlEnd.ReturnPeriod ;			

			para.TimeArray = temp ;

			string strAnalyType = GetAssistantData("Searches","AnalyType");
			// The string comes from the SearchesType request value stored at first load.
			para.AnalyType = SearchesTypeEnum.GetAnalyTypeEnumByStringValue(strAnalyType);
			
			para.XAxesIsTotal = (this.chkXIsTotal.Checked ? "Y" : "N") ;
			para.YAxesIsTotal = (this.chkYIsTotal.Checked ? "Y" : "N") ;

			// Adding under an existing key replaces the earlier parameter block, so each search
			// overwrites the previous one.
			Session.Add("IndexSearchesParaInfo" , para);
			
			string name = "IndexSearchesRpt.aspx?";			

			// The report URL carries no query string, so IndexSearchesRpt.aspx depends on the
			// session entry added above.
			base.Response.Write ("<script language=\"javascript\">window.open(\"" + name + "\",\"_blank\",\"location=no,menubar=no,toolbar=no,resizable=yes\");</script>");
		}

		/// <summary>
		/// Applies the same FirmRefValue/Attribute test as the spread type, giving Firm for "Firm"
		/// and Tree otherwise.
		/// </summary>
		private SearchesTypeEnum.IndexSearchesTypeEnum GetSearchesType()
		{
			if (GetAssistantData("FirmRefValue","Attribute") == "Firm")
			{
				return SearchesTypeEnum.IndexSearchesTypeEnum.Firm;				
			}
			else
			{
				return SearchesTypeEnum.IndexSearchesTypeEnum.Tree;
			}
			
		}
		
		
		/// <summary>
		/// Returns one row: [0,0] is the firm code and [0,1] is the firm name.
		/// </summary>
		private string[,] GetSelectedFirmData()
		{
			string[,] firm = new string[1,2];
			firm[0,0] = GetAssistantData("FirmRefValue","Code");
			firm[0,1] = GetAssistantData("FirmRefValue","Name");

			return firm;
		}
		
		
	}
}
