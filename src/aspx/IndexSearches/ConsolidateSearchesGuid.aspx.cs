/*
 * On first load, fills the sample drop-down with the firm's own consolidatable samples, then
 * appends samples from DevolveSystem, preselects one and records values for the page's client
 * script. Own samples always come first, so comparing the selected position with the own-sample
 * count decides whether chkVolve is checked. Each row's SType is joined into a comma list in
 * txtSampleTypeList, in the same order as the drop-down items. Postbacks leave Page_Load with
 * nothing to do, and every render attaches the client onchange handler to the drop-down.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common ;
using SELSARO.HBBB.Common ;
using SELSARO.HBBB.Common.Data ; 
using SELSARO.HBBB.Common.Enum ;
using SELSARO.HBBB.Common.Resources ;
using SELSARO.HBBB.Common.Util;
using Microsoft.Web.UI.WebControls ;
using SELSARO.HBBB.Common.Interface.Index;

namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
	/// <summary>
	/// ConsolidateSearchesGuid 的摘要说明。
	/// </summary>
	public class ConsolidateSearchesGuid : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.CheckBox chkVolve;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox txtSampleTypeList;
		protected System.Web.UI.WebControls.TextBox txtSearchesTable;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList drpSample;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.HtmlControls.HtmlForm SearchesGuidForm;
		private string strConn;

		System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr ;

		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label lblSame;
		protected System.Web.UI.WebControls.Label lblSpan;
		protected System.Web.UI.WebControls.Label lblTimeIndex;
		protected System.Web.UI.WebControls.Label lblIndexTime;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblNormal;
		protected System.Web.UI.WebControls.Label lblFix;
		protected System.Web.UI.WebControls.Label lblLoop;
		protected System.Web.UI.WebControls.Label lblSortIndex;
		protected System.Web.UI.WebControls.Label lblIndexSort;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// strConn is a per-request field and is assigned only inside this first-load
				// branch.
				strConn = (String)GetSessionStringValue(SESSION_ACCCONNSTR);
				string firmCode = (String)GetSessionStringValue( SESSION_FIRMCODE ) ;
				string SampleID = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request["SampleID"]);
				string SearchesTableName = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request["SearchesTableName"]);
				string SearchesType = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request["SearchesType"]);
				string AnalyType = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request["AnalyType"]);

				string strSampleTypeList;
				string SampleTypeList = "";
                
				// An empty firm code stops the page with a CommonException whose cause is the
				// resource text Error.ParaIsNull.
				if (firmCode == "" || firmCode.Equals(null))
				{
					SELSARO.HBBB.SystemFramework.UserException.CommonException e1 = new SELSARO.HBBB.SystemFramework.UserException.CommonException();
					e1.ErrorCause = rm.GetString("Error.ParaIsNull");
					throw e1;
				}

				SELSARO.HBBB.Common.Data.SampleAttribData sampleAttribData = new SampleAttribData();
				SampleEditSystem CanConsolidationSampleAttribSystem = new SampleEditSystem(strConn);
				sampleAttribData = CanConsolidationSampleAttribSystem.GetCanConsolidationSampleList(firmCode);

				// The count is taken before devolved rows are appended, so it marks the boundary:
				// drop-down positions below it are own samples and positions at or above it are
				// devolved ones. It is also stored as Searches/OwnSampleCount.
				int ownSampleCount = sampleAttribData.Tables["SampleAttrib"].Rows.Count ;
				SetAssistantData(("Searches"),("OwnSampleCount"),ownSampleCount.ToString());
            
				DevolveSystem devolveDataSystem = new DevolveSystem(strConn);
				SELSARO.HBBB.Common.Data.SampleAttribData sampleAttribData1 = devolveDataSystem.GetDevolveConsolidateSampleListByFirmCode(firmCode);
				DataTable devolveSampleTable = sampleAttribData1.Tables["SampleAttrib"];
				
				int i;

				// Each devolved row is imported into the own-sample table, so devolved samples
				// follow the own ones in both the table and the drop-down.
				for(i=0; i< devolveSampleTable.Rows.Count; i++)
				{
					sampleAttribData.Tables ["SampleAttrib"].ImportRow (devolveSampleTable.Rows[i]) ;
				}
				
				DataTable adT = sampleAttribData.Tables["SampleAttrib"] ;
				int rowCount = adT.Rows.Count ;
				// With no rows, the drop-down stays empty and none of the text boxes or the later
				// assistant-data entries are written.
				if (rowCount > 0)
				{
					for (int k=0;k < rowCount ;k++)
					{
						string name = SELSARO.HBBB.Common.Util.HBBBString.ToString(adT.Rows[k]["SName"]) ;
						string id = SELSARO.HBBB.Common.Util.HBBBString.ToString(adT.Rows[k]["SampleAttribID"]) ;
						strSampleTypeList = SELSARO.HBBB.Common.Util.HBBBString.ToString(adT.Rows[k]["SType"]);
						
						// The first SType starts the list and each later one is added after a
						// comma, so rows with types A, B, B give "A,B,B".
						if (SampleTypeList == "")
						{
							SampleTypeList = strSampleTypeList;							
						}
						else
						{
							SampleTypeList = SampleTypeList + "," + strSampleTypeList;							
						}

						ListItem item = new ListItem(name,id) ;
						this.drpSample.Items.Add(item) ;
						// The item whose id matches the SampleID request value is selected, and
						// its type name is shown in txtSampleType.
						if (id.Equals(SampleID))
						{
							item.Selected = true ;
							txtSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(strSampleTypeList));
							
						}
						
					}					
					// This runs only when no SampleID was passed. If a SampleID was passed but
					// matched no row, no item is marked selected, DropDownList reports index 0,
					// and txtSampleType stays empty.
					if (rowCount > 0 && HBBBString.IsNull(SampleID))
					{
						drpSample.Items[0].Selected = true;						
						strSampleTypeList = SELSARO.HBBB.Common.Util.HBBBString.ToString(adT.Rows[0]["SType"]);
						txtSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(strSampleTypeList));
					}
					//固表与弹性表相加时，需要做区分
					if (drpSample.SelectedIndex < ownSampleCount)
					{
						// Example: with 3 own samples, selected index 2 is an own sample and
						// leaves the box unchecked, while index 4 is devolved and checks it.
						chkVolve.Checked = false;
					}
					else
					{
						chkVolve.Checked = true;
					}

					txtSampleTypeList.Text = SampleTypeList;
					txtSearchesTable.Text = SearchesTableName;

					// The selected item's text, plus the SearchesType and AnalyType request values
					// passed through unchanged, are handed to the client as assistant data.
					SetAssistantData(("SampleValue"),("Name"),HBBBString.ToString(drpSample.SelectedItem.Text)) ;
					SetAssistantData(("Searches"),("Type"),SearchesType) ;
					SetAssistantData(("Searches"),("AnalyType"),AnalyType) ;
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode="ConsolidateSearches";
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
			this.PreRender += new System.EventHandler(this.Frm_PreRender);
		}
		#endregion
		
		/// <summary>
		/// The attribute is added on every render and calls drpSample_OnClick in the page's client
		/// script whenever the selection changes.
		/// </summary>
		private void Frm_PreRender(object sender, System.EventArgs e)
		{
			//装入下拉菜单时触发Javascript
			drpSample.Attributes.Add("onchange","drpSample_OnClick()");
		}
		
		
	}
}
