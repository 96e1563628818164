/*
 * Edits one purchase record. On first load it fetches the record named by the PurchaseID query
 * value, fills the PurchaseModule fields, and checks the TimeStamp passed from the list against
 * the stored one, throwing on a mismatch. BtnSave_Click range-checks the four amounts and refuses
 * a changed date that the firm already uses. It then sends the values with the original timestamp
 * to ModifyPurchase.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Const;
using SELSARO.HBBB.Common.Util;


using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.control;

namespace SELSARO.HBBB.Web.aspx.Purchase
{
	/// <summary>
	/// PurchaseModify 的摘要说明。
	/// </summary>
	public class PurchaseModify : PageBase
	{
		#region 页面控件

		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;

		protected SELSARO.HBBB.Web.modules.control.PurchaseModule PurchaseModuleModify;

		/// <summary>
		/// Taken from the PurchaseID query value; Convert.ToInt32 turns a missing value into 0.
		/// </summary>
		private int purchaseID;

		public string FirmID;
		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		private string ACCCONNSTR;
		#endregion

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{
			FunctionCode = "ModifyPurchase";

			//得到页面参数
			purchaseID = Convert.ToInt32(Request["PurchaseID"]);
			FirmID = GetSessionStringValue(SESSION_FIRMCODE);
			this.ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);
			//保存时间戳
			this.ViewState["TimeStamp"] = Request["TimeStamp"].ToString();

			// The TimeStamp from the query string is saved to ViewState on every request,
			// postbacks included. The record is read and checked only on first load, so on
			// postbacks the user's typed values stay in the fields.
			if(!IsPostBack)			
			{
				//获取一条采购记录的信息
				PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);
				PurchaseData purchaseData = purchaseSystem.GetPurchaseByPurchaseID(purchaseID);
				//给页面控件赋初值
				InitControlValue(purchaseData);
			}
		}

		#endregion
		/// <summary>
		/// Copies the first PurchaseInfo row into the edit fields, the date formatted as yyyy-MM-dd
		/// and the amounts as their default strings.
		/// </summary>
		private void InitControlValue(PurchaseData purchaseData)
		{
			string pDate = string.Format("{0:yyyy-MM-dd}",purchaseData.Tables["PurchaseInfo"].Rows[0]["PurchaseDate"]);
			string cap = purchaseData.Tables["PurchaseInfo"].Rows[0]["mCapitalization"].ToString();
			string cal =purchaseData.Tables["PurchaseInfo"].Rows[0]["mCapital"].ToString();
			string sur = purchaseData.Tables["PurchaseInfo"].Rows[0]["mSurplus"].ToString();
			string all = purchaseData.Tables["PurchaseInfo"].Rows[0]["mAllot"].ToString();
					
			PurchaseModuleModify.PDate.Text =pDate;
			PurchaseModuleModify.PCapitalization.Text=cap;
			PurchaseModuleModify.PCapital.Text =cal;
			PurchaseModuleModify.PSurplus.Text =sur;
			PurchaseModuleModify.PAllot.Text = all;
			// The stored timestamp is trimmed before it is compared with the one carried from the
			// list; any difference stops the page with the conflict message.
			if(this.ViewState["TimeStamp"].ToString()!=purchaseData.Tables["PurchaseInfo"].Rows[0]["TimeStamp"].ToString().Trim())			
			{
				throw new ApplicationException(resMgr.GetString("Info.Conflict"));
			}
			// The original date is kept so BtnSave_Click runs the duplicate-date check only when
			// the user changes it.
			this.ViewState["Date"] = pDate;
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Page_Load sets FunctionCode to ModifyPurchase afterwards, replacing this value.
			FunctionCode = "PurchaseList";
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
				this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
				this.ID = "PageBase";//页面名称
				this.Load += new System.EventHandler(this.Page_Load);		
		}
		#endregion

		#region 事件处理过程

		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			// Each amount must lie within ±922337203685477, or a message is shown and nothing is
			// saved. Convert.ToDecimal throws on blank or non-numeric text, so such input raises
			// an exception here instead of showing the message.
			if(Convert.ToDecimal(PurchaseModuleModify.PCapitalization.Text)>922337203685477 || Convert.ToDecimal(PurchaseModuleModify.PCapitalization.Text)<-922337203685477
			|| Convert.ToDecimal(PurchaseModuleModify.PCapital.Text)>922337203685477 || Convert.ToDecimal(PurchaseModuleModify.PCapital.Text)<-922337203685477
			|| Convert.ToDecimal(PurchaseModuleModify.PSurplus.Text)>922337203685477 || Convert.ToDecimal(PurchaseModuleModify.PSurplus.Text)<-922337203685477
			|| Convert.ToDecimal(PurchaseModuleModify.PAllot.Text)>922337203685477 || Convert.ToDecimal(PurchaseModuleModify.PAllot.Text)<-922337203685477)
			{
				this.lblMessage.Text = "以下四项金额类数据最长不能超过‘922,337,203,685,477’";
				return;
			}
			// Fixed parameter order: ID, date, the four amounts, then the original timestamp; keep
			// it in step with what ModifyPurchase reads.
			ArrayList para = new ArrayList();
			para.Add(purchaseID);
			para.Add(PurchaseModuleModify.PDate.Text);
			para.Add(PurchaseModuleModify.PCapitalization.Text);
			para.Add(PurchaseModuleModify.PCapital.Text);
			para.Add(PurchaseModuleModify.PSurplus.Text);
			para.Add(PurchaseModuleModify.PAllot.Text);
			para.Add(this.ViewState["TimeStamp"].ToString());
	
			if(IsValid)
			{
				PurchaseSystem purchaseSystem = new PurchaseSystem(this.ACCCONNSTR);				
				// Runs only when the entered date differs from the loaded one, and then blocks the
				// save if GetSameDate reports that date already exists for the firm.
				if(Convert.ToDateTime(this.ViewState["Date"])!=Convert.ToDateTime(PurchaseModuleModify.PDate.Text) && purchaseSystem.GetSameDate(FirmID,Convert.ToDateTime(PurchaseModuleModify.PDate.Text)))
				{
					
					this.lblMessage.Text=resMgr.GetString("Content.PSaveMsg");
					return;
				}
				purchaseSystem.ModifyPurchase(para);
				this.lblMessage.Text = resMgr.GetString("Info.RoleAddSuccess");
				// Disabled after a successful save so the same timestamp is not submitted a second
				// time.
				BtnSave.Enabled = false;
				purchaseSystem = null;
				return;
			}
			this.lblMessage.Text = resMgr.GetString("Info.SaveFailure");
		}

		#endregion

		
	}
}
