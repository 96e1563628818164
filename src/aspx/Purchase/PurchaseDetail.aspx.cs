/*
 * Shows one purchase record read-only. On first load it takes PurchaseID from the request, locks
 * the date and amount boxes of the embedded purchase module, fetches the record, and fills the
 * boxes with formatted values.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Web.modules.control;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using System.Globalization;

namespace SELSARO.HBBB.Web.aspx.Purchase
{
	/// <summary>
	/// PurchaseDetail 的摘要说明。
	/// </summary>
	public class PurchaseDetail : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.Label Label1;
		protected SELSARO.HBBB.Web.modules.control.PurchaseModule PurchaseModuleDetail;

		/// <summary>
		/// Set only on the first load, so on postbacks it stays 0.
		/// </summary>
		int purchaseID=0;
		private string ACCCONNSTR;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Replaces the FunctionCode set in OnInit, which runs first.
			this.FunctionCode = "DetailPurchase";

			ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);

			// 在此处放置初始化页的用户代码
			if (!IsPostBack)
			{
			    // A missing PurchaseID gives 0, because Convert.ToInt32 maps a null string to 0.
			    // Non-numeric text throws FormatException.
			    purchaseID = Convert.ToInt32(Request["PurchaseID"]);

				InitControlState();

				PurchaseSystem purchaseSystem = new PurchaseSystem(ACCCONNSTR);
				PurchaseData purchaseData = purchaseSystem.GetPurchaseByPurchaseID(purchaseID);

				InitControlValue(purchaseData);
			}
		}

		 
		private void InitControlState()
		{
			//读方式
			this.PurchaseModuleDetail.PDate.ReadOnly=true;
			this.PurchaseModuleDetail.PCapitalization.ReadOnly=true;
			this.PurchaseModuleDetail.PCapital.ReadOnly=true;
			this.PurchaseModuleDetail.PSurplus.ReadOnly=true;
			this.PurchaseModuleDetail.PAllot.ReadOnly=true;

			this.PurchaseModuleDetail.PDate.CssClass="ReadOnlyTxt";
			this.PurchaseModuleDetail.PCapitalization.CssClass="ReadOnlyTxt";
			this.PurchaseModuleDetail.PCapital.CssClass="ReadOnlyTxt";
			this.PurchaseModuleDetail.PSurplus.CssClass="ReadOnlyTxt";
			this.PurchaseModuleDetail.PAllot.CssClass="ReadOnlyTxt";
			// Disables the module's pref control as well as making the text boxes read-only.
			this.PurchaseModuleDetail.pref.Disabled=true;
		}		
      

		private void InitControlValue(PurchaseData purchaseData)
		{
			// Values are formatted as currency in the current culture and then stripped of that
			// culture's symbol. For example, 1234.5 under a dollar culture becomes $1,234.50 and
			// then 1,234.50.
			string dollar = NumberFormatInfo.CurrentInfo.CurrencySymbol;

			// Reads row 0 of PurchaseInfo. An empty table makes Rows[0] throw, so the record must
			// exist.
			string forDate = string.Format("{0:yyyy-MM-dd}", purchaseData.Tables["PurchaseInfo"].Rows[0]["PurchaseDate"]);
			string forCapitalization = string.Format("{0:C}", purchaseData.Tables["PurchaseInfo"].Rows[0]["mCapitalization"]).Replace(dollar, "");
			string forCapital = string.Format("{0:C}", purchaseData.Tables["PurchaseInfo"].Rows[0]["mCapital"]).Replace(dollar, "");
			string forSurplus = string.Format("{0:C}", purchaseData.Tables["PurchaseInfo"].Rows[0]["mSurplus"]).Replace(dollar, "");
			string forAllot = string.Format("{0:C}", purchaseData.Tables["PurchaseInfo"].Rows[0]["mAllot"]).Replace(dollar, "");

			this.PurchaseModuleDetail.PDate.Text=forDate;
			this.PurchaseModuleDetail.PCapitalization.Text=forCapitalization;
			this.PurchaseModuleDetail.PCapital.Text=forCapital;
			this.PurchaseModuleDetail.PSurplus.Text=forSurplus;
			this.PurchaseModuleDetail.PAllot.Text=forAllot;
		}


		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "PurchaseList";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
