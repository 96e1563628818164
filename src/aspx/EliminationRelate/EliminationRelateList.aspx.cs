/*
 * Lists the company's elimination relations in a paged grid and handles deleting them, switching
 * their state, opening the edit page and exporting the list to a spreadsheet file. The company
 * code and connection string are read from session on every load, and each operation builds a new
 * EliminationRelateSystem from them. Each paging handler fetches one page from
 * RetrieveEliminationRelateList by zero-based index, recomputes the page count, sets the one-based
 * CurrentPageNo and rebinds the grid. Grid columns and event handlers are built in OnInit on every
 * request, so row commands and paging clicks raised by a postback reach ItemCommand and the paging
 * methods. The hidden TimeStamp and State columns carry the values those handlers need.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Constant;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;
using System.IO;
using System.Data.SqlClient;




namespace SELSARO.HBBB.Web.aspx.EliminationRelate
{
	/// <summary>
	/// 抵销关系
	/// </summary>
	public class EliminationRelateList : PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label lblElimRelateList;
		protected TableCtl TableControl;

		/// <summary>
		/// Company code read from session in Page_Load; every data call is scoped by it together
		/// with ACCCONNSTR.
		/// </summary>
		private string myFirmID;

		protected System.Web.UI.HtmlControls.HtmlInputButton btnExportExcel;		

		private string ACCCONNSTR;
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Expires = 0 makes the page expire at once, so the browser does not show a cached
			// list after a delete or a state change.
			Response.Expires = 0;
			FunctionCode = PageConstant.EliminationRelateList;
			myFirmID= GetSessionStringValue(SESSION_FIRMCODE);
			ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);
			if (!IsPostBack)
			{
				EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
				// Data is fetched here only on the first load, and index 0 is the first page. On
				// postbacks the paging, delete and state handlers rebind the grid instead.
				EliminationRelateData data = ers.RetrieveEliminationRelateList(0);
				// With no data the page counters are still set from GetCount, but nothing is
				// bound.
				if(data == null)
				{
					InitIndex();
					return;
				}

				TableControl.DataSource=data;
				TableControl.DataMember=EliminationRelateData.EliminationRelateTable;
				// InitIndex runs before DataBind so that PageCount and CurrentPageNo are set when
				// the grid renders. CurrentPageNo becomes 1, or 0 when there are no records.
				InitIndex();
				TableControl.DataBind();
				
			}
		}

		/// <summary>
		/// Deletes the relation using its row timestamp and then reloads the first page. For state
		/// "0", any exception from ers.Delete propagates. For other states a SqlException is caught
		/// and ok stays false, so no success message appears, but the grid is still refreshed.
		/// </summary>
		private void Delete(string rowID,string state,string stamp)
		{
			bool ok = false;
		    EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
		    int ier = HBBBString.GetInt(rowID);
			    if(state.Equals("0"))
			    {
				    ok=ers.Delete(ier,stamp);
                }
                else
			    {
				    try
				    {
					    ok=ers.Delete(ier,stamp);
                    }
				    catch(SqlException)//普通的delete的错误情况
				    {
				    }
                }
                if(ok)
				{
					lblMessage.Text=resMgr.GetString("Report.DeleteOK");
				}
            
		    // InitializePage only sets the data source and the page counters, and it resets the
		    // view to page 1; the DataBind that follows renders the result.
		    InitializePage();
            TableControl.DataBind();
		}

		/// <summary>
		/// 启用或禁用某抵销关系 //状态是未启用、已禁用、已启用
		/// </summary>
		/// <param name="rowID"></param>
		/// <param name="state"></param>
		private void Apply(string rowID,string state,string stamp)
		{
			int ier = HBBBString.GetInt(rowID);
		
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			// States "0" and "2" move to 1 only when AllIsApplyingInER confirms that every subject
			// involved is enabled. State "1" moves to 2 with no check. Any other state value
			// changes nothing. The row timestamp goes with every SetState call.
			if(state.Equals("0"))
			{
				//先检查所有涉及到科目的启用情况，如果科目都已启用，则可以启用；否则，需要先启用科目，才能启用此关系
				if(ers.AllIsApplyingInER(ier))
					ers.SetState(ier,1,stamp);
				else
					lblMessage.Text = "此抵销关系不能启用，因为相关的科目没有完全启用";
			}
			else if(state.Equals("1"))
			{
				ers.SetState(ier,2,stamp);
			}
			else if(state.Equals("2"))
			{
				//先检查所有涉及到科目的启用情况，如果科目都已启用，则可以启用；否则，需要先启用科目，才能启用此关系
				if(ers.AllIsApplyingInER(ier))
					ers.SetState(ier,1,stamp);
				else
					lblMessage.Text = "此抵销关系不能启用，因为相关的科目没有完全启用";
			}
			// As in Delete, the grid is reloaded from the first page whatever the outcome.
			InitializePage();
			TableControl.DataBind();
		}
 

		/// <summary>
		/// 表格中的Commond事件 
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		private void ItemCommand( object source ,DataGridCommandEventArgs  e)
		{
			// Reads the id, timestamp and state from labels in the clicked row. InitializeTable
			// binds these three fields as hidden columns.
			System.Web.UI.Control item =(System.Web.UI.Control) e.Item;
			Label labelItem = (Label)item.FindControl("EliminationRelateID");
			string id=labelItem.Text; 
			labelItem = (Label)item.FindControl("TimeStamp");
			string stamp=labelItem.Text;
			labelItem = (Label)item.FindControl("State");    
			string state=labelItem.Text;

			if(e.CommandName=="Delete" )
			{
				Delete(id,state,stamp);
			}
			if(e.CommandName=="States")
			{
				Apply(id,state,stamp);
			}

			if(e.CommandName == "Update")
			{
				// The edit page reads EliminationRelateID, State, Flag and TimeStamp from this
				// query string. Flag=edit enables its inputs, and the timestamp is compared with
				// the stored row before editing.
				Response.Redirect("UpdateEliminationRelate.aspx?EliminationRelateID="+id+"&State="+state+"&Flag=edit&TimeStamp="+stamp+"");
			}
		}


		private void First(object sender,System.EventArgs e)
		{
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			EliminationRelateData data = ers.RetrieveEliminationRelateList(0);
			SetPageCount();
			// Index 0 fetches the first page, while CurrentPageNo counts from 1.
			TableControl.CurrentPageNo = 1;
			TableControl.DataSource=data;
			TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
			TableControl.DataBind();
		}
		private void Front(object sender,System.EventArgs e)
		{
			if(TableControl.CurrentPageNo >1)
			{
				EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
				// The prefix decrement moves CurrentPageNo back one page, and the extra -1 turns
				// it into a zero-based index. For example, on page 3 CurrentPageNo becomes 2 and
				// index 1 is fetched.
				EliminationRelateData data = ers.RetrieveEliminationRelateList(--TableControl.CurrentPageNo-1);
				SetPageCount();
				TableControl.DataSource=data;
				TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
				TableControl.DataBind();
			}
		}
		private void Next(object sender,System.EventArgs e)
		{
			if(TableControl.CurrentPageNo < TableControl.PageCount)
			{
				EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
				// For example, on page 2 of 5 CurrentPageNo becomes 3 and zero-based index 2 is
				// fetched. The guard above stops at the last page.
				EliminationRelateData data = ers.RetrieveEliminationRelateList(++TableControl.CurrentPageNo-1);
				SetPageCount();
				TableControl.DataSource=data;
				TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
                TableControl.DataBind();
			}
		}
		private void Last(object sender,System.EventArgs e)
		{
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			// PageCount here is the value stored by the previous SetPageCount call; the count is
			// refreshed only after this fetch.
			EliminationRelateData data = ers.RetrieveEliminationRelateList(TableControl.PageCount-1);
			SetPageCount();
			TableControl.CurrentPageNo = TableControl.PageCount;
			TableControl.DataSource=data;
			TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
			TableControl.DataBind();
		}
		private void GoTo(object sender,System.EventArgs e)
		{
			int gotopageTop = TableControl.NavigationBarTop.GotoIndex; //获取顶部导航栏传回的转到页
			int gotopageButtom =TableControl.NavigationBarButtom.GotoIndex;//获取底部导航栏传回的转到页
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			EliminationRelateData data = null;
			// Both navigation bars report a goto index, and the larger one is taken as the bar the
			// user used. A page outside 1..PageCount, including 0, is ignored and the grid stays
			// as it is.
			if(gotopageTop>gotopageButtom)  //与顶部导航栏的转到页匹配
			{
				if(gotopageTop > 0 && gotopageTop <=TableControl.PageCount)
				{
					data = ers.RetrieveEliminationRelateList(gotopageTop-1);
					SetPageCount();
					TableControl.CurrentPageNo = gotopageTop;
					TableControl.DataSource=data;
					TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
					TableControl.DataBind();
				}
			}
			else  //否则与底部导航栏的转到页匹配
			{
				if(gotopageButtom > 0 && gotopageButtom <=TableControl.PageCount)
				{
					data = ers.RetrieveEliminationRelateList(gotopageButtom-1);
					SetPageCount();
					TableControl.CurrentPageNo = gotopageButtom;
					TableControl.DataSource=data;
					TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
					TableControl.DataBind();
				}
			}
		}
		/// <summary>
		/// 初始化页面索引值
		/// </summary>
		private void InitIndex()
		{	
			// SetPageCount queries the total record count, so each call reaches the database.
			int pagecount = SetPageCount();
			if(pagecount==0)
				SetPageNo(0);
			else
				SetPageNo(1);
		}
	 
		/// <summary>
		/// 设置页面索引值
		/// </summary>
		/// <returns></returns>
		private int SetPageCount()
		{	
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			int total =  ers.GetCount();
			HBBBSysParaSystem sys = new HBBBSysParaSystem(ACCCONNSTR);
            int perNum = sys.LineNumPerPage;
			// Rounds up so that a partial last page counts. For example, 45 records at 20 per page
			// gives 3 pages, and 0 records gives 0.
			int pageCount=(int)Math.Ceiling((double)total/(double)perNum);
			TableControl.PageCount = pageCount;


			return pageCount;
						
		}

		/// <summary>
		/// 分页索引方法
		/// </summary>
		/// <param name="CurrentNo"></param>
		private void SetPageNo(int CurrentNo)
		{
			TableControl.CurrentPageNo = CurrentNo;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			FunctionCode = PageConstant.EliminationRelateList;
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
            // Columns and paging handlers are added on every request, before base.OnInit, so they
            // exist when postback events are dispatched.
            InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnExportExcel.ServerClick += new System.EventHandler(this.btnExportExcel_ServerClick);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/// <summary>
		/// 初始化当前页面
		/// </summary>
		private void InitializePage()
		{
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			// Always loads the first page. Callers must call DataBind afterwards, as Delete and
			// Apply do.
			EliminationRelateData data = ers.RetrieveEliminationRelateList(0);
			InitIndex();
			TableControl.DataSource = data;
			TableControl.DataMember = EliminationRelateData.EliminationRelateTable;
		}

		/// <summary>
		/// 初始化表格
		/// </summary>
		private void InitializeTable()
		{
			TableControl.OnPagingFirstHandler +=new TableCtl.PagingFirstHandler(First);
			TableControl.OnPagingFrontHandler += new TableCtl.PagingFrontHandler(Front);
			TableControl.OnPagingNextHandler += new TableCtl.PagingNextHandler(Next);
			TableControl.OnPagingLastHandler += new TableCtl.PagingLastHandler(Last);
			TableControl.OnPagingTurnToHandler += new TableCtl.PagingTurnToHandler(GoTo);
			TableControl.OnItemCommandHandler += new TableCtl.ItemCommandHandler(ItemCommand);
			
			// Hidden id column; IdentityColumnCaption below names the same field.
			TemplateColumn tc = TableControl.AddDataColumn("");//流水号
			tc.Visible = false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "EliminationRelateID";
			
			// Each State entry sets the icon, tooltip and confirmation shown for rows whose State
			// field equals its Value. For states 1 and 2, the confirmation warns that the entries
			// generated from the relation will be deleted as well.
			State[] states = new State[3];
			states[0].Value = "0"; //未启用
			states[0].Enabled = true;
			states[0].ToolTip = resMgr.GetString("ConsItem.DeleteReport");
			states[0].ImageUrl="../../../Image/hbbb/Table/delete.gif";
			states[0].ConfirmMsg="确认要删除此抵销关系么？！";

			states[1].Value = "1";			//已启用
			states[1].Enabled = true;
			states[1].ToolTip =resMgr.GetString("ConsItem.DeleteReport");
			states[1].ImageUrl="../../../Image/hbbb/Table/delete.gif";
			states[1].ConfirmMsg ="删除已应用的抵销关系，将删除根据该抵销关系生成的抵销分录，请确认是否删除！";
			
			states[2].Value = "2";		//已禁用
			states[2].Enabled = true;
			states[2].ToolTip = resMgr.GetString("ConsItem.DeleteReport");
			states[2].ImageUrl="../../../Image/hbbb/Table/delete.gif";
			states[2].ConfirmMsg = "删除已应用的抵销关系，将删除根据该抵销关系生成的抵销分录，请确认是否删除！";
			tc = TableControl.AddMultiState2Column(states,PageConstant.Delete);

			((MultiStateColumnTemplate2)tc.ItemTemplate).BindColumnCaption = "State";

			State[] states3 = new State[3];
			states3[0].Value = "0"; //未启用
			states3[0].Enabled = true;
			states3[0].ImageUrl="../../../Image/hbbb/Table/modify.gif";
			states3[0].ToolTip = resMgr.GetString("ConsItem.ModifyReport");		

			states3[1].Value = "1";			//已启用
			states3[1].Enabled = true;
			states3[1].ToolTip = resMgr.GetString("ConsItem.ModifyReport");
			states3[1].ImageUrl="../../../Image/hbbb/Table/modify.gif";
			states3[2].Value = "2";		//已禁用
			states3[2].Enabled = true;
			states3[2].ToolTip = resMgr.GetString("ConsItem.ModifyReport");
			states3[2].ImageUrl="../../../Image/hbbb/Table/modify.gif";


			tc = TableControl.AddMultiState2Column(states3,PageConstant.Update);
			((MultiStateColumnTemplate2)tc.ItemTemplate).BindColumnCaption = "State";

			// In this column the tooltip for each state names the action Apply performs: apply for
			// 0, stop for 1 and enable for 2.
			State[] states2 = new State[3];	//申请启用
			states2[0].Value = "0";
			states2[0].Enabled = true;
			states2[0].ToolTip = "应用";
			states2[0].ImageUrl="../../../Image/hbbb/Table/Checkout.gif";
			states2[0].ConfirmMsg= "确定要应用此抵销关系么？";
			

			states2[1].Value = "1";			//停用
			states2[1].Enabled = true;
			states2[1].ToolTip = "停用";			
			states2[1].ImageUrl="../../../Image/hbbb/Table/Employ.gif";
			states2[1].ConfirmMsg= "确定要停用此抵销关系么？";

			states2[2].Value = "2";		//启用
			states2[2].Enabled = true;
			states2[2].ToolTip = "启用";	
			states2[2].ImageUrl="../../../Image/hbbb/Table/Cease.gif";
			states2[2].ConfirmMsg= "确定要启用此抵销关系么？";

			
			tc = TableControl.AddMultiState2Column(states2,PageConstant.States);
			((MultiStateColumnTemplate2)tc.ItemTemplate).BindColumnCaption = "State";
			
			tc = TableControl.AddDataColumn(resMgr.GetString("Content.SampleHeaderName"));
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "EliminationRelateName";

			tc = TableControl.AddDataColumn("借方科目编码");
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "DebtorItemCode";

			tc = TableControl.AddDataColumn("借方科目名称");
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "DebtorItemName";

			tc = TableControl.AddDataColumn("贷方科目编码");
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "LenderItemCode";

			tc = TableControl.AddDataColumn("贷方科目名称");
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "LenderItemName";

			tc = TableControl.AddDataColumn("状态");
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption = "StateName";

			// The hidden TimeStamp and State columns feed ItemCommand, which reads them back from
			// the clicked row.
			tc = TableControl.AddDataColumn("");//时间戳
			tc.Visible=false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="TimeStamp";

			tc = TableControl.AddDataColumn("");//状态
			tc.Visible=false;
			((DataColumnTemplate)tc.ItemTemplate).BindColumnCaption="State";
  
			
			TableControl.IdentityColumnCaption = "EliminationRelateID";
			
			
		
		}

		private void btnExportExcel_ServerClick(object sender, System.EventArgs e)
		{
			EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
			EliminationRelateData data =ers.RetrieveEliminationRelateList(-3);
			DataTable dt = data.Tables["EliminationRelate"];
			// These fields are removed before export; the six captions passed to ExcelHelper
			// describe the columns that remain.
			dt.Columns.Remove("EliminationRelateID");
			dt.Columns.Remove("BanlanceDeal");
			dt.Columns.Remove("IsInclude");
			dt.Columns.Remove("ChildID");
			dt.Columns.Remove("State");
			dt.Columns.Remove("TimeStamp");
			ExcelHelper hp = new ExcelHelper(new string[]{"名称","借方科目编码","贷方科目编码","借方科目名称","贷方科目名称","状态"},dt);
			hp.TitleHead = "公司名称："+GetSessionStringValue(SESSION_FIRMNAME)
				+"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;编码："+GetSessionStringValue(SESSION_FIRMCODE)
				+"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;日期："+System.DateTime.Now.ToShortDateString();
			hp.MaxRecords =2000;
			string htmlContent=hp.Export();
			string appPath =Request.ApplicationPath;
			string physicalPath = Request.PhysicalApplicationPath;
			// The file name is built only from today's date, so every export on the same day
			// overwrites the same file in HBBBClient.
			string filename = System.DateTime.Now.ToString("yyyy-MM-dd")+".xls";
			string strFileName = physicalPath+"/HBBB/HBBBClient/"+filename;
			FileInfo file = new FileInfo(strFileName);

			// An existing file is deleted before CreateText writes the new content. In both
			// branches the writer is disposed in finally, even if Write throws.
			if(!file.Exists)
			{
				StreamWriter objStreamWriter = file.CreateText();
				try 
				{
					objStreamWriter.Write(htmlContent);
				} 
				finally
				{
					if(objStreamWriter != null) ((IDisposable)objStreamWriter).Dispose();
				}
			}
			else
			{
				file.Delete();
				StreamWriter objStreamWriter = file.CreateText();
				try 
				{
					objStreamWriter.Write(htmlContent);
				} 
				finally
				{
					if(objStreamWriter != null) ((IDisposable)objStreamWriter).Dispose();
				}

			}

			// The browser opens the written file through its URL under the application path; the
			// script is written straight into the response.
			string strFullPath = Request.Url.Scheme+"://"+Request.Url.Authority + appPath +"/HBBB/HBBBClient/"+filename;
			Response.Write("<script language=\"javascript\">window.open(\""+strFullPath+"\",\"_blank\",\"location=no,menubar=yes,toolbar=no,resizable=yes\");</script>");				
			
		}

	}
}
