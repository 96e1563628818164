/*
 * Edits one consolidation item of the firm in session, identified by the ConsolidateItemCode query
 * value that the list page's Update command sends. On the first request InitControls loads the
 * item into the controls and keeps its Stamp in txtStamp. It also locks the type list for type "S"
 * items and the include fields when Status is "1" or "2". Page_Load then sets the include fields'
 * visibility from the selected type on every request. BtnSave_Click validates the input and sends
 * the changes, with the stored stamp, to UpdateConsolidateItem.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.Common;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.system;
using SELSARO.HBBB.Web.modules.component;

using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.ConsolidateItem
{
	public class UpdateConsolidateItem : PageBase
    {
		#region 定义错误码

        /// <summary>
        /// Error number looked up through CommonException.FindErrorByNumber when the requested code
        /// has no row.
        /// </summary>
        private const int ERROR_ITEMNOTEXIST = 107;

		#endregion

        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.Label lblItemCode;
        protected System.Web.UI.WebControls.Label lblItemName;
        protected System.Web.UI.WebControls.Label lblItemType;
        protected System.Web.UI.WebControls.Label lblIsInclude;
        protected System.Web.UI.WebControls.Label lblRateName;
        protected System.Web.UI.WebControls.TextBox txtItemName;
        protected System.Web.UI.WebControls.DropDownList drpItemType;
        protected System.Web.UI.WebControls.CheckBox chkInclude;
        protected System.Web.UI.WebControls.Label strItemCode;
        protected System.Web.UI.WebControls.TextBox txtRateName;
        protected System.Web.UI.WebControls.Button BtnSelect;
        protected System.Web.UI.WebControls.TextBox txtSystemName;
        protected System.Web.UI.WebControls.Label lblFatherCode;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.WebControls.TextBox txtStamp;
        ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // InitControls runs before the visibility block below, so on the first request that
            // block sees the loaded type and checkbox state rather than the control defaults.
            if(!this.Page.IsPostBack)
            {
				#region 初始化控件

				this.InitControls();

				#endregion
            }       
			#region 根据科目类型展现或隐藏是否合并汇总项目
			// Reads the controls' own state rather than raw form values. Example: an item of type
			// "O" stored with IsInclude "Y" loads checked, but this block then unchecks the box
			// and clears the rate name, so it is shown and saved as not included.
			if (drpItemType.SelectedItem.Value == "C")
			{
				chkInclude.Visible = true;
				lblIsInclude.Visible = true;
				txtRateName.Visible = true;
				lblRateName.Visible = true;
				
				if ( chkInclude.Checked )
				{
					txtRateName.ReadOnly = false;
					txtRateName.CssClass = "textBox";	
				}
				else
				{
					txtRateName.ReadOnly = true;
					txtRateName.Text = "";
					txtRateName.CssClass = "ReadOnlyTxt";
				}
			}
			else
			{
				chkInclude.Visible = false;
				lblIsInclude.Visible = false;
				txtRateName.Visible = false;
				lblRateName.Visible = false;

				chkInclude.Checked = false;
				txtRateName.Text = "";
			}
			#endregion
        }

        protected override void OnInit(EventArgs e)
        {
            FunctionCode = "ConsolidateItem";
            InitializeComponent();
            base.OnInit(e);


        }

        private void InitializeComponent()
        {
            this.BtnSave.Click += new EventHandler(this.BtnSave_Click);
            this.chkInclude.CheckedChanged += new EventHandler(this.chkInclude_CheckedChanged);

            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void InitControls()
        {
            string strFirmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
            // Trimmed before lookup; the list page encodes the value with Server.UrlEncode, and
            // Request returns it decoded.
            string itemCode = HBBBString.Trim(Request["ConsolidateItemCode"]);
            
            SELSARO.HBBB.BusinessFacade.ConsolidateItemSystem system = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));
            SELSARO.HBBB.Common.Data.ConsolidateItemData data = new SELSARO.HBBB.Common.Data.ConsolidateItemData();
            
            data = system.RetrieveConsolidateItemByCode(itemCode);

            // A code with no matching row aborts the request with an exception instead of showing
            // an empty form.
            if(data.Tables["ConsolidateItem"].Rows.Count == 0)
            {
                SELSARO.HBBB.SystemFramework.UserException.CommonException exp = new CommonException();
                exp.FindErrorByNumber(ERROR_ITEMNOTEXIST);
                throw exp;
            }
            
            DataRow row = data.Tables["ConsolidateItem"].Rows[0];
            strItemCode.Text = itemCode;
            txtSystemName.Text = HBBBString.ToString(row["SystemName"]);
            txtItemName.Text = HBBBString.ToString(row["ConsolidateItemName"]);
            txtRateName.Text = HBBBString.ToString(row["RateName"]);      
      
            string strItemType = HBBBString.ToString(row["ConsolidateItemType"]);
            string strStatus = HBBBString.ToString(row["Status"]);

            #region 判断科目类型是否为系统预置科目

            // For type "S" the list is replaced by a single "S" entry, so the type cannot be
            // changed and SelectedItem.Value stays "S" on save.
            if (strItemType.Equals("S"))
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem();

                item.Text = resMgr.GetString("ConsItem.SClass");
                item.Value = "S";
                this.drpItemType.Items.Clear();
                drpItemType.Items.Add(item);
            }
            else
            {
                // GetSelectIndex assumes the list order C, R, O; unknown types select index 0.
                drpItemType.SelectedIndex = GetSelectIndex(HBBBString.ToString(row["ConsolidateItemType"]));
            }
            #endregion

            // Only IsInclude "Y" checks the box; any other value, including empty, leaves it
            // unchecked.
            chkInclude.Checked = (HBBBString.ToString(row["IsInclude"]) == "Y") ? true : false;
            // The stamp is carried in a text box across the postback and handed back unchanged to
            // UpdateConsolidateItem.
            this.txtStamp.Text = HBBBString.ToString(row["Stamp"]);
            #region 判断科目状态是 启用则设置合并主表行 【免编辑】 和 折抵汇总表名  【免编辑】

            // Items at Status "1" or "2" get disabled include and rate name fields; other statuses
            // leave them editable.
            if ((strStatus.Equals("1")) || (strStatus.Equals("2")))
            {
                chkInclude.Enabled = false;
                txtRateName.Enabled = false;
            }        
            #endregion
        }
			


        private void BtnSave_Click(object sender, System.EventArgs e)
        {
            string strFirmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
            // The code comes from the strItemCode label filled in InitControls, not from the query
            // string, so it is the value shown on the page.
            string itemCode = strItemCode.Text;
            string itemName = this.txtItemName.Text;
            string itemType = drpItemType.SelectedItem.Value;
            // The flag is "Y" only for type "C" with the box checked, and only then is the rate
            // name kept; e.g. type "R" with the box checked still saves "N" and an empty rate
            // name.
            string isInclude = itemType.Equals("C") && chkInclude.Checked ? "Y" : "N";
            string rateName = itemType.Equals("C") && chkInclude.Checked ? txtRateName.Text : "";
            string typeName = GetTypeName(itemType);
            string stamp = this.txtStamp.Text;

            #region 科目名称
            // Same name and rate name checks as on the create page, without the code checks since
            // the code cannot be edited here; each failure shows its message and stops.
            if (itemName.Trim().Equals(""))
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.CodeCannotEmpty");
                SetPageTip(resMgr.GetString("ConsItem.CodeCannotEmpty"));
                return;
            }
            #endregion
            #region 检查科目名称不能有等于号
			if(!CommonFunction.IsStrIrregular(itemName))
			{
				MessageLabel.Text = resMgr.GetString("ConsItem.strIrregular");
				SetPageTip(resMgr.GetString("ConsItem.strIrregular"));
				return;
			}
            #endregion
            #region 是否合并汇总
            if (chkInclude.Visible && isInclude.Equals("Y") && rateName.Trim().Equals(""))
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.ZCJZCannotEmpty");
                SetPageTip(resMgr.GetString("ConsItem.ZCJZCannotEmpty"));
                return;
            }
            #endregion
            // A false result shows nothing here; on success the save button is disabled, so the
            // same form cannot be submitted again without reloading the page.
            SELSARO.HBBB.BusinessFacade.ConsolidateItemSystem system = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));
            bool bUpdated = system.UpdateConsolidateItem(itemCode, itemName.Trim(), itemType,
                typeName, isInclude, rateName.Trim(), stamp);
            if (bUpdated)
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.UpdateOK");
                SetPageTip(resMgr.GetString("ConsItem.UpdateOK"));
                BtnSave.Enabled = false;
            }               
        }

        /// <summary>
        /// Empty handler; Page_Load applies the checkbox state on every request.
        /// </summary>
        private void chkInclude_CheckedChanged(object sender, System.EventArgs e)
        {
        }

		/// <summary>
		/// 得到科目类型
		/// </summary>
        private string GetTypeName(string itemType)
        {
            // Same mapping as the create page plus "S", which this page submits for items of that
            // type.
            switch (itemType)
            {
                case "C":
                    return resMgr.GetString("ConsItem.CClass");
                case "O":
                    return resMgr.GetString("ConsItem.OClass");
                case "R":
                    return resMgr.GetString("ConsItem.RClass");
                case "S":
                    return resMgr.GetString("ConsItem.SClass");
                default:
                    return "";
            }
        }

		/// <summary>
		/// 科目类型选择的index位置
		/// </summary>
        private int GetSelectIndex(string itemType)
        {
            // Positions must match the order of the drpItemType items; "S" has no position because
            // InitControls replaces the list for such items.
            switch (itemType)
            {
                case "C":
                    return 0;
                case "R":
                    return 1;
                case "O":
                    return 2;
                default:
                    return 0;
            }
        }
    }
}
