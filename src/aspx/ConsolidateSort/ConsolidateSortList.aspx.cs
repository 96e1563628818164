/*
 * Lists the consolidation sorts of one sample for the session's firm. The user can switch samples,
 * delete a sort, or open pages to modify a sort, view its instances or report its first data. On
 * first load, Page_Load fills the sample drop-down from two sources, picks the requested or first
 * sample and binds the grid. SelectedIndexChanged rebinds the grid for a new choice. Both store
 * the chosen sample ID as assistant data under "ConsolidateSortList"/"SampleID", and ItemCommand
 * reads it back when a Delete is raised.
 */
namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Resources;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.BusinessFacade;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Common.Data;
	using SELSARO.HBBB.Common.Exceptions;
	using SELSARO.HBBB.Web.modules.component;
	using SELSARO.HBBB.Common.Enum;
    using SELSARO.HBBB.Common.Resources;

	public class ConsolidateSortList : PageBase
	{
		#region 控件声明

		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.DropDownList DropDownList_SampleName;
		protected System.Web.UI.WebControls.Label Label1;
		protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi TableCtlNoNavi_ConsolidateSort;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.CheckBox CheckBox1;
        protected System.Web.UI.WebControls.Label lblConsoSortList;

		#endregion

        /// <summary>
        /// Single lookup for every caption and message this page shows.
        /// </summary>
        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		#region 页面加载处理

		private void Page_Load(object sender, System.EventArgs e)
		{
			// On postbacks the drop-down items and the bound grid are not rebuilt here; they have
			// to carry over from the first request.
			if (!IsPostBack)
			{
				// Optional. If it is empty or matches no item, the first item of the drop-down
				// ends up as the selected sample, because DropDownList.SelectedItem falls back to
				// item 0 when nothing is selected.
				string sampleID=HBBBString.ToString(Request["SampleID"]);
				SampleAttribData lSampleAttribData=new SampleAttribData();
				SampleAttribSystem lSampleAttribSystem= new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				string firmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
				// First source: samples from GetCanConsolidationSampleByFirmID for this firm. A
				// match with the requested ID leaves CheckBox1 unchecked.
				lSampleAttribData=lSampleAttribSystem.GetCanConsolidationSampleByFirmID(firmCode);
				DataTable lSampleAttribDataTable=lSampleAttribData.Tables["SampleAttrib"];
				int count=lSampleAttribDataTable.Rows.Count;
				for (int i=0;i<count;i++)
				{	
					string lSName=HBBBString.ToString(lSampleAttribDataTable.Rows[i][SampleAttribData.C_SName]);
					string lSampleAttribId=HBBBString.ToString(lSampleAttribDataTable.Rows[i][SampleAttribData.C_SampleAttribID]);
					ListItem lltm=new ListItem(lSName,lSampleAttribId);
					this.DropDownList_SampleName.Items.Add(lltm);
					if (lSampleAttribId.Equals(sampleID))
					{
						lltm.Selected= true;
						this.CheckBox1.Checked = false;
					}
				}
				// Second source: samples from GetDevolveConsolidateSampleListByFirmCode, appended
				// after the first list. Indexes below count therefore belong to the first source
				// and the rest to the second.
				DevolveSystem lDevolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				SampleAttribData lSampleAttribData2=lDevolveSystem.GetDevolveConsolidateSampleListByFirmCode(firmCode);
				DataTable lSampleAttribDataTable2=lSampleAttribData2.Tables["SampleAttrib"];
				int count2=lSampleAttribDataTable2.Rows.Count;
				for (int i=0;i<count2;i++)
				{	
					string lSName=HBBBString.ToString(lSampleAttribDataTable2.Rows[i][SampleAttribData.C_SName]);
					string lSampleAttribId=HBBBString.ToString(lSampleAttribDataTable2.Rows[i][SampleAttribData.C_SampleAttribID]);
					ListItem lltm=new ListItem(lSName,lSampleAttribId);
					this.DropDownList_SampleName.Items.Add(lltm);
					if (lSampleAttribId.Equals(sampleID))
					{
						// ClearSelection drops any item the first loop selected, because a
						// DropDownList cannot render two selected items. If the same ID appears in
						// both lists, the later item wins and CheckBox1 ends up checked.
						this.DropDownList_SampleName.ClearSelection();
						lltm.Selected= true;
						this.CheckBox1.Checked = true;
					}
				
				}//end for
				// If neither source returns a sample, the grid is left unbound and the box
				// unchecked.
				if (count + count2 >0)
				{
					if (HBBBString.IsNull(sampleID))
					{
						// No sample was requested, so item 0 is chosen and count tells which
						// source it came from. For example, count = 0 and count2 = 3 means item 0
						// is a second-source sample, so the box is checked.
						this.DropDownList_SampleName.Items[0].Selected = true;
						if (count > 0)
							this.CheckBox1.Checked = false;
						else
							this.CheckBox1.Checked = true;
					}
					ConsolidateSortData lConsolidateSortData;
					string lSampleAttribID = this.DropDownList_SampleName.SelectedItem.Value;
					// Saved for ItemCommand, which runs on a later postback and takes the sample
					// from here rather than from the drop-down.
					SetAssistantData("ConsolidateSortList","SampleID", lSampleAttribID);
					lConsolidateSortData = GetConsolidateSortListBySampleID(firmCode,lSampleAttribID);
					TableCtlNoNavi_ConsolidateSort.DataSource = lConsolidateSortData;
					TableCtlNoNavi_ConsolidateSort.DataMember  = lConsolidateSortData.Tables[ConsolidateSortData.CONSOLIDATESORT].TableName;
					TableCtlNoNavi_ConsolidateSort.DataBind();
				}
				else
				{
					this.CheckBox1.Checked = false;
				}
				
				
			}
		}

		/// <summary>
		/// Opens a new ConsolidateSortSystem on the session's connection string for each call and
		/// returns its data set. Callers bind the grid to that set's CONSOLIDATESORT table.
		/// </summary>
		private ConsolidateSortData GetConsolidateSortListBySampleID (string firmCode , string sampleID)
		{
			ConsolidateSortData lConsolidateSortData;
			ConsolidateSortSystem lConsolidateSortSystem = new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			lConsolidateSortData= lConsolidateSortSystem.GetConsolidateSortListBySampleID(firmCode,sampleID);
			return lConsolidateSortData;
		}


		#endregion

		#region 初始化页面TableCtlNoNavi列
		/// <summary>
		/// Builds every grid column and hooks ItemCommand to the grid's command event. OnInit calls
		/// it on each request, ahead of any data binding or command handling.
		/// </summary>
		private void InitializeTable()
		{
			this.TableCtlNoNavi_ConsolidateSort.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(this.ItemCommand);

			TemplateColumn lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddHyperLinkColumn("../../aspx/ConsolidateSort/ModifyConsolidateSort.aspx","../../../Image/hbbb/Table/Modify.gif",resMgr.GetString("Sort.Modify"));
			string[] captions;
			// These captions are given to the modify link, the sort-name link and the grid itself,
			// so those rows are identified by sample ID plus sort ID.
			captions = new string[2]{ ConsolidateSortData.C_SampleID , ConsolidateSortData.C_ID};
			(lHyperLinkColumn.ItemTemplate as HyperLinkColumnTemplate).IdentityColumnCaptions = captions ;	

			// Image button whose command name "Delete" is the only one ItemCommand acts on. The
			// Sort.DeleteInfo string is passed with it.
			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddImageButtonColumn("../../../Image/hbbb/Table/DELETE.gif",
				resMgr.GetString("Sort.Delete"),resMgr.GetString("Sort.DeleteInfo"),"Delete");

			// Client-side button. Its script opens ReportFirstConsolidateData.aspx in a new
			// window, with %SampleID% and %ID% tokens in the query. The closing return false
			// cancels the postback the click would otherwise cause.
			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddImageButtonColumn("../../../image/hbbb/Table/Add.gif",resMgr.GetString("Content.ConsolidateSortReportFirstData"),"ReportFirstData");
			(lHyperLinkColumn.ItemTemplate as ImageButtonColumnTemplate).EventName = "OnClick";
			(lHyperLinkColumn.ItemTemplate as ImageButtonColumnTemplate).ScriptBlock="javascript:window.open('ReportFirstConsolidateData.aspx?SampleID=%SampleID%&ConsolidateSortID=%ID%','_blank','fullscreen=0,location=no,menubar=no,toolbar=no,resizable=yes');return false;";


			// This hidden column and the SampleID and SortStamp columns below carry row values
			// that are not shown. ItemCommand looks up controls named ID and SortStamp in the
			// clicked row.
			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn("");
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_ID;
			lHyperLinkColumn.Visible =false;

			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn("");
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_SampleID;
			lHyperLinkColumn.Visible =false;

			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddHyperLinkDataColumn(resMgr.GetString("Content.ConsolidateSortName"),"../../aspx/ConsolidateSort/ConSolidateInstanceList.aspx");
			(lHyperLinkColumn.ItemTemplate as HyperLinkDataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_SortName;
			(lHyperLinkColumn.ItemTemplate as HyperLinkDataColumnTemplate).IdentityColumnCaptions= captions;

			// Entries alternate between a raw value and its display text, "True" with "是" and
			// "False" with "否". The array is handed to the HasReportFirstData column.
			string[] SResetRateCommandName = new string[4];
			SResetRateCommandName[0]="True";
			SResetRateCommandName[1]="是";
			SResetRateCommandName[2]="False";
			SResetRateCommandName[3]="否";
			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn(resMgr.GetString("Content.ConsolidateSortHasReportFirstData"),SResetRateCommandName);
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_HasReportFirstData;

			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn(resMgr.GetString("Content.ConsolidateSortCreater"));
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_Creater;

			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn(resMgr.GetString("Content.ConsolidateSortCreateTime"));
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_CreateTime;

			lHyperLinkColumn = TableCtlNoNavi_ConsolidateSort.AddDataColumn("");
			(lHyperLinkColumn.ItemTemplate as DataColumnTemplate).BindColumnCaption = ConsolidateSortData.C_SortStamp;
			lHyperLinkColumn.Visible =false;
			this.TableCtlNoNavi_ConsolidateSort.IdentityColumnCaptions = captions;
		}


		/// <summary>
		/// Handles only the "Delete" command; other command names do nothing here. The sample comes
		/// from assistant data, and the sort ID and stamp come from the row's ID and SortStamp
		/// controls. Those controls must be Labels, or the casts throw.
		/// </summary>
		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			if  (e.CommandName =="Delete")
			{
				string sampleID =GetAssistantData("ConsolidateSortList","SampleID");
				string firmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE)) ;
				System.Web.UI.Control ID = e.Item.FindControl("ID");
				System.Web.UI.Control lSortStamp = e.Item.FindControl("SortStamp");
				string sortId = HBBBString.ToString(((Label)ID).Text);
                string timeStamp = HBBBString.ToString(((Label)lSortStamp).Text);
                Delete(firmCode , sampleID , sortId , timeStamp);
			}//end if
		}

		/// <summary>
		/// Passes the sort stamp along with the keys to DeleteConsolidateSortBySortID. On success
		/// the sort list for the same sample is fetched again and rebound. On failure the grid is
		/// not rebound and only the message label changes.
		/// </summary>
		private void Delete(string firmCode ,string sampleID ,string sortID , string timeStamp)
		{
			ConsolidateSortSystem  lConsolidateSortSystem = new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			Boolean deleteResult = lConsolidateSortSystem.DeleteConsolidateSortBySortID(firmCode,sampleID,sortID,timeStamp);
			if (deleteResult)
			{
				ConsolidateSortData lConsolidateSortData = GetConsolidateSortListBySampleID(firmCode,sampleID);
				TableCtlNoNavi_ConsolidateSort.DataSource = lConsolidateSortData;
				TableCtlNoNavi_ConsolidateSort.DataMember =lConsolidateSortData.Tables[ConsolidateSortData.CONSOLIDATESORT].TableName;
				TableCtlNoNavi_ConsolidateSort.DataBind();
			}
			else 
				MessageLabel.Text = resMgr.GetString("Sort.DeleteFaild");

		}

		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// 在此处放置页面初始化的用户代码
			FunctionCode = "ConsolidateSortList";
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			// Runs before base.OnInit so the columns and the ItemCommand handler are in place on
			// every request, postbacks included.
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DropDownList_SampleName.SelectedIndexChanged += new System.EventHandler(this.DropDownList_SampleName_SelectedIndexChanged);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Rebinds the grid for the newly chosen sample and records it for later deletes. It then
		/// asks DevolveSystem how the firm relates to that sample and checks CheckBox1 only for
		/// FirmSampleRelationEnum.DevolveSample. Unlike Page_Load, the box here follows that
		/// relation rather than which list the item came from.
		/// </summary>
		private void DropDownList_SampleName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ConsolidateSortData lConsolidateSortData;
			string lSampleAttribID = this.DropDownList_SampleName.SelectedItem.Value;
			SetAssistantData("ConsolidateSortList","SampleID", lSampleAttribID);
			string firmCode =HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));	
			lConsolidateSortData = GetConsolidateSortListBySampleID(firmCode,lSampleAttribID);
			TableCtlNoNavi_ConsolidateSort.DataSource = lConsolidateSortData;
			TableCtlNoNavi_ConsolidateSort.DataMember  = lConsolidateSortData.Tables[ConsolidateSortData.CONSOLIDATESORT].TableName;
			TableCtlNoNavi_ConsolidateSort.DataBind();

			//重取当前样本是否分摊样本，并设置相应复选框
			DevolveSystem lDevolveSystem = new DevolveSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			FirmSampleRelationEnum lRelationEnum = lDevolveSystem.GetFirmSampleRelation(lSampleAttribID, firmCode);
			if (FirmSampleRelationEnum.DevolveSample == lRelationEnum)
			{
				this.CheckBox1.Checked = true;	
			}
			else
			{
				this.CheckBox1.Checked = false;	
			}
		}
	}
}
