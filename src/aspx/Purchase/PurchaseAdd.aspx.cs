/*
 * Adds one purchase record for the firm whose code is held in the session. Page_Load reads the
 * connection string and firm code on each request and, on the first request, fills the date with
 * today. The save handler first range-checks the four amount fields and packs the firm, date and
 * amounts into an ArrayList. It then rejects a date the firm already has; otherwise it calls
 * AddPurchase and disables the save button on success.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using SELSARO.HBBB.Web.common;
using System.Collections;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Web.aspx.Purchase
{
	/// <summary>
	/// PurchaseAdd 的摘要说明。
	/// </summary>
	public class PurchaseAdd : PageBase
	{
		System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;		
		public string FirmID;
		protected SELSARO.HBBB.Web.modules.control.PurchaseModule PurchaseModuleAdd;
		private string ACCCONNSTR;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// OnInit sets "PurchaseList" first; this assignment replaces it once Load runs.
			FunctionCode = "PurchaseAdd";
			ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);
			if(!IsPostBack)
			{
				InitControls();
			}
			// Set on every request during Load, before BtnSave_Click runs, so the save handler
			// sees the current session's firm.
			FirmID = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
		}
		protected override void OnInit(EventArgs e)
		{
			FunctionCode = "PurchaseList";
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{   
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);			
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			// Each amount must lie between -922337203685477 and 922337203685477 inclusive; for
			// example, 922337203685478 fails with the message below. This check runs before
			// Page.IsValid is consulted, and Convert.ToDecimal throws on text that is not a
			// number.
			if(Convert.ToDecimal(PurchaseModuleAdd.PCapitalization.Text) > 922337203685477 || Convert.ToDecimal(PurchaseModuleAdd.PCapitalization.Text) < -922337203685477 || Convert.ToDecimal(PurchaseModuleAdd.PCapital.Text) > 922337203685477 || Convert.ToDecimal(PurchaseModuleAdd.PCapital.Text) < -922337203685477  || Convert.ToDecimal(PurchaseModuleAdd.PSurplus.Text) > 922337203685477 || Convert.ToDecimal(PurchaseModuleAdd.PSurplus.Text) < -922337203685477  || Convert.ToDecimal(PurchaseModuleAdd.PAllot.Text) > 922337203685477 || Convert.ToDecimal(PurchaseModuleAdd.PAllot.Text) < -922337203685477 )
			{
				lblMessage.Text = "以下四项金额类数据最长不能超过‘922,337,203,685,477’";
				return;
			}			
			
			// The list is positional: firm, date, capitalization, capital, surplus, allot.
			ArrayList alData = new ArrayList();			
			alData.Add(FirmID);
			alData.Add(PurchaseModuleAdd.PDate.Text);
			alData.Add(PurchaseModuleAdd.PCapitalization.Text);
			alData.Add(PurchaseModuleAdd.PCapital.Text);
			alData.Add(PurchaseModuleAdd.PSurplus.Text);
			alData.Add(PurchaseModuleAdd.PAllot.Text);

			if(Page.IsValid)
			{
				PurchaseSystem pSystem = new PurchaseSystem(ACCCONNSTR);
				// True means the firm already has a purchase on that date, so only the message is
				// shown and nothing is added.
				if(pSystem.GetSameDate(FirmID,Convert.ToDateTime(PurchaseModuleAdd.PDate.Text)))
				{
					lblMessage.Text = resMgr.GetString("Content.PSaveMsg");
				}
				else
				{
					if(pSystem.AddPurchase(alData))
					{
						lblMessage.Text = resMgr.GetString("Info.RoleAddSuccess");
						// Disabling the button keeps the same data from being saved again from
						// this page.
						BtnSave.Enabled=false;
						pSystem = null;
					}
				}				
			}
			else
				lblMessage.Text=resMgr.GetString("Info.SaveFailure");
		}

		private void InitControls()
		{
			// Formatted as four-digit year, month and day, the form that Convert.ToDateTime parses
			// back in BtnSave_Click.
			PurchaseModuleAdd.PDate.Text = System.DateTime.Today.ToString("yyyy-MM-dd");
		}
	}
}
