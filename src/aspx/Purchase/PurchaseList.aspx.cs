/*
 * Lists the current firm's purchase records in a paged TableCtl grid and lets the user delete a
 * record, apply it, or open it for editing. OnInit builds the grid's columns and wires its paging
 * and row-command events on every request. Page_Load binds page index 0 only on the first load.
 * Page_Load reads the firm code and connection string from session into fields, and every data
 * call uses them. Each paging handler fetches one page by zero-based index, refreshes PageCount
 * through SetPageCount, sets CurrentPageNo and rebinds; Delete and Apply instead reset to the
 * first page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Const;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.ConstCode;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;


namespace SELSARO.HBBB.Web.aspx.Purchase
{
	/// <summary>
	/// PageName: PurchaseList.
	/// </summary>
	public class PurchaseList : PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		
		#region Page Controls Declaration

		protected SELSARO.HBBB.Web.modules.component.TableCtl TableControl;
		/// <summary>
		/// Firm code read from session in Page_Load and passed to every GetPurchases and
		/// GetPurchaseCount call.
		/// </summary>
		public string FirmID;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label lblLabel2;

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		/// <summary>
		/// Connection string re-read from session on each Page_Load; every PurchaseSystem and
		/// HBBBSysParaSystem created here receives it.
		/// </summary>
		private string ACCCONNSTR;
		#endregion

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Makes the response expire at once, so the browser fetches the list again instead of
			// showing a cached copy after a delete or apply.
			Response.Expires = 0;
			FunctionCode = "PurchaseList";

			FirmID = GetSessionStringValue(SESSION_FIRMCODE);
			this.ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);
			// On postbacks nothing is bound here; the paging and command handlers load the data
			// they need.
			if(!IsPostBack)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
				PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,0);
				this.Label2.Text = GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				// A null result still runs InitIndex so the page counters are set, but no
				// DataSource is bound.
				if(purchaseData == null)
				{
					InitIndex();
					return;
				}
				TableControl.DataSource = purchaseData;
				TableControl.DataMember = purchaseData.Tables["PurchaseInfo"].TableName;
				// InitIndex runs before DataBind so the grid renders with PageCount and
				// CurrentPageNo already set: CurrentPageNo 1, or 0 when there are no records.
				InitIndex();
				TableControl.DataBind();
			}					
		}
		#endregion
	
		#region Page Main Function

		/// <summary>
		/// Deletes the record whose ID is in rowID, then reloads the first page through
		/// InitializePage and rebinds, so the user lands on page 1 whatever page they were on.
		/// </summary>
		private void Delete(string rowID)
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			// rowID is the text of the hidden PurchaseID label in the clicked row.
			int PurchaseID = HBBBString.GetInt(rowID);
			purchaseSystem.Delete(PurchaseID);
			InitializePage();
			TableControl.DataBind();
		}
		/// <summary>
		/// Applies the purchase with the given ID, then, like Delete, reloads and rebinds the first
		/// page.
		/// </summary>
		private void Apply(string rowID, string state)
		{
		
			int PurchaseID = HBBBString.GetInt(rowID);
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			purchaseSystem.ApplyPurchase(PurchaseID);
			InitializePage();
			TableControl.DataBind();
		}
		/// <summary>
		/// Fetches page index 0 and resets the page counters through InitIndex but does not call
		/// DataBind, so callers bind afterwards.
		/// </summary>
		private void InitializePage()
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,0);
			InitIndex();
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
		}

		#endregion

		#region Initialize Table Setting Function

		/// <summary>
		/// Initialize layout of the table  
		/// </summary>
		private void InitializeTable()
		{
			// Routes the grid's paging buttons and row commands to this page's handlers; OnInit
			// makes these subscriptions on every request.
			TableControl.OnPagingFirstHandler   += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFirstHandler(this.First);			
			TableControl.OnPagingFrontHandler   += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFrontHandler(this.Front);			
			TableControl.OnPagingNextHandler    += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingNextHandler(this.Next);			
			TableControl.OnPagingLastHandler    += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingLastHandler(this.Last);			
			TableControl.OnPagingTurnToHandler  += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingTurnToHandler(this.GoTo);			
			TableControl.OnItemCommandHandler  +=new SELSARO.HBBB.Web.modules.component.TableCtl.ItemCommandHandler(this.ItemCommand);


			// Hidden column carrying each row's PurchaseID; ItemCommand reads it back from the
			// control named PurchaseID, and IdentityColumnCaption below uses the same field.
			TemplateColumn col = TableControl.AddDataColumn("");
			col.Visible = false;
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "PurchaseID";

			
			//Delete
			State[] states = new State[2];
			// Each State entry has a Value, "True" or "False", and the column is bound to the
			// row's State field. The "True" entry's OnClick runs an alert script, while the
			// "False" entry has a confirm message before the command.
			states[0].Value = "True";
			states[0].Enabled = true;
			states[0].ImageUrl = "../../../Image/hbbb/Table/delete.gif";
			states[0].ToolTip = "不能删除";
			states[0].EventName = "OnClick";
			states[0].ScriptBlock = "javascript:alert('数据已应用，不能进行删除操作！');";
			states[1].Value = "False";
			states[1].Enabled = true;
			states[1].ToolTip = resMgr.GetString("ConsItem.DeleteReport");
			states[1].ImageUrl = "../../../Image/hbbb/Table/delete.gif";
			states[1].ConfirmMsg = resMgr.GetString("Info.TableDeleteConfirm");
			// "Delete" is the CommandName that ItemCommand tests to call Delete.
			col = TableControl.AddMultiState2Column(states,"Delete");
			((MultiStateColumnTemplate2)col.ItemTemplate).BindColumnCaption = "State";
					
			//Modify
			
			State[] modifystates = new State[2];
			// Same two states as the delete column, except the "False" entry sets no confirm
			// message for editing.
			modifystates[0].Value = "True";
			modifystates[0].Enabled = true;
			modifystates[0].ImageUrl = "../../../Image/hbbb/Table/modify.gif";
			modifystates[0].ToolTip = "不能更改";
			modifystates[0].EventName = "OnClick";
			modifystates[0].ScriptBlock = "javascript:alert('数据已应用，不能进行更改操作！');";
			modifystates[1].Value = "False";
			modifystates[1].Enabled = true;
			modifystates[1].ToolTip = resMgr.GetString("ConsItem.ModifyReport");
			modifystates[1].ImageUrl = "../../../Image/hbbb/Table/modify.gif";

			// "Update" is the CommandName that ItemCommand handles by redirecting to
			// PurchaseModify.aspx.
			col = TableControl.AddMultiState2Column(modifystates,"Update");
			((MultiStateColumnTemplate2)col.ItemTemplate).BindColumnCaption = "State";

			//Apply
			State[] applystates=new State[2];
			// The "True" entry is disabled; the "False" entry asks for confirmation before sending
			// the States command.
			applystates[0].Value = "True";
			applystates[0].Enabled = false;
			applystates[0].ImageUrl = "../../../Image/hbbb/Table/Cease.gif";
			applystates[1].ToolTip = resMgr.GetString("Content.SampleApply");
			applystates[1].Value = "False";
			applystates[1].Enabled = true;
			applystates[1].ToolTip = resMgr.GetString("Content.SampleApply");
			applystates[1].ImageUrl = "../../../Image/hbbb/Table/Checkout.gif";
			applystates[1].ConfirmMsg = resMgr.GetString("Info.PUseConfirm");
			// "States" is the CommandName that makes ItemCommand call Apply.
			col = TableControl.AddMultiState2Column(applystates,"States");
			((MultiStateColumnTemplate2)col.ItemTemplate).BindColumnCaption = "State";

            //采购日期					
			col = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderDate"));
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "PurchaseDate";
			((DataColumnTemplate)col.ItemTemplate).Formater = "{0:yyyy-MM-dd}";

            //注册资本
            col = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderCapitalization"));
            ((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "mCapitalization";
            // The amount format set next, "{0:#,#.00}", shows 1234567.5 as "1,234,567.50"; with
            // only "#" before the point, 0.5 shows as ".50".
            col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;//靠右齐
            ((DataColumnTemplate)col.ItemTemplate).Formater = "{0:#,#.00}";

            //实收资本
			col = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderCapital"));
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "mCapital";
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;//靠右齐
			((DataColumnTemplate)col.ItemTemplate).Formater = "{0:#,#.00}";

            //盈余公积
			col = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderSurplus"));
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "mSurplus";
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;//靠右齐
			((DataColumnTemplate)col.ItemTemplate).Formater = "{0:#,#.00}";

            //利润分配
			col = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderAllot"));
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "mAllot";
			col.ItemStyle.HorizontalAlign = HorizontalAlign.Right;//靠右齐
			((DataColumnTemplate)col.ItemTemplate).Formater = "{0:#,#.00}";

            //应用状态
            string[] StrStates = new string[4];
            // Pairs of stored value and display text: "True" shows the used label and "False" the
            // unused label, both read from resources.
            StrStates[0] = "True";
            StrStates[1] = resMgr.GetString("Content.SampleStateUsed");
            StrStates[2] = "False";
            StrStates[3] = resMgr.GetString("Content.SampleStateUnUsed");
            col = TableControl.AddDataColumn(resMgr.GetString("Content.SampleHeaderApplyState"),StrStates);
            ((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "State";
            
			// Hidden TimeStamp column; ItemCommand passes its text to PurchaseModify.aspx, which
			// compares it with the stored timestamp before editing.
			col = TableControl.AddDataColumn("");
			col.Visible = false;
			((DataColumnTemplate)col.ItemTemplate).BindColumnCaption = "TimeStamp";

			TableControl.IdentityColumnCaption = "PurchaseID";
		
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			FunctionCode = "PurchaseList";
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
				
				this.ID = "PageBase";//页面名称
				this.Load += new System.EventHandler(this.Page_Load);		
		}
		#endregion

		#region Event Handlers

		#region ItemCommand
		/// <summary>
		/// Reads the hidden PurchaseID and TimeStamp labels and the State label from the clicked
		/// row, then dispatches on CommandName.
		/// </summary>
		private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			Label PurchaseID       = (Label)e.Item.FindControl("PurchaseID");			
			string id              = PurchaseID.Text;
			Label TimeStamp        = (Label)e.Item.FindControl("TimeStamp");
			string ts              = TimeStamp.Text;		
			Label State            = (Label)e.Item.FindControl("State");
			string st              = State.Text;
          			
			// Delete and Update are skipped when the row's State text equals "应用"; the States
			// command calls Apply whatever the state.
			if(e.CommandName.Equals("Delete")&&!st.Equals("应用"))
			{
				Delete(id);
			}
			if(e.CommandName.Equals("States"))
			{
				Apply(id,st);
			}
			if(e.CommandName.Equals("Update")&&!st.Equals("应用"))
			{
				// Passes the ID and TimeStamp in the query string; PurchaseModify reads both and
				// throws if the timestamp no longer matches.
				Response.Redirect("PurchaseModify.aspx?PurchaseID=" + id + "&TimeStamp=" + ts);
			}
		}

		#endregion
		#region First
		/// <summary>
		/// Reloads page index 0, refreshes PageCount and sets CurrentPageNo to 1.
		/// </summary>
		private void First(object sender, System.EventArgs e)
		{
		
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,0);
			SetPageCount();
			TableControl.CurrentPageNo = 1;			
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
			TableControl.DataBind();
		}
		#endregion
		#region Front
		private void Front(object sender, System.EventArgs e)
		{
			// Nothing happens on page 1. The pre-decrement moves CurrentPageNo back one and also
			// supplies the zero-based index: from page 3, CurrentPageNo becomes 2 and index 1 is
			// fetched.
			if(TableControl.CurrentPageNo>1)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
				PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,(--TableControl.CurrentPageNo)-1);
				SetPageCount();
				TableControl.DataSource = purchaseData;
				TableControl.DataMember = "PurchaseInfo";
				TableControl.DataBind();
			}
		}
		#endregion
		#region Next
		private void Next(object sender, System.EventArgs e)
		{
			// Moves only while below PageCount; from page 2 of 5, CurrentPageNo becomes 3 and
			// index 2 is fetched.
			if(TableControl.CurrentPageNo<TableControl.PageCount)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
				PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,(++TableControl.CurrentPageNo)-1);
				SetPageCount();
				TableControl.DataSource = purchaseData;
				TableControl.DataMember = "PurchaseInfo";
				TableControl.DataBind();
			}
		}
		#endregion
		#region Last
		private void Last(object sender, System.EventArgs e)
		{
		
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			// Uses PageCount as it stood before SetPageCount refreshes it on the next line; with 3
			// pages, index 2 is fetched and CurrentPageNo becomes 3.
			PurchaseData purchaseData = purchaseSystem.GetPurchases(FirmID,TableControl.PageCount-1);
			SetPageCount();
			TableControl.CurrentPageNo = TableControl.PageCount;			
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
			TableControl.DataBind();
		}
		#endregion
		#region GoTo
		private void GoTo(object sender, System.EventArgs e)
		{
			// The top and bottom navigation bars each hold a go-to index. The larger one is taken
			// as the user's entry, and ties go to the bottom bar: top 4 and bottom 0 fetch index 3
			// and set page 4.
			int topIndex = TableControl.NavigationBarTop.GotoIndex;
			int buttomIndex = TableControl.NavigationBarButtom.GotoIndex;
			PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
			PurchaseData purchaseData = null;
			if(topIndex>buttomIndex)
			{
				// An index outside 1..PageCount leaves the grid unchanged and unbound.
				if(topIndex>0 && topIndex<=TableControl.PageCount)
				{
					purchaseData = purchaseSystem.GetPurchases(FirmID,topIndex - 1);
					SetPageCount();
					TableControl.CurrentPageNo = topIndex;			
					TableControl.DataSource = purchaseData;
					TableControl.DataMember = "PurchaseInfo";
					TableControl.DataBind();
					return;
				}
			}
			else
			{
				// Same range rule for the bottom bar; out-of-range values do nothing.
				if(buttomIndex >0 && buttomIndex <=TableControl.PageCount)
				{
					purchaseData = purchaseSystem.GetPurchases(FirmID,buttomIndex - 1);
					SetPageCount();
					TableControl.CurrentPageNo = buttomIndex;			
					TableControl.DataSource = purchaseData;
					TableControl.DataMember = "PurchaseInfo";
					TableControl.DataBind();
				}
			}
			
		}
		#endregion
		#endregion

		#region Method

		#region Index Page
		/// <summary>
		/// Refreshes PageCount, then sets CurrentPageNo to 1, or to 0 when there are no pages.
		/// </summary>
		private void InitIndex()
		{
			int iPageCount =  SetPageCount();
			if(iPageCount == 0)
			{
				SetPageNo(0);	
			}
			else
			{
				SetPageNo(1);
			}
			
		}
		#endregion

		#region SetPageCount
		/// <summary>
		/// SetPageCount: Set Page Count into PageControl.
		/// </summary>
		private int SetPageCount()
		{
			// Page count is the ceiling of record count over LineNumPerPage: 45 records at 20 per
			// page gives 2.25, so 3 pages; 0 records gives 0 pages.
			PurchaseSystem voucherSystem = new PurchaseSystem(this.ACCCONNSTR);
			int count = voucherSystem.GetPurchaseCount(FirmID);
			HBBBSysParaSystem sysSystem = new HBBBSysParaSystem(this.ACCCONNSTR);
			int pagecount = sysSystem.LineNumPerPage;
			int pages     = (int)Math.Ceiling((double)count/(double)pagecount);
			// Stored on the grid and also returned. The paging handlers call this on every move,
			// so PageCount follows records added or deleted since the last request.
			TableControl.PageCount = pages;
			return pages;
		}
		#endregion
 
		#region SetPageNo
		/// <summary>
		/// SetPageNo: Set current page number into PageControl.
		/// </summary>
		private void SetPageNo(int CurrentNo)
		{
			TableControl.CurrentPageNo = CurrentNo;
		}
		#endregion
	
		#endregion
	}
}
