/*
 * Second step of the work plan flow: shows the consolidation sorts available for the previously
 * chosen sample in a drop-down list. On the first request it rejects a missing SampleID with error
 * 1086, stores the sample ID in assistant data under "WorkParaTwo", fills DropSortName from
 * ConsolidateSortSystem, and also stores the selected sort ID there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
	/// <summary>
	/// 选择“合并范围类型”页面
	/// </summary>
	public class WorkParaTwo : PageBase
	{
		/// <summary>
		/// Error code raised when the request carries no SampleID.
		/// </summary>
		private const long ERROR_SAMPLE_NULL = 1086;	//工作底稿样表未选择


		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.DropDownList DropSortName;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (! IsPostBack)
			{
				//取出辅助数据
				string sampleID=HBBBString.ToString(Request["SampleID"]);
				//抵销方案ID
				string dealFirmCode=HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));

				//检查合法性
				if(HBBBString.IsNull(sampleID))
				{
					//工作底稿样表未选择
					CommonException CEx = new CommonException(ERROR_SAMPLE_NULL);
					throw CEx;
				}


				//取出辅助数据
				string SortID=HBBBString.ToString(Request["SortID"]);
				//*******************保存数据-开始***************************
				//保存到当前页辅助数据中...................
				SetAssistantData("WorkParaTwo","SelectSampleID",sampleID);
				//*******************保存数据-结束***************************
				
				ConsolidateSortSystem consolidateSysSort=new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				// Sorts are looked up by the session firm code and the requested sample ID.
				ConsolidateSortData consolidateSort=consolidateSysSort.GetConsolidateSortListBySampleID(dealFirmCode,sampleID);
				DataTable lTable = consolidateSort.Tables["ConsolidateSort"];
				for (int i=0;i<lTable.Rows.Count;i++)
				{
					string id = HBBBString.ToString(lTable.Rows[i]["ID"]); 
					string sortName = HBBBString.ToString(lTable.Rows[i]["SortName"]); 
					ListItem lItem = new ListItem(sortName,id);

					this.DropSortName.Items.Add(lItem); 
					// A SortID passed back in the request reselects that sort. For example,
					// returning with SortID=5 selects the item whose value is 5.
					if( id.Equals(SortID) )
					{
						lItem.Selected=true;
					}
				}
				// If no sorts are found, nothing is stored for SelectSortID. If the request has no
				// SortID, the first item is chosen, and the chosen item's value is saved.
				if(this.DropSortName.Items.Count>0)
				{
					if( HBBBString.IsNull(SortID) )
					{
						this.DropSortName.SelectedIndex=0;
					}
					string strTemp=this.DropSortName.SelectedItem.Value;
					SetAssistantData("WorkParaTwo","SelectSortID",strTemp);

				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Uses the same WorkParaMain function code as WorkParaThird; it is set before
			// base.OnInit is called.
			this.FunctionCode = "WorkParaMain";	//工作方案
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
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
