/*
 * Creates an analysis unit that links a firm to a private database. On load, the page fetches the
 * firm and database list through AnalyseFirmSystem, using the account connection string held in
 * session. It passes that list, the connection string and the add operation type to the
 * AnalyseFirmParas control. On save, it uploads a template file, reads the firm code, database
 * code and status selected in that control, and tests the chosen database's connection. It then
 * calls CreateAnalyseFirm and, on success, redirects back to this page with Save=Success. Every
 * outcome is reported in lblMessage.
 */
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls
;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.FunctionProxy.FunctionImplement;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.AnalyseFirm
{
	/// <summary>
	/// AnalyseFirmAdd 的摘要说明。
	/// </summary>
	public class AnalyseFirmAdd : PageBase
	{
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnReturn;
        protected System.Web.UI.WebControls.Label lblMessage;
        /// <summary>
        /// User control that receives the list and operation type in Page_Load and supplies the
        /// user's choices through FirmParas when saving.
        /// </summary>
        protected AnalyseFirmParas AnalyseFirmParasAdd;
        /// <summary>
        /// Built in OnInit. ApplyStyle copies the CSS class onto lblMessage to switch it between
        /// error and info looks.
        /// </summary>
        private Style lblMsgStyleError;
        private Style lblMsgStyleInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            try
            {
                AnalyseFirmSystem system = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                DataSet firmAndDbList = system.GetFirmAndDbList();
                if (firmAndDbList != null)
                {
                    // The Save query value is only present after the redirect at the end of a
                    // successful save, so the success text appears on the page the browser
                    // actually lands on.
                    if (Request["Save"] != null)
                    {
                        lblMessage.Text = "保存成功";
                    }
                }
                else
                {
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    lblMessage.Text = resMgr.GetString("Error.AnalyseFirmDbListError");
                }
                // The control is reassigned on every request, postbacks included, and even when
                // the list is null.
                AnalyseFirmParasAdd.AnalyseFirmData = firmAndDbList;
                AnalyseFirmParasAdd.AccountConnString = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
                AnalyseFirmParasAdd.OperationType = FirmOperTypeEnum.FirmAdd;
                
            }
            catch (Exception ex)
            {
                lblMessage.ApplyStyle(lblMsgStyleError);
                lblMessage.Text = ex.Message;
            }
		}

        private void Page_UnLoad(object sender, System.EventArgs e)
        {

        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
            // The styles are created in OnInit so they already exist when Page_Load and the click
            // handlers apply them.
            lblMsgStyleError = new Style();
            lblMsgStyleError.CssClass = "LabelMessageError";
            lblMsgStyleInfo = new Style();
            lblMsgStyleInfo.CssClass = "LabelMessageInfo";
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.Unload += new System.EventHandler(this.Page_UnLoad);
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                //获取分析单元模版上传信息
                BinTransSvr.clsBinTransSvrClass binTransSvrClass = new BinTransSvr.clsBinTransSvrClass();
                // The path is resolved relative to this page. The returned identifier is passed as
                // the last argument of CreateAnalyseFirm.
                string uuid = binTransSvrClass.UploadBinaryFile(Server.MapPath("../../component/template.cll"));
                // 获取页面输入数据
                string privateDbCode;
                string firmCode;
                DataSet firmAndDbList;
                AnalyseFirmSystem analyseFirmSystem;
                try
                {
                    analyseFirmSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                    firmAndDbList = analyseFirmSystem.GetFirmAndDbList();
                    if (firmAndDbList != null)
                    {
                        // Firms are checked before PrivateDbs, so with both tables empty only the
                        // no-firm message shows.
                        if (firmAndDbList.Tables["Firms"].Rows.Count <= 0)
                        {
                            lblMessage.ApplyStyle(lblMsgStyleError);
                            lblMessage.Text = resMgr.GetString("Info.NoFirmNotAssignDb");
                            return;
                        }
                        else if (firmAndDbList.Tables["PrivateDbs"].Rows.Count <= 0)
                        {
                            lblMessage.ApplyStyle(lblMsgStyleError);
                            lblMessage.Text = resMgr.GetString("Info.NoDbNotAssignFirm");
                            return;
                        }
                    }
                    else
                    {
                        // There is no return here. Execution continues, and the Select on the null
                        // list later throws, so the final message becomes
                        // Info.AddAnalyseFirmFailure.
                        lblMessage.ApplyStyle(lblMsgStyleError);
                        lblMessage.Text = resMgr.GetString("Error.AnalyseFirmDbListError");
                    }
                    privateDbCode = AnalyseFirmParasAdd.FirmParas.PrivateDbCode;
                }
                catch (Exception)
                {
                    // Any exception while loading the list or reading the selected database code
                    // is reported as the no-database message.
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    lblMessage.Text = resMgr.GetString("Info.NoDbNotAssignFirm");
                    return;
                }
                try
                {
                    firmCode = AnalyseFirmParasAdd.FirmParas.FirmCode;
                }
                catch (Exception)
                {
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    // A failure to read the selected firm code is reported as the no-firm message.
                    lblMessage.Text = resMgr.GetString("Info.NoFirmNotAssignDb");
                    return;
                }
                string strStatus = AnalyseFirmParasAdd.FirmParas.status;
                AnalyseFirmSystem analyseSystem;
                try
                {
                    analyseSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                    // 判断数据库是否可以连通
                    DataRow[] drs = firmAndDbList.Tables["PrivateDbs"].Select("DbRegisterCode = '" + privateDbCode + "'");
                    if (drs.Length > 0)
                    {
                        DataRow dr = drs[0];
                        try
                        {
                            PrivateDbSystem privateDbSystem = new PrivateDbSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                            // Only DbConnectionException is mapped to the unavailable message. Any
                            // other exception from the test falls to the general catch below.
                            privateDbSystem.TestConnString(dr["Computer"].ToString(), dr["Instance"].ToString(), dr["DbName"].ToString(), dr["DbUser"].ToString(), dr["Pwd"].ToString(), true);
                        }
                        catch (DbConnectionException)
                        {
                            lblMessage.ApplyStyle(lblMsgStyleError);
                            lblMessage.Text = resMgr.GetString("Error.DbUnAvaliable");
                            return;
                        }
                    }
                    else
                    {
                        // This exception is caught by the general catch further down, so the user
                        // sees Info.AddAnalyseFirmFailure rather than this text.
                        throw new Exception(resMgr.GetString("Error.DbUnAvaliable"));
                    }


                    bool flag = analyseSystem.CreateAnalyseFirm(privateDbCode, firmCode, strStatus, uuid);
                    // A false result leaves the earlier message unchanged and skips the redirect.
                    if (flag)
                    {
                        lblMessage.ApplyStyle(lblMsgStyleInfo);
                        lblMessage.Text = resMgr.GetString("Info.AddAnalyseFirmSuccess");
                        // Passing false means the response is not ended, so the handler returns
                        // normally and no thread-abort exception reaches the catches.
                        Response.Redirect("AnalyseFirmAdd.aspx?Save=Success", false); 
                    }
                }
                catch (FirmDbLinkExistException fdel)
                {
                    // The two specific exceptions show their own message text and must stay ahead
                    // of the general catch to be reached.
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    lblMessage.Text = fdel.Message;
                }
                catch (FirmDbAlreadyUsedException fdau)
                {
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    lblMessage.Text = fdau.Message;
                }
                catch (Exception)
                {
                    lblMessage.ApplyStyle(lblMsgStyleError);
                    lblMessage.Text = resMgr.GetString("Info.AddAnalyseFirmFailure");
                }

            }
            catch (Exception ex)
            {
                lblMessage.ApplyStyle(lblMsgStyleError);
                lblMessage.Text = ex.Message;
            }
        }
        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Reloads this page without the Save query value, so no success message is shown.
                Response.Redirect("AnalyseFirmAdd.aspx", false); 
            }
            catch (Exception ex)
            {
                // This handler sets the colour directly instead of applying the error style.
                lblMessage.ForeColor = Color.Red;
                lblMessage.Text = ex.Message;
            }
        }
        private void btnReturn_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The redirect does not end the response, so the catch only sees failures of the
                // redirect itself.
                Response.Redirect("AnalyseFirmList.aspx", false); 
            }
            catch (Exception ex)
            {
                lblMessage.ForeColor = Color.Red;
                lblMessage.Text = ex.Message;
            }
        }

	}
}
