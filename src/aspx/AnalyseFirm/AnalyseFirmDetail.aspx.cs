/*
 * Shows read-only details for the analysis firm named by the FirmCode query value. On the first
 * request it fetches details through AnalyseFirmSystem. It fills the firm name, the database
 * register code and a status text from the first FirmDB row. Postbacks skip the lookup, and errors
 * appear in lblMessage.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.ValueControl;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Web.aspx.AnalyseFirm
{
	/// <summary>
	/// AnalyseFirmDetail 的摘要说明。
	/// </summary>
	public class AnalyseFirmDetail : PageBase
	{
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.WebControls.Button btnReturn;
        protected System.Web.UI.WebControls.Label lblFirmDetail;
        protected TextBox txtFirmName;
        protected TextBox txtStutas;
        protected Label lblDbName;
        protected Label lblStatus;
        protected TextBox txtDbCode;
        protected Label lblMessage;
        private Style lblMsgStyleError;
        protected Label lblFirmName;
        /// <summary>
        /// 显示消息样式
        /// </summary>
        private Style lblMsgStyleInfo;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            try
            {
                // If the query lacks FirmCode this is null, and it is passed to GetFirmResDetails
                // unchanged.
                string firmCode = Request["FirmCode"];
                // The fields are filled only on the first request. After that the TextBoxes keep
                // their values across postbacks on their own.
                if (!IsPostBack)
                {
                    AnalyseFirmSystem analyseFirmSystem = new AnalyseFirmSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                    DataSet dataSet = analyseFirmSystem.GetFirmResDetails(firmCode);
                    // Emptiness is judged on the first table, while all values are read from row 0
                    // of the FirmDB table. Extra rows are ignored.
                    if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                    {
                        txtFirmName.Text = dataSet.Tables["FirmDB"].Rows[0]["FirmName"].ToString();
                        txtDbCode.Text = dataSet.Tables["FirmDB"].Rows[0]["DbRegisterCode"].ToString();
                        // Status O maps to the in-use text and F to the stopped text. Any other
                        // code leaves txtStutas unchanged.
                        if (dataSet.Tables["FirmDB"].Rows[0]["Status"].ToString() == "O")
                        {
                            txtStutas.Text = resMgr.GetString("Content.PrivateDbOnUse");
                        }
                        else if( dataSet.Tables["FirmDB"].Rows[0]["Status"].ToString() == "F" )
                        {
                            txtStutas.Text = resMgr.GetString("Content.PrivateDbOnStop");

                        }
                    }
                    else
                    {
                        // A null result or an empty first table gives the detail-error message,
                        // and the fields stay empty.
                        lblMessage.ApplyStyle(lblMsgStyleError);
                        lblMessage.Text = resMgr.GetString("Error.AnalyseFirmDetailError");
                    }
                }
                    
            }
            catch(Exception ex)
            {
                lblMessage.ApplyStyle(lblMsgStyleError);
                lblMessage.Text = ex.Message;
            }
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
            // The styles are created after base.OnInit, so Page_Load can apply them.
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

            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
        #region Methods
        private void btnReturn_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Passing false avoids ending the response, so the catch only reports a failed
                // redirect.
                Response.Redirect("AnalyseFirmList.aspx", false);
            }
            catch (Exception ex)
            {
                lblMessage.ApplyStyle(lblMsgStyleError);
                lblMessage.Text = ex.Message;
            }
        }

        #endregion

    }
}
