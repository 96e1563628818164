/*
 * Lets a user pick the firm to operate on and stores that choice in the session. myInitialize runs
 * from OnInit on every request, after base.OnInit. It fills RadioFirmList from the user's firm
 * list and preselects either the session firm or, when none is set, the row marked as default.
 * BtnSave_Click saves the posted choice, then reloads the user's firm and copies its code, name
 * and IsAnalyse flag into the session.
 */
namespace SELSARO.HBBB.Web.aspx.OperateFirmSelect
{
	using System;
	using System.Data; 
	using System.Web; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 
	using System.Web.Services.Protocols; 
	using SELSARO.HBBB.Web.common; 
	using SELSARO.HBBB.Common.Data; 
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Common.Util;
    using System.Resources;

	/// <summary>
	/// OperateFirmSelect 的摘要说明。
	/// </summary>
	public class OperateFirmSelect : PageBase
	{
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.RadioButtonList RadioFirmList;
		protected System.Web.UI.WebControls.Label Label9;
    
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

        #region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
            FunctionCode = "OperateFirmSelect";
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
			myInitialize();
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void myInitialize()
		{
			SELSARO.HBBB.Common.Data.OperateFirmSelectData _pData;
			SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem _pSystem = new SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			_pData = _pSystem.GetFirmListByUserCode(GetSessionStringValue(SESSION_USERCODE), GetSessionStringValue(SESSION_ISADMIN));
            int _cnt=_pData.Tables["UserFirmTable"].Rows.Count;
			// With no firms to offer, the list stays empty and saving is disabled.
			if (_cnt==0)
			{
				BtnSave.Enabled = false;
				return;
			}
			for (int i=0;i<_cnt;i++)
			{
				DataRow _row= _pData.Tables["UserFirmTable"].Rows[i];
				ListItem _pItem = new ListItem();
				_pItem.Value = HBBBString.ToString(_row["FirmCode"]);
				_pItem.Text = HBBBString.ToString(_row["FirmName"]);
				// When there is no session firm yet, every row whose IsDefault is "1" is
				// preselected; otherwise only the row matching the session firm code is.
				if (GetSessionStringValue(SESSION_FIRMCODE).Equals(""))
				{
					if (HBBBString.ToString(_row["IsDefault"]).Equals("1"))
					{
						_pItem.Selected = true ;
					}
				}
				else
				{
					if (HBBBString.ToString(_row["FirmCode"]).Equals(GetSessionStringValue(SESSION_FIRMCODE)))
					{
						_pItem.Selected = true;
					}
                }
                RadioFirmList.Items.Add(_pItem);
			}
		}

        private void BtnSave_Click(object sender, System.EventArgs e)
		{
            // The raw posted value is read and checked against the items just rebuilt, so only a
            // firm code that was offered to this user is saved. A missing or unknown value shows
            // the selection prompt instead.
            string selected_firmcode = Request["RadioFirmList"];
            if (selected_firmcode == null || RadioFirmList.Items.FindByValue(selected_firmcode) == null)
            {
                this.MessageLabel.Text = resMgr.GetString("OperateFirmSelect.Select");
                return;
            }
            SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem system = new SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
            bool _b = system.SaveUserFirm(GetSessionStringValue(SESSION_USERCODE), selected_firmcode, GetSessionStringValue(SESSION_ISADMIN));
            // When SaveUserFirm returns false, no message is shown and the session is left
            // unchanged.
            if(_b)
            {
                SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem _pSystem = new SELSARO.HBBB.BusinessFacade.OperateFirmSelectSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                SELSARO.HBBB.Common.Data.OperateFirmSelectData _pData = _pSystem.GetFirmByUserCode(GetSessionStringValue(SESSION_USERCODE), GetSessionStringValue(SESSION_ISADMIN));
                // The session firm is taken from what the store now reports, using the first row.
                // If nothing comes back, the firm is cleared and its status is set to "-1".
                if (_pData.Tables["UserFirmTable"].Rows.Count < 1)
                {
                    SetSessionStringValue(SESSION_FIRMCODE, "");
                    SetSessionStringValue(SESSION_FIRMNAME, "");
                    SetSessionStringValue(SESSION_FIRMSTATUS, "-1");
                }
                else
                {
                    DataRow _pRow = _pData.Tables["UserFirmTable"].Rows[0];
                    SetSessionStringValue(SESSION_FIRMCODE, HBBBString.ToString(_pRow["FirmCode"]));
                    SetSessionStringValue(SESSION_FIRMNAME, HBBBString.ToString(_pRow["FirmName"]));
                    SetSessionStringValue(SESSION_FIRMSTATUS, HBBBString.ToString(_pRow["IsAnalyse"]));
                }
                this.MessageLabel.Text = resMgr.GetString("OperateFirmSelect.SaveOK");
                // The status bar tip shows the new firm name, which is empty in the cleared case.
                SetSystemData("StateBar", "Tip", GetSessionStringValue(PageBase.SESSION_FIRMNAME));
            }
		}
	}
}
