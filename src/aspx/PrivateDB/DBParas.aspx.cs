/*
 * Shows and collects the seven text boxes that describe a private database registration: code,
 * computer, instance, database name, user, password and description. A host page sets
 * OperationType to pick add, modify or details mode. The setter switches the heading and the
 * read-only flags, and records the mode in view state so that Page_Load can reapply the layout on
 * postbacks. DBParameters moves data both ways: its setter copies a PrivateDbParas into the boxes,
 * and its getter refills the same held object from the trimmed box text. Two server validators
 * limit the database name's length and reject separators in the computer name.
 */
namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.SystemFramework.UserException;

	/// <summary>
	///		DBParas 的摘要说明。
	/// </summary>
	public abstract class DBParas : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblDBParasOperation;
		protected System.Web.UI.WebControls.TextBox txtDBCode;
		protected System.Web.UI.WebControls.TextBox txtComputer;
		protected System.Web.UI.WebControls.TextBox txtInstance;
		protected System.Web.UI.WebControls.TextBox txtDBName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.RequiredFieldValidator reqDBCode;
        protected System.Web.UI.WebControls.RequiredFieldValidator reqComputer;
        protected System.Web.UI.WebControls.RequiredFieldValidator reqDBName;
        protected System.Web.UI.WebControls.RequiredFieldValidator reqUserID;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected Ultra.Toolkit.Validation.ValidatorControl valDBCode;
        protected Ultra.Toolkit.Validation.ValidatorControl valInstance;
        protected Ultra.Toolkit.Validation.ValidatorControl valDBName;
        protected Ultra.Toolkit.Validation.ValidatorControl valUserID;
        protected Ultra.Toolkit.Validation.ValidatorControl valPassword;

		#region 设置 labelMessage 的颜色

		private Style lblMsgStyleError;
		private Style lblMsgStyleInfo;

		#endregion

		protected  Ultra.Toolkit.Validation.ValidatorControl ValidatorControl1;
		protected System.Web.UI.WebControls.CustomValidator custValDBName;
        protected System.Web.UI.WebControls.Label lblDbCode;
        protected System.Web.UI.WebControls.Label lblComputer;
        protected System.Web.UI.WebControls.Label lblInstance;
        protected System.Web.UI.WebControls.Label lblDbName;
        protected System.Web.UI.WebControls.Label lblUserName;
        protected System.Web.UI.WebControls.Label lblPwd;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.CustomValidator custValComputer;

        /// <summary>
        /// Object returned by DBParameters. The setter replaces it outright; otherwise it is
        /// refilled in place on each get, so every caller gets this same instance.
        /// </summary>
        private PrivateDbParas dbParas = new PrivateDbParas();

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		/// <summary>
		/// Starts in add mode on every request, and stays there unless Page_Load finds a mode saved
		/// in view state.
		/// </summary>
		private DBOperTypeEnum operType = DBOperTypeEnum.DBAdd;

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The pages set the type on the first load only; it is kept in view state for postbacks.
            if (this.ViewState["OperType"] != null)
                this.operType = (DBOperTypeEnum)this.ViewState["OperType"];
            // Modify mode leaves every field editable except the registration code, which is
            // locked and given the read-only style.
            if (this.operType == DBOperTypeEnum.DBModify)
            {
                this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaModify");
                this.txtDBCode.ReadOnly = true;
                this.txtDBCode.CssClass = "ReadOnlyTxt";
                this.txtComputer.ReadOnly = false;
                this.txtInstance.ReadOnly = false;
                this.txtDBName.ReadOnly = false;
                this.txtUserID.ReadOnly = false;
                this.txtPassword.ReadOnly = false;
                this.txtDescription.ReadOnly = false;
            }
            else if (this.operType == DBOperTypeEnum.DBDetails)
            {
                // Details mode locks all seven boxes and gives each one the read-only style.
                this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaDetail");
                this.txtDBCode.ReadOnly = true;
                this.txtComputer.ReadOnly = true;
                this.txtInstance.ReadOnly = true;
                this.txtDBName.ReadOnly = true;
                this.txtUserID.ReadOnly = true;
                this.txtPassword.ReadOnly = true;
                this.txtDescription.ReadOnly = true;
                this.txtDBCode.CssClass = "ReadOnlyTxt";
                this.txtComputer.CssClass = "ReadOnlyTxt";
                this.txtInstance.CssClass = "ReadOnlyTxt";
                this.txtDBName.CssClass = "ReadOnlyTxt";
                this.txtUserID.CssClass = "ReadOnlyTxt";
                this.txtPassword.CssClass = "ReadOnlyTxt";
                this.txtDescription.CssClass = "ReadOnlyTxt";
            }
            else
            {
                // Add mode, and any other value, unlocks every box but leaves each CssClass as it
                // already is.
                this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaAdd");
                this.txtDBCode.ReadOnly = false;
                this.txtComputer.ReadOnly = false;
                this.txtInstance.ReadOnly = false;
                this.txtDBName.ReadOnly = false;
                this.txtUserID.ReadOnly = false;
                this.txtPassword.ReadOnly = false;
                this.txtDescription.ReadOnly = false;
            }

            // The code box's read-only flag is finally taken from its CssClass, which overrides
            // the branch above. For example, in modify mode the class just set keeps it locked,
            // and in add mode a box still carrying ReadOnlyTxt stays locked.
            if (this.txtDBCode.CssClass == "ReadOnlyTxt")
            {
                this.txtDBCode.ReadOnly = true;
            }
            else
            {
                this.txtDBCode.ReadOnly = false;
            }
        }

		#region Web 窗体设计器生成的代码

        /// <summary>
        /// Wires the event handlers before base initialisation, then builds the error and info
        /// message styles.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);

			#region 初始化ErrorMessage label样式

			this.lblMsgStyleError = new Style();
			this.lblMsgStyleError.CssClass = "LabelMessageError";
			this.lblMsgStyleInfo = new Style();
			this.lblMsgStyleInfo.CssClass = "LabelMessageInfo";

			#endregion
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.custValComputer.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.custValComputer_ServerValidate);
            this.custValDBName.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.custValDBName_ServerValidate);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion

        /// <summary>
        /// Setting the mode updates the heading and read-only flags at once and stores the value in
        /// view state; unlike Page_Load, it never changes CssClass. The add page sets it on every
        /// load. Because a page raises Load before its child controls do, this control's Page_Load
        /// then reads back the same value.
        /// </summary>
        public DBOperTypeEnum OperationType
        {
            get { return this.operType; }
            set
            {
                this.operType = value;
                // Saved because operType is reset to add mode on every request; without this
                // entry, a postback would lose modify or details mode.
                this.ViewState["OperType"] = value;
                if (this.operType == DBOperTypeEnum.DBModify)
                {
                    this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaModify");
                    this.txtDBCode.ReadOnly = true;
                    this.txtComputer.ReadOnly = false;
                    this.txtInstance.ReadOnly = false;
                    this.txtDBName.ReadOnly = false;
                    this.txtUserID.ReadOnly = false;
                    this.txtPassword.ReadOnly = false;
                    this.txtDescription.ReadOnly = false;
                }
                else if (this.operType == DBOperTypeEnum.DBDetails)
                {
                    this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaDetail");
                    this.txtDBCode.ReadOnly = true;
                    this.txtComputer.ReadOnly = true;
                    this.txtInstance.ReadOnly = true;
                    this.txtDBName.ReadOnly = true;
                    this.txtUserID.ReadOnly = true;
                    this.txtPassword.ReadOnly = true;
                    this.txtDescription.ReadOnly = true;
                }
                else
                {
                    this.lblDBParasOperation.Text = resMgr.GetString("Content.PrivateDbParaAdd");
                    this.txtDBCode.ReadOnly = false;
                    this.txtComputer.ReadOnly = false;
                    this.txtInstance.ReadOnly = false;
                    this.txtDBName.ReadOnly = false;
                    this.txtUserID.ReadOnly = false;
                    this.txtPassword.ReadOnly = false;
                    this.txtDescription.ReadOnly = false;
                }
            }
        }
   
        /// <summary>
        /// Accepts names of up to 40 characters, so a 40-character name passes and a 41-character
        /// name fails. A null value throws inside the try and is reported as invalid.
        /// </summary>
        private void custValDBName_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            try
            {
                if (args.Value.Length <= 40)
                {
                    args.IsValid = true;
                    return;
                }
            }
            catch (Exception)
            {
            }
            args.IsValid = false;
        }
       
        /// <summary>
        /// Accepts a computer name only if it contains neither a comma nor a period: "SRV01"
        /// passes, "srv.local" fails. A null value throws and ends up invalid through the catch.
        /// </summary>
        private void custValComputer_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            try
            {
                string val = args.Value;
                if (val.IndexOfAny(new char[]{',','.'}) < 0)
                {
                    args.IsValid = true;
                    return;
                }
            }
            catch (Exception)
            {
            }
            args.IsValid = false;
        }
        /// <summary>
        /// The getter copies the trimmed box text into the held object each time it is read, so
        /// several reads in a row each refresh it again. The setter keeps the given object and
        /// writes its fields into the boxes untrimmed.
        /// </summary>
        public PrivateDbParas DBParameters
        {
            get
            {
                this.dbParas.DbRegisterCode = this.txtDBCode.Text.Trim();
                this.dbParas.Computer = this.txtComputer.Text.Trim();
                this.dbParas.Instance = this.txtInstance.Text.Trim();
                this.dbParas.DBName = this.txtDBName.Text.Trim();
                this.dbParas.DbUser = this.txtUserID.Text.Trim();
                this.dbParas.Pwd = this.txtPassword.Text.Trim();
                this.dbParas.Memo = this.txtDescription.Text.Trim();
    
                return this.dbParas;
            }
            set
            {
                this.dbParas = value;

                this.txtDBCode.Text = this.dbParas.DbRegisterCode;
                this.txtComputer.Text = this.dbParas.Computer;
                this.txtInstance.Text = this.dbParas.Instance;
                this.txtDBName.Text = this.dbParas.DBName;
                this.txtUserID.Text = this.dbParas.DbUser;
                this.txtPassword.Text = this.dbParas.Pwd;
                this.txtDescription.Text = this.dbParas.Memo;           
            
            }
                
        }
    }
}
