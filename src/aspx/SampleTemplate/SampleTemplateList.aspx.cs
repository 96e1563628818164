/*
 * Shows the current firm's sample templates in a paged table, with delete, modify and edit actions
 * on each row. OnInit builds the columns and wires the paging and row-command handlers on every
 * request, so they exist before postback events are raised. Page_Load then reads the connection
 * string from session, and on the first request only it loads page index 0. Each paging handler
 * fetches one page through SampleTemplateSystem using a zero-based page index, while the table's
 * CurrentPageNo counts from 1. The total row count that comes back with each page becomes the
 * table's PageCount, which Next, Last and GoTo use as the upper bound.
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
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using System.Resources;
using SELSARO.HBBB.Common.Util;



namespace SELSARO.HBBB.Web.aspx.SampleTemplate
{
	/// <summary>
	/// SampleTemplateList 的摘要说明。
	/// </summary>
	public class SampleTemplateList : PageBase
	{
		//资源
		private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
		const int ERROR_EDITOPRATIONFORBIDDEN=2049;
		
	
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label2;
		protected SELSARO.HBBB.Web.modules.component.TableCtl SampleTemplateTable;


		/// <summary>
		/// Connection string for the template queries. Page_Load sets it on every request, before
		/// the paging handlers that read it run.
		/// </summary>
		private string strCnn="";
		/// <summary>
		/// Holds only the page fetched during the current request. Every handler fetches again
		/// rather than reusing earlier data.
		/// </summary>
		private SELSARO.HBBB.Common.Data.SampleTemplateData sampleTemplateData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			FunctionCode = "SampleTemplate";
			strCnn = GetSessionStringValue(SESSION_ACCCONNSTR);
			if(!IsPostBack)
			{
				SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
				int TempCount=0;
				string  sFirmCode=this.GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				// The last argument is the zero-based page index, so 0 is the first page.
				// TempCount comes back holding the total number of templates, which sizes the
				// pager.
				sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,0);

				SampleTemplateTable.DataSource = sampleTemplateData;
				SampleTemplateTable.DataMember ="SampleTemplate";
			
				 // Paging is set from the total count before binding, so the table renders
				 // navigation for the right number of pages.
				 this.InitIndex(TempCount);
				SampleTemplateTable.DataBind();

			}
		}

	
		private  void InitializeTable()
		{
			


			// Each navigation button of the table raises one of these events, and each handler
			// reloads the matching page from the database.
			SampleTemplateTable.OnPagingFirstHandler += new TableCtl.PagingFirstHandler(this.First);
			this.SampleTemplateTable.OnPagingFrontHandler +=new  TableCtl.PagingFrontHandler(this.Front);
			this.SampleTemplateTable.OnPagingNextHandler += new  TableCtl.PagingNextHandler(this.Next);
			this.SampleTemplateTable.OnPagingLastHandler += new TableCtl.PagingLastHandler(this.Last);
			this.SampleTemplateTable.OnPagingTurnToHandler += new TableCtl.PagingTurnToHandler(GoTo);
			SampleTemplateTable.OnItemCommandHandler+=new TableCtl.ItemCommandHandler(this.ItemCommand);
			
			
			/*************************隐藏列*******************/
			TemplateColumn tc = SampleTemplateTable.AddDataColumn("");
			// Hidden columns carry each row's template ID and stamp, so ItemCommand can read them
			// back by control name.
			tc.Visible = false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="SampleTemplateID";

			tc = SampleTemplateTable.AddDataColumn("");
			tc.Visible = false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="TemplateStamp";

			//添加一个 删除 按钮
		    
				
				SampleTemplateTable.AddImageButtonColumn("../../../image/hbbb/table/delete.gif",resMgr.GetString("Content.Delete"),resMgr.GetString("Info.SampleTemplateDeleteConfirm"),"Delete");
 				

				//添加一个 编辑 按钮
				// 方式一：在当前窗口打开编辑页面
				//系统样本模板不能进行编辑！
				
				
				
				State[] modiStates = new State[2];
				// These two states are keyed by the Type values "T" and "S", and the column is
				// bound to Type below. A "T" row gets a working modify button, while an "S" row
				// only gets an alert that system templates cannot be edited.
				modiStates[0].Value = "T";
				modiStates[0].Enabled = true;
				modiStates[0].ToolTip = resMgr.GetString("Content.ModiSampleTemplate");
				modiStates[0].ImageUrl = "../../../image/hbbb/table/modify.gif";
				modiStates[0].EventName = "OnClick";
				// The %SampleTemplateID%, %TName% and %TemplateStamp% markers name row columns.
				// '_self' replaces the list page, and return false stops the image button from
				// posting back.
				modiStates[0].ScriptBlock = "javascript:window.open('AddSampleTemplate.aspx?TemplateID=%SampleTemplateID%&TemplateName=%TName%&Stamp=%TemplateStamp%','_self','location=no,menubar=no,toolbar=no,resizable=yes');return false;";
				modiStates[1].Value = "S";
				modiStates[1].Enabled = true;
				modiStates[1].ToolTip = resMgr.GetString("Content.ModiSampleTemplate");
				modiStates[1].ImageUrl = "../../../image/hbbb/table/modify.gif";
				modiStates[1].EventName = "OnClick";
				// The localized message is placed inside a single-quoted script string, so it must
				// not contain a single quote.
				modiStates[1].ScriptBlock = "{alert('" + resMgr.GetString("Content.EditSystemSampleTemplate")  + "');return false;}";
				MultiStateColumnTemplate2 mt2 = (MultiStateColumnTemplate2)SampleTemplateTable.AddMultiState2Column(modiStates,"Edit").ItemTemplate;
				mt2.BindColumnCaption="Type";
				

				// 方式二： 直接进入编辑单页面
				State[] editStates = new State[2];
				// The second edit action opens EditSampleTemplate.aspx in a new window with only
				// the template ID. System templates are blocked the same way.
				editStates[0].Value = "T";
				editStates[0].Enabled = true;
				editStates[0].ToolTip = resMgr.GetString("Content.EditSampleTemplate");
				editStates[0].ImageUrl = "../../../image/hbbb/table/edit.gif";
				editStates[0].EventName = "OnClick";
				editStates[0].ScriptBlock = "javascript:window.open('EditSampleTemplate.aspx?TemplateID=%SampleTemplateID%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;";
				editStates[1].Value = "S";
				editStates[1].Enabled = true;
				editStates[1].ToolTip = resMgr.GetString("Content.EditSampleTemplate");
				editStates[1].ImageUrl = "../../../image/hbbb/table/edit.gif";
				editStates[1].EventName = "OnClick";
				editStates[1].ScriptBlock = "{alert('" + resMgr.GetString("Content.EditSystemSampleTemplate")  + "');return false;}";
				MultiStateColumnTemplate2 mt = (MultiStateColumnTemplate2)SampleTemplateTable.AddMultiState2Column(editStates,"Edit").ItemTemplate;
				mt.BindColumnCaption="Type";

			/***********************************************/

			DataColumnTemplate dc;
			// Visible columns: template name, type and creation time.
			dc = (DataColumnTemplate)SampleTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderName")).ItemTemplate;
			dc.BindColumnCaption="TName";

			// Pairs of raw value and display text: "S" shows the localized system-template label
			// and "T" shows an empty cell.
			string[] cValues={"S",resMgr.GetString("Content.SystemSampleTemplate"),"T",""};	
			dc = (DataColumnTemplate)SampleTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleTemplateType"),cValues).ItemTemplate;
			dc.BindColumnCaption="Type";

			dc = (DataColumnTemplate)SampleTemplateTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate")).ItemTemplate;
			dc.BindColumnCaption="CreateTime";


			// The identity column the table uses to tell rows apart.
			SampleTemplateTable.IdentityColumnCaption = "SampleTemplateID";
			
		}



		/// <summary>
		/// Handles row commands, and only "Delete" does anything. The template ID, stamp and type
		/// are read from the row's labels by the names bound in InitializeTable, so these names
		/// must stay in step with the bound column names.
		/// </summary>
		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			//得到模版ID
			Control lblTemplateObj=(Control)e.Item.FindControl("SampleTemplateID");
			string  templateId =((Label)lblTemplateObj).Text;
			
			//得到模版Stamp
			Control TemplateStampObj=(Control)e.Item.FindControl("TemplateStamp");
			string  templateStamp =((Label)TemplateStampObj).Text;

			//得到模版类型
			Control typeObj=(Control)e.Item.FindControl("Type");
			string type=((Label)typeObj).Text;

			if(e.CommandName == "Delete" ) 
			{
				// A system template is recognised by comparing the label text with the localized
				// system-template text. That is the same display value the type column maps from
				// "S".
				if(resMgr.GetString("Content.SystemSampleTemplate").Equals(type))
				{
				
					string strShow=resMgr.GetString("Content.DeleteSystemSampleTemplate");
					// System templates are never deleted. The page only writes a script alert with
					// the localized message.
					Response.Write("<script language=\"javascript\">alert(\"" + strShow + "\",\"_blank\","
								 +"\"location=no,menubar=no,toolbar=no,resizable=yes\");" + "</script>");
				}
				else
				{
					SampleTemplateSystem  sampleTempSys = new SampleTemplateSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
					sampleTempSys.DeleteSampleTemplateByID(HBBBString.ToInt(templateId),templateStamp);

				}

				// After either branch, the list is reloaded from page index 0 and the pager is
				// reset. The user lands on page 1, or page 0 when nothing is left.
				this.InitializePage();
				SampleTemplateTable.DataBind();			
			}
		}


		/// <summary>
		/// 分页的初始化
		/// </summary>

		private void InitializePage()
		{
			// Does the same load as the first request: fetch page index 0, set the data source and
			// recompute paging. The caller does the DataBind.
			SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
			int TempCount=0;
			string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
			sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,0);
			SampleTemplateTable.DataSource = sampleTemplateData;
			SampleTemplateTable.DataMember ="SampleTemplate";
			this.InitIndex(TempCount);
		}

		/// <summary>
		/// 设置记录跳转的页面
		/// </summary>
		/// <param name="RowCount">总的行数</param>
		private void InitIndex(int RowCount)
		{
			int PageCount;
			// Zero rows give zero pages and current page 0. Otherwise the current page is 1, since
			// CurrentPageNo counts from 1.
			PageCount=this.SetPageCount(RowCount);
			if(PageCount==0)//无记录时
			{
				this.SetPageNo(0);
			}
			else
			{
				this.SetPageNo(1);
			}

		}

		/// <summary>
		/// 页面总数
		/// </summary>
		/// <param name="nRowCount">总的行数</param>
		/// <returns></returns>
		private int SetPageCount(int nRowCount)
		{
			// Lines per page come from a system parameter, read through a new HBBBSysParaSystem on
			// each call.
			HBBBSysParaSystem sysPara=new HBBBSysParaSystem(strCnn);
			int nLinePerPage = sysPara.LineNumPerPage;
			// Rounds up so a partial last page counts. For example, 45 rows at 20 lines per page
			// give 2.25 and then 3 pages; 0 rows give 0.
			int PageCount = (int)(Math.Ceiling(((double)nRowCount/nLinePerPage)));
			SampleTemplateTable.PageCount = PageCount;
			return PageCount;
		}

		/// <summary>
		/// 设置当前页号
		/// </summary>
		/// <param name="CurrentNo">当前页</param>
		private void SetPageNo(int CurrentNo)
		{
			SampleTemplateTable.CurrentPageNo=CurrentNo;
		}

		/// <summary>
		/// 第一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void First(object sender, System.EventArgs e)
		{
			SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
			
			int TempCount=0;
			string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
			sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,0);
			
			SetPageCount(TempCount);
			// First always fetches index 0 and shows page 1, whatever the current page is.
			SampleTemplateTable.CurrentPageNo=1;
			SampleTemplateTable.DataSource = sampleTemplateData;
			SampleTemplateTable.DataMember ="SampleTemplate";
			SampleTemplateTable.DataBind();
		}

		/// <summary>
		/// 上一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Front(object sender, System.EventArgs e)
		{
			// This guard keeps the page number from going below 1.
			if (SampleTemplateTable.CurrentPageNo > 1)
			{
				SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
				int TempCount=0;
				string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				// The pre-decrement moves the table back one page before the call, and then 1 is
				// subtracted for the zero-based index. From page 3, CurrentPageNo becomes 2 and
				// index 1 is fetched.
				sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,--SampleTemplateTable.CurrentPageNo-1);
				SetPageCount(TempCount);
				SampleTemplateTable.DataSource = sampleTemplateData;
				SampleTemplateTable.DataMember ="SampleTemplate";
				SampleTemplateTable.DataBind(); 
			}
		}

		/// <summary>
		/// 下一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Next(object sender, System.EventArgs e)
		{
			// Next only moves while the current page is below the PageCount computed on the last
			// fetch.
			if (SampleTemplateTable.CurrentPageNo < SampleTemplateTable.PageCount)
			{
				SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
				int TempCount=0;
				string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				// From page 1, CurrentPageNo becomes 2 and index 1 is fetched.
				sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,++SampleTemplateTable.CurrentPageNo-1);
				SetPageCount(TempCount);
				SampleTemplateTable.DataSource = sampleTemplateData;
				SampleTemplateTable.DataMember ="SampleTemplate";
				SampleTemplateTable.DataBind(); 
			}
		}

		/// <summary>
		/// 最后一页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Last(object sender, System.EventArgs e)
		{
			SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
			
			int TempCount=0;
			string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
			// The index comes from the PageCount stored by the previous fetch. SetPageCount then
			// refreshes PageCount from the new total, and CurrentPageNo follows that refreshed
			// value.
			sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,SampleTemplateTable.PageCount-1);

			SetPageCount(TempCount);
			SampleTemplateTable.CurrentPageNo=SampleTemplateTable.PageCount;
			SampleTemplateTable.DataSource = sampleTemplateData;
			SampleTemplateTable.DataMember ="SampleTemplate";
			SampleTemplateTable.DataBind();
		}

		/// <summary>
		/// 转到第几页
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GoTo(object sender, System.EventArgs e)
		{
			int gotoIndex;
			// Both the top and the bottom navigation bar carry a GotoIndex. The larger value is
			// taken as the requested page, and a tie goes to the bottom bar.
			gotoIndex = SampleTemplateTable.NavigationBarTop.GotoIndex;

			int gotoIndex2=SampleTemplateTable.NavigationBarButtom.GotoIndex;
			SampleTemplateSystem sampleTempSys =new SampleTemplateSystem(strCnn);
			if( gotoIndex > gotoIndex2)
			{
				// Requests of 0 or below, or past PageCount, are ignored without rebinding. For
				// example, top 4, bottom 0 and PageCount 5 fetch index 3 and show page 4.
				if (gotoIndex > 0 && gotoIndex <= SampleTemplateTable.PageCount)
				{
					
					int TempCount=0;
					string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
					sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,gotoIndex-1);
					SetPageCount(TempCount);
					SampleTemplateTable.CurrentPageNo=gotoIndex;
					SampleTemplateTable.DataSource = sampleTemplateData;
					SampleTemplateTable.DataMember ="SampleTemplate";
					SampleTemplateTable.DataBind();
				}
			}
			else
			{
				if (gotoIndex2 > 0 && gotoIndex2 <= SampleTemplateTable.PageCount)
				{
					
					int TempCount=0;
					string  sFirmCode=GetSessionStringValue(PageBase.SESSION_FIRMCODE);
					sampleTemplateData=sampleTempSys.GetSampleTemplateList(sFirmCode,ref TempCount,gotoIndex2-1);
					SetPageCount(TempCount);
					SampleTemplateTable.CurrentPageNo=gotoIndex2;
					SampleTemplateTable.DataSource = sampleTemplateData;
					SampleTemplateTable.DataMember ="SampleTemplate";
					SampleTemplateTable.DataBind();
				}
			}
		}
	
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();

			// Columns and handlers are built here on every request, ahead of Load, so the table's
			// postback events find their handlers.
			InitializeTable();
			FunctionCode = "SampleTemplate";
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
