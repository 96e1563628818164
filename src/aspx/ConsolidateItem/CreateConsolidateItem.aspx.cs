/*
 * Creates a new consolidation item for the firm in session from a code, a name, a type, and an
 * optional include flag with a rate name. On each postback, Page_Load shows the include checkbox
 * and rate name box only for type "C", and makes the rate name editable only while the checkbox is
 * posted as checked. BtnSave_Click validates the input, derives the parent code from the code's
 * length through GetFatherCode, checks that the parent exists and may take children, and then
 * calls CreateConsolidateItem. Codes of length 4 become top-level items; lengths 7 and 10 need an
 * existing parent.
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
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.Common;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.system;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.ConsolidateItem
{
	public class CreateConsolidateItem : PageBase
    {
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label lblItemName;
        protected System.Web.UI.WebControls.Label lblItemType;
        protected System.Web.UI.WebControls.Label lblIsInclude;
        protected System.Web.UI.WebControls.Label lblRateName;
        protected System.Web.UI.WebControls.TextBox txtItemName;
        protected System.Web.UI.WebControls.DropDownList drpItemType;
        protected System.Web.UI.WebControls.CheckBox chkInclude;
        protected System.Web.UI.WebControls.TextBox txtRateName;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label lblFatherCode;
        protected System.Web.UI.HtmlControls.HtmlInputButton BtnSelect;
        protected System.Web.UI.WebControls.TextBox itemCode;
        ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;//资源载入

        private void Page_Load(object sender, System.EventArgs e)
        {            
            
            // On postbacks the visibility follows the raw posted type and checkbox values; nothing
            // here changes on the first request.
            if(this.Page.IsPostBack)
            {
                string drpType = HBBBString.ToString(Request["drpItemType"]);

                if (drpType.Equals("C"))
                {
                    chkInclude.Visible = true;
                    lblIsInclude.Visible = true;
                    txtRateName.Visible = true;
                    lblRateName.Visible = true;

                    // A checked ASP.NET checkbox posts "on" and an unchecked one posts nothing, so
                    // anything other than "on" counts as unchecked; unchecking clears the rate
                    // name and makes it read-only.
                    if (HBBBString.ToString(Request["chkInclude"]).Equals("on"))
                    {
                        this.txtRateName.ReadOnly = false;
                        txtRateName.CssClass = "textBox";
                    }
                    else
                    {
                        this.txtRateName.ReadOnly = true;
                        txtRateName.Text = "";
                        txtRateName.CssClass = "ReadOnlyTxt";
                    }    
                }
                else
                {
                    // For any type other than "C" the include fields are hidden and reset, so a
                    // value typed earlier under type "C" is not kept.
                    chkInclude.Visible = false;
                    lblIsInclude.Visible = false;
                    txtRateName.Visible = false;
                    lblRateName.Visible = false;

                    chkInclude.Checked = false;
                    txtRateName.Text = "";
                }
            }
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

        private void BtnSave_Click(object sender, System.EventArgs e)
        {  
            string strFirmCode = HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));
            // The local itemCode shadows the itemCode TextBox field; this.itemCode refers to the
            // control.
            string itemCode = this.itemCode.Text;
            string itemName = this.txtItemName.Text;            
            // Taken from the raw form value, so it is null if drpItemType was not posted, and
            // GetTypeName then returns "".
            string itemType = Request["drpItemType"] ;            
            // Both values follow only the checkbox; for types other than "C", Page_Load has
            // already unchecked and cleared the fields earlier in this postback.
            string isInclude = chkInclude.Checked ? "Y" : "N";
            string rateName = chkInclude.Checked ? txtRateName.Text : "";
            string typeName = GetTypeName(itemType);
            // The parent code is computed before validation; GetFatherCode returns null for
            // lengths other than 4, 7 and 10.
            string fatherCode = GetFatherCode(this.itemCode.Text);

            #region 检查科目名称是否为空

            // Checks run in this order, and each failure shows its message in MessageLabel and
            // through SetPageTip, then stops: empty name, non-alphanumeric code, name rejected by
            // IsStrIrregular, and missing rate name when included.
            if (itemName.Trim().Equals(""))
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.CodeCannotEmpty");
                SetPageTip(resMgr.GetString("ConsItem.CodeCannotEmpty"));
                return;
            }
            #endregion

            #region 检查科目编码必须为字母或数字            
            if(!CommonFunction.IsStrAlphanumeric(itemCode))
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.strAlphanumeric");
                SetPageTip(resMgr.GetString("ConsItem.strAlphanumeric"));
                return;
            }
            #endregion
            #region 检查科目名称不能包含等于号
			if(!CommonFunction.IsStrIrregular(itemName))
			{
				MessageLabel.Text = resMgr.GetString("ConsItem.strIrregular");
				SetPageTip(resMgr.GetString("ConsItem.strIrregular"));
				return;
			}
            #endregion
            #region 检查合并汇总时汇总表名不能为空
            // chkInclude.Visible is true only for type "C" after Page_Load, so the rate name is
            // required only for included type "C" items.
            if (chkInclude.Visible && isInclude.Equals("Y") && rateName.Trim().Equals(""))
            {
                MessageLabel.Text = resMgr.GetString("ConsItem.ZCJZCannotEmpty");
                SetPageTip(resMgr.GetString("ConsItem.ZCJZCannotEmpty"));
                return;
            }
            #endregion

            #region 预处理

            // A null parent code means the code length is not 4, 7 or 10; that case is reported in
            // the final else branch.
            if (fatherCode != null)
            {
                SELSARO.HBBB.BusinessFacade.ConsolidateItemSystem system = new ConsolidateItemSystem(strFirmCode, GetSessionStringValue(SESSION_ACCCONNSTR));
                SELSARO.HBBB.Common.Data.ConsolidateItemData data = new SELSARO.HBBB.Common.Data.ConsolidateItemData();
                // The lookup runs before the top-level test too, so for a 4-character code it is
                // called with the single-space parent code; its result is used only in the child
                // branch.
                data = system.RetrieveConsolidateItemByCode(fatherCode);
                #region 如果父节点为空
                // The single space returned for 4-character codes trims to empty, so these items
                // are created with a null parent, using the trimmed name and rate name.
                if (fatherCode.Trim().Equals(""))
                {
                    bool bCreated = system.CreateConsolidateItem(itemCode, null, itemName.Trim(),
                        itemType, typeName, isInclude, rateName.Trim());

                    if (bCreated)
                    {
                        MessageLabel.Text = resMgr.GetString("ConsItem.CreateOK");
                        SetPageTip(resMgr.GetString("ConsItem.CreateOK"));
                    }
                }
#endregion
                #region 父节点不为空
                else if (data.Tables["ConsolidateItem"].Rows.Count != 0)
                {
                    #region 判断父科目是否为末级科目  以及是否已停用
                    // The first returned row supplies the parent's Status and type for the checks
                    // below.
                    string strStatus = Convert.ToString(data.Tables["ConsolidateItem"].Rows[0]["Status"]);
                    string strConsolidateItemType = Convert.ToString(data.Tables["ConsolidateItem"].Rows[0]["ConsolidateItemType"]);
                    // An end-level parent may still take a child while its Status is "0"; at any
                    // other status the create is refused. Example: if parent 1001 is end-level
                    // with Status "1", a new code 1001001 is rejected.
                    if (system.IsConsolidateItemEndLevelByCode(fatherCode))
                    {
                        if (!strStatus.Equals("0"))
                        {
                            MessageLabel.Text = "父级科目必须是非末级科目，末级科目无法增加下级科目";
                            return;
                        }
                    }
                    // Parents of type "S" never take children, whatever their level or status.
                    if (strConsolidateItemType.Equals("S"))
                    {
                        MessageLabel.Text = "系统预置科目，不能增加下级科目";
                        return;
                    }
                    // Unlike the top-level call, the name and rate name are passed here as
                    // entered, untrimmed.
                    bool bCreated = system.CreateConsolidateItem(itemCode, fatherCode, itemName, itemType, typeName, isInclude, rateName);

                    if (bCreated)
                    {
                        MessageLabel.Text = resMgr.GetString("ConsItem.CreateOK");
                        SetPageTip(resMgr.GetString("ConsItem.CreateOK"));
                    }
#endregion
                }
                #endregion
#region   父节点不存在
                else
                {
                    // Reached when a 7- or 10-character code has a parent prefix with no matching
                    // row.
                    MessageLabel.Text = resMgr.GetString("ConsItem.CodeError");
                    SetPageTip(resMgr.GetString("ConsItem.CodeError"));
                    return;
                }
#endregion
            }
#region 科目编码长度不合法
            else
            {
                // Reached for code lengths other than 4, 7 and 10.
                MessageLabel.Text = resMgr.GetString("ConsItem.CodeNumError");
                SetPageTip(resMgr.GetString("ConsItem.CodeNumError"));
            }
#endregion
            #endregion

        }        

        /// <summary>
        /// Empty handler; the rate name's state is set in Page_Load from the posted checkbox value.
        /// </summary>
        private void chkInclude_CheckedChanged(object sender, System.EventArgs e)
        {
        }

		/// <summary>
		/// 得到父科目编码
		/// </summary>
        private string GetFatherCode(string itemCode)
        {
            // Codes form three levels of 4, 7 and 10 characters, each extending its parent by
            // three. Examples: "1001" gives " ", "1001002" gives "1001", "1001002003" gives
            // "1001002", and "10010" gives null.
            int itemlength = itemCode.Length;
            if (itemlength == 4)
            {//当前节点已经为最高节点
                // A non-null value marks a valid top-level code; BtnSave_Click trims it to empty
                // to detect this case.
                return " ";
            }

            if (itemlength == 7)
            {
                return itemCode.Substring(0, 4);
            }
            else if (itemlength == 10)
            {
                return itemCode.Substring(0, 7);
            }
            else
            {
                return null;
            }
        }

		/// <summary>
		/// 得到分类名称
		/// </summary>
        private string GetTypeName(string itemType)
        {
            // Maps "C", "O" and "R" to resource names; any other value, including null or "S",
            // yields an empty type name.
            switch(itemType)
            {
                case "C":
                    return resMgr.GetString("ConsItem.CClass");
                case "O":
                    return resMgr.GetString("ConsItem.OClass");
                case "R":
                    return resMgr.GetString("ConsItem.RClass");
                default:
                    return "";
            }
        }
    }
}
