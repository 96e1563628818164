/*
 * Shows one registered private database read-only. On the first load it puts the embedded DBParas
 * control in details mode, loads the record whose ID comes from the DbRegisterID request value,
 * and copies that record's first row into the control. Postbacks do not reload the record, and the
 * only wired button returns to the list page.
 */
namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Web.common;


	/// <summary>
	///		DBParasDetails 的摘要说明。
	/// </summary>
	public class DBParasDetails : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button btnReturn;
        protected System.Web.UI.WebControls.Label lblMessage;

		protected DBParas DBParasOperDetail;

		/// <summary>
		/// Built on every request from the session connection string, before anything else uses it.
		/// </summary>
		private PrivateDbSystem pdbSystem;

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		
		#region 设置labelMessage 的颜色
		private Style lblMsgStyleError;
		private Style lblMsgStyleInfo;
		#endregion

		#region 窗体加载事件

		/// <summary>
		/// 窗体加载事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
            this.pdbSystem = new PrivateDbSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));   // 实例化PrivateDbSystem业务逻辑类
            // Cleared on every request, so a message shows only for the request that set it.
            this.lblMessage.Text = string.Empty;
            if (!this.IsPostBack)
			{
				try
				{
					//根据传入的ID来设置详细信息
                    this.DBParasOperDetail.OperationType = DBOperTypeEnum.DBDetails;
					// A missing DbRegisterID converts to 0, while non-numeric text throws a
					// FormatException that the catch shows in lblMessage.
					DataSet dsDBPara = this.pdbSystem.GetPrivateDbByID(Convert.ToInt32(this.Request["DbRegisterID"]));
					// Only the first row is used; an empty result leaves the control blank.
					if (dsDBPara != null && dsDBPara.Tables[0].Rows.Count > 0)
					{
						PrivateDbParas logPara = new PrivateDbParas();
						DataRow dr = dsDBPara.Tables[0].Rows[0];
						if (dr != null)
						{
							// Convert.ToString turns a DBNull column into an empty string, so null
							// columns show as empty boxes.
							logPara.DbRegisterCode = Convert.ToString(dr["DbRegisterCode"]);
							logPara.Computer = Convert.ToString(dr["Computer"]);
							logPara.Instance = Convert.ToString(dr["Instance"]);
							logPara.DBName = Convert.ToString(dr["DBName"]);
							logPara.DbUser = Convert.ToString(dr["DbUser"]);
							logPara.Pwd = Convert.ToString(dr["Pwd"]);
							logPara.Memo = Convert.ToString(dr["Memo"]);
												
							this.DBParasOperDetail.DBParameters = logPara;
						}
					}

				}
				catch(Exception ex)
				{
					this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                    this.lblMessage.Text = ex.Message;
				}
            }
        }

		#endregion

		#region Web 窗体设计器生成的代码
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
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }

		#endregion
		
		#region 按钮事件

		private void btnConnTest_Click(object sender, System.EventArgs e)
		{
			try
			{
				string computer = this.DBParasOperDetail.DBParameters.Computer;
				string instance = this.DBParasOperDetail.DBParameters.Instance;
				string dbName = this.DBParasOperDetail.DBParameters.DBName;
				string dbUser = this.DBParasOperDetail.DBParameters.DbUser;
				string dbPwd = this.DBParasOperDetail.DBParameters.Pwd;
				bool isSuccess = pdbSystem.TestConnString(computer, instance, dbName, dbUser, dbPwd, false);
				if (isSuccess)
				{
					this.lblMessage.ForeColor = System.Drawing.Color.Green;
					this.lblMessage.Text = this.resMgr.GetString("Info.TestConnectionSuccess");
				}
				else
				{
					this.lblMessage.ForeColor = System.Drawing.Color.Red;
					this.lblMessage.Text = this.resMgr.GetString("Info.TestConnectionFailure");
				} 
			}
			catch (Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
			}
		}

		private void btnReturn_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Passing false ends the request without a thread abort, so the rest of the page
				// life cycle still runs.
				this.Response.Redirect("PrivateDBList.aspx", false);
			}
			catch (Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
			}
		}

		#endregion
	}
}
