/*
 * Lists purchase records for the firm chosen in a drop-down, in a paged table whose columns and
 * event handlers are built in OnInit on every request. On the first load, and whenever the firm
 * selection changes, the page fetches page zero of that firm's purchases, recomputes the page
 * count and binds the table. Each paging handler refetches one page by its zero-based index, while
 * TableControl.CurrentPageNo holds the one-based page that is shown. Row commands delete a
 * purchase, apply it, or redirect to the edit page; delete and apply reload the table afterwards.
 * Every business call uses the connection string that Page_Load reads from the session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;

using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.modules.component;
using System.Resources;

namespace SELSARO.HBBB.Web.aspx.Purchase
{
	/// <summary>
	/// PurchaseBrowse 的摘要说明。
	/// </summary>
	public class PurchaseBrowse : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;
		protected SELSARO.HBBB.Web.modules.component.TableCtl TableControl;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		public string FirmID;

		/// <summary>
		/// Supplies the localized column headers, state labels and messages used by this page.
		/// </summary>
		private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		protected System.Web.UI.WebControls.Label lblSampleName;
		protected System.Web.UI.WebControls.Label lblLabel2;
		/// <summary>
		/// Read from the session on each Page_Load, which runs before any postback event handler,
		/// so the value is set before the handlers build their business objects.
		/// </summary>
		private string ACCCONNSTR;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Overwrites the FunctionCode assigned in OnInit, because Load runs later.
			this.FunctionCode = "PurchaseList";

			ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);

			// 在此处放置初始化页的用户代码
			if (!IsPostBack)
			{
				FirmSystem firmSystem = new FirmSystem(ACCCONNSTR);
                FirmData firmData = firmSystem.GetAllFirmsIncludeSealed();
				DropDownList1.DataSource = firmData;
				DropDownList1.DataTextField = "cComAbbName";
				DropDownList1.DataValueField = "cComCode";
				DropDownList1.DataBind();
				// DataBind has already copied the rows into list items, so the data set can be
				// released here.
				firmData.Dispose() ;
				firmData = null ;

				PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
				// After DataBind the first firm is selected, and its code is used to fetch page
				// zero.
				PurchaseData purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value, 0);

				// With no data, only the paging counters are reset and the table is not bound.
				if (purchaseData == null )
				{
					InitIndex() ;
				}
				else
				{
					TableControl.DataSource = purchaseData;
					TableControl.DataMember = purchaseData.Tables["PurchaseInfo"].TableName ;
					// InitIndex runs before DataBind so that the page count and the current page
					// number are in place when the table renders. The current page is 1, or 0 when
					// there are no rows.
					InitIndex();
					TableControl.DataBind();
				}
			}

		}


		#region 删除
		private void Delete(string rowID)
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
			// The row ID arrives as text taken from the hidden label in the clicked row.
			int purchaseID = HBBBString.GetInt(rowID);

			purchaseSystem.Delete(purchaseID);
			// Resets the data source and the paging state after the delete, and DataBind then
			// redraws from page one.
			InitializePage();
			TableControl.DataBind();
		}
		#endregion		

		private void Apply(string rowID,string state)
		{ 
			
			int purchaseID = HBBBString.GetInt(rowID);	

				PurchaseSystem PurchaseSystem = new PurchaseSystem(ACCCONNSTR);

				// A true result shows the resource message. Whatever the result, the table is
				// reloaded.
				if(PurchaseSystem.ApplyPurchase(purchaseID)==true)
			{
				lblMessage.Text=resMgr.GetString("ConsItem.NoUse");
			}
			InitializePage();			
			TableControl.DataBind();
		}
		        				

		#region 初始化
		/// <summary>
		/// Fetches page zero for FirmID, resets the page count and current page, and sets the table
		/// source. Callers must call DataBind themselves.
		/// </summary>
		private void InitializePage()
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
            PurchaseData purchaseData = purchaseSystem.GetPurchases(this.FirmID,0);

			InitIndex();
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
		}

		private void InitializeTable()
		{
			// Runs from OnInit on every request. Dynamically added columns and handlers must exist
			// again on postback for the table's paging and item-command events to reach this page.
			TableControl.OnPagingFirstHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFirstHandler(First);
			TableControl.OnPagingFrontHandler +=new SELSARO.HBBB.Web.modules.component.TableCtl.PagingFrontHandler(Front);
			TableControl.OnPagingNextHandler +=new SELSARO.HBBB.Web.modules.component.TableCtl.PagingNextHandler(Next);
			TableControl.OnPagingLastHandler +=new SELSARO.HBBB.Web.modules.component.TableCtl.PagingLastHandler(Last);
			TableControl.OnPagingTurnToHandler += new SELSARO.HBBB.Web.modules.component.TableCtl.PagingTurnToHandler(GoTo);
			TableControl.OnItemCommandHandler +=new SELSARO.HBBB.Web.modules.component.TableCtl.ItemCommandHandler(ItemCommand);

			// Hidden column bound to PurchaseID. ItemCommand reads its label by that name to find
			// the record behind the clicked row.
			TemplateColumn titleColumnPurchaseID = TableControl.AddDataColumn("");
			titleColumnPurchaseID.Visible = false ;
			((DataColumnTemplate)titleColumnPurchaseID.ItemTemplate).BindColumnCaption = "PurchaseID";

			TemplateColumn titleColumnPurchaseDate = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderDate"));
			((DataColumnTemplate)titleColumnPurchaseDate.ItemTemplate).BindColumnCaption = "PurchaseDate";
			((DataColumnTemplate)titleColumnPurchaseDate.ItemTemplate).Formater = "{0:yyyy-MM-dd}" ;

			// Money columns are right-aligned and use the format {0:#,#.00}, so 1234.5 shows as
			// 1,234.50.
			TemplateColumn titleColumnmCapitalization = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderCapitalization"));
			((DataColumnTemplate)titleColumnmCapitalization.ItemTemplate).BindColumnCaption = "mCapitalization" ;
			titleColumnmCapitalization.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
			((DataColumnTemplate)titleColumnmCapitalization.ItemTemplate).Formater="{0:#,#.00}";

			TemplateColumn titleColumnmCapital = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderCapital"));
			((DataColumnTemplate)titleColumnmCapital.ItemTemplate).BindColumnCaption = "mCapital";
			titleColumnmCapital.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
			((DataColumnTemplate)titleColumnmCapital.ItemTemplate).Formater="{0:#,#.00}";
			
			TemplateColumn titleColumnmSurplus = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderSurplus"));
			((DataColumnTemplate)titleColumnmSurplus.ItemTemplate).BindColumnCaption = "mSurplus";
			titleColumnmSurplus.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
			((DataColumnTemplate)titleColumnmSurplus.ItemTemplate).Formater="{0:#,#.00}";
			
			TemplateColumn titleColumnmAllot = TableControl.AddDataColumn(resMgr.GetString("Content.PHeaderAllot"));
			((DataColumnTemplate)titleColumnmAllot.ItemTemplate).BindColumnCaption = "mAllot";
			titleColumnmAllot.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
			((DataColumnTemplate)titleColumnmAllot.ItemTemplate).Formater="{0:#,#.00}";

			// The value pairs map the State field's text True and False to the localized used and
			// unused labels.
			TemplateColumn titleStateUsed = TableControl.AddDataColumn(resMgr.GetString("Content.SampleHeaderApplyState"), new string[] { 
																		 "True",resMgr.GetString("Content.SampleStateUsed"),
																		 "False",resMgr.GetString("Content.SampleStateUnUsed"),
																	 });
			((DataColumnTemplate)titleStateUsed.ItemTemplate).BindColumnCaption = "State";

			TableControl.IdentityColumnCaption ="PurchaseID";
			
		}		
		#endregion

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "PurchaseBrowse";
			// InitializeComponent wires Load and the drop-down change event, and InitializeTable
			// then builds the columns before base.OnInit runs.
			InitializeComponent();
			InitializeTable();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.DropDownList1_SelectedIndexChanged);
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// Each row holds a label with the ID PurchaseID, created by the hidden column, and its
			// text is the record key.
			Control PurchaseID = e.Item.FindControl("PurchaseID");
			string strPurchaseID = ((Label)PurchaseID).Text ;

			if (e.CommandName=="Delete")
			{
				Delete(strPurchaseID) ;
			}	
			// Reads the row's displayed State label and hands it to Apply together with the ID.
			if (e.CommandName=="States")
			{			
				string state =((System.Web.UI.WebControls.Label)(e.Item.FindControl("State"))).Text;
				Apply(strPurchaseID,state);
			}	
			//更新
			if (e.CommandName=="Update")
			{				
				// Leaves the page, passing the ID to the edit page in the query string.
				Response.Redirect("PurchaseModify.aspx?PurchaseID="+strPurchaseID) ;
			}
		}
		

		#region 分页
		private void First(object sender, System.EventArgs e)
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
			// Page index zero is the first page. SetPageCount recounts the rows, so the count
			// reflects any change since the last request.
			PurchaseData purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,0);

			SetPageCount();

			TableControl.CurrentPageNo = 1;
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
			TableControl.DataBind();
		}

		private void Front(object sender, System.EventArgs e)
		{
			// This guard keeps the page number at one or more.
			if (TableControl.CurrentPageNo > 1)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
				// The pre-decrement updates CurrentPageNo, and the minus one converts it to a
				// zero-based index. From page 3, the control moves to page 2 and page index 1 is
				// fetched.
				PurchaseData purchaseData = 
					purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,
					--TableControl.CurrentPageNo - 1);

				SetPageCount();

				TableControl.DataSource = purchaseData;
				TableControl.DataMember = "PurchaseInfo";
				TableControl.DataBind();
			}
		}

		private void Next(object sender, System.EventArgs e)
		{
			if (TableControl.CurrentPageNo < TableControl.PageCount)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
				// From page 2 of 5, CurrentPageNo becomes 3 and page index 2 is fetched.
				PurchaseData purchaseData = 
					purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,
					++TableControl.CurrentPageNo - 1);

				SetPageCount();

				TableControl.DataSource = purchaseData;
				TableControl.DataMember = "PurchaseInfo";
				TableControl.DataBind();			
			}
		}

		private void Last(object sender, System.EventArgs e)
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
			// Uses the page count stored by an earlier SetPageCount. With 3 pages, index 2 is
			// fetched and CurrentPageNo becomes 3.
			PurchaseData purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,
				TableControl.PageCount - 1);

			SetPageCount();

			TableControl.CurrentPageNo = TableControl.PageCount;
			TableControl.DataSource = purchaseData;
			TableControl.DataMember = "PurchaseInfo";
			TableControl.DataBind();
		}

		private void GoTo(object sender, System.EventArgs e)
		{
			int nTopIndex		= TableControl.NavigationBarTop.GotoIndex ;
			int nButtomIndex	= TableControl.NavigationBarButtom.GotoIndex ;
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
			PurchaseData purchaseData = null ;
			// Both navigation bars carry a go-to index, and the larger one decides. With top 4 and
			// bottom 0, index 3 is fetched and page 4 is shown. Equal values fall through to the
			// bottom bar.
			if ( nTopIndex > nButtomIndex )
			{
				// An index outside 1 to PageCount leaves the table unchanged.
				if (nTopIndex>0 && nTopIndex<=TableControl.PageCount)
				{
					purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,
						nTopIndex - 1 ) ;
					SetPageCount();
					TableControl.CurrentPageNo = nTopIndex ;
					TableControl.DataSource = purchaseData;
					TableControl.DataMember = "PurchaseInfo";
					TableControl.DataBind();	
				}
			}
			else if (nButtomIndex>0 && nButtomIndex<=TableControl.PageCount)
			{
				purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,
					nButtomIndex - 1 ) ;
				SetPageCount();
				TableControl.CurrentPageNo = nButtomIndex ;
				TableControl.DataSource = purchaseData;
				TableControl.DataMember = "PurchaseInfo";
				TableControl.DataBind();
			}
		}
		#endregion

		private void InitIndex()
		{
			// Zero rows give zero pages, and the current page is then set to 0 rather than 1.
			int pageCount = SetPageCount() ;
			if (pageCount == 0 )
				SetPageNo(0);
			else
				SetPageNo(1);
		}

		private int SetPageCount()
		{
			int totalLineNumber = 
				new PurchaseSystem(ACCCONNSTR).GetPurchaseCount(this.DropDownList1.SelectedItem.Value);
			HBBBSysParaSystem hBBBSysParaSystem = new HBBBSysParaSystem(ACCCONNSTR);			
			
			// The rows-per-page value is a system parameter read through HBBBSysParaSystem on each
			// call.
			int lineNumberPerPage = hBBBSysParaSystem.LineNumPerPage;
			// Rounds up: 45 rows at 20 per page gives 2.25, so 3 pages, while 40 rows gives
			// exactly 2.
			int pageCount = (int)Math.Ceiling((double)totalLineNumber / (double)lineNumberPerPage);

			TableControl.PageCount = pageCount;
			return pageCount ;
		}

		private void SetPageNo(int CurrentNo)
		{
			TableControl.CurrentPageNo = 	CurrentNo ;  
		}

		private void DropDownList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
			// Repeats the first-load steps for the newly selected firm, starting again at page
			// zero.
			PurchaseData purchaseData = purchaseSystem.GetPurchases(this.DropDownList1.SelectedItem.Value,0); 

			if (purchaseData == null)
			{
				InitIndex() ;
			}
			else
			{
				TableControl.DataSource = purchaseData;
				TableControl.DataMember = purchaseData.Tables["PurchaseInfo"].TableName ;
				InitIndex();
				TableControl.DataBind();
			}
		}
    }
}
