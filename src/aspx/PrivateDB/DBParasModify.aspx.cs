/*
 * Edits the connection parameters of one registered private database, chosen by the DbRegisterID
 * query-string value. On the first request, Page_Load puts the DBParas control into modify mode.
 * It then loads the record by ID and copies its columns into a PrivateDbParas, which it hands to
 * the control. Save reads the values back from the control and tests a connection with them. It
 * updates the record only when that test returns true. The test button runs the same connection
 * test on its own. Results go to lblMessage, styled with the info or error style built in OnInit.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.UI.WebControls;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.aspx.UserGroupManage;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	/// <summary>
	/// DBParasModify 的摘要说明。
	/// </summary>
	public class DBParasModify : PageBase
	{
		protected System.Web.UI.WebControls.Button btnConnTest;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected DBParas DBParasOperModify;
		PrivateDbSystem pdbSystem = null; 
		/// <summary>
		/// Set by a field initializer, so it is available from construction, before OnInit and
		/// Page_Load.
		/// </summary>
		ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		Style     lblMsgStyleError = null; //error
		Style     lblMsgStyleInfo = null; //info
		protected System.Web.UI.WebControls.Button btnReturn;

		private void Page_Load(object sender, System.EventArgs e)
		{   
			pdbSystem = new PrivateDbSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
			// 在此处放置用户代码以初始化页面

			lblMessage.Text = string.Empty;
			if(!Page.IsPostBack)	
			{
				try
				{
					DBParasOperModify.OperationType = DBOperTypeEnum.DBModify;
					
					int DbRegID = 0;
					// A missing DbRegisterID converts to 0 and queries record 0. Non-numeric text
					// throws a FormatException, which the catch below shows.
					DbRegID = Convert.ToInt32(Request["DbRegisterID"]);
					DataSet dbs = pdbSystem.GetPrivateDbByID(DbRegID);
					if (dbs != null && dbs.Tables[0].Rows.Count > 0)
					{
						PrivateDbParas dbr;
						dbr = new PrivateDbParas();
						// Only the first returned row is used.
						DataRow dsRow = dbs.Tables[0].Rows[0];
						if (dsRow != null)
						{
							// Each direct string cast throws on a DBNull column, so all seven
							// columns must hold values. A failure lands in the catch below and
							// leaves the control unfilled.
							dbr.DbRegisterCode = (string)dsRow["DbRegisterCode"];
							dbr.Computer = (string)dsRow["Computer"];
							dbr.Instance = (string)dsRow["Instance"];
							dbr.DBName = (string)dsRow["DBName"];
							dbr.DbUser = (string)dsRow["DbUser"];
							dbr.Pwd = (string)dsRow["Pwd"];
							dbr.Memo = (string)dsRow["Memo"];
							DBParasOperModify.DBParameters = dbr;
						}
					}
					else
					{
						lblMessage.ApplyStyle(lblMsgStyleInfo);
						lblMessage.Text = resMgr.GetString("Info.NoPrivateParas");
					}
				}
				catch (Exception ex)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = ex.Message;
				}
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
			lblMsgStyleError = new Style();
			lblMsgStyleError.CssClass = "LabelMessageError";
			lblMsgStyleInfo = new Style();
			lblMsgStyleInfo.CssClass = "LabelMessageInfo";
		}
		
		/// <summary>
		///设计器支持所需的方法 - 不要使用代码编辑器修改
		///此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnConnTest.Click += new System.EventHandler(this.btnConnTest_Click);
			this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void btnReturn_Click(object sender, System.EventArgs e)
		{
			try
			{
                Response.Redirect("PrivateDBList.aspx",false);
			}
			catch (Exception exception)
			{
				lblMessage.ApplyStyle(lblMsgStyleError);
				lblMessage.Text = exception.Message;
			}
		}

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                // If DbRegisterID is absent, ToString throws, and the catch below shows that
                // message.
                Response.Redirect("PrivateDBModify.aspx?DbRegisterID="+Request["DbRegisterID"].ToString(),false);
            }
            catch (Exception exception)
            {
			    lblMessage.ApplyStyle(lblMsgStyleError);
                lblMessage.Text = exception.Message;
            }
        }

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// When validation fails, nothing is saved and no message is set.
			if(Page.IsValid)
			{
				string DbClassCode = DBParasOperModify.DBParameters.DbRegisterCode;
				string Computer = DBParasOperModify.DBParameters.Computer;
				string Instance = DBParasOperModify.DBParameters.Instance;
				string DBName = DBParasOperModify.DBParameters.DBName;
				string DbUser = DBParasOperModify.DBParameters.DbUser;
				string Pwd = DBParasOperModify.DBParameters.Pwd;
				string Memo = DBParasOperModify.DBParameters.Memo;
				bool isSuccess;
				try
				{
					bool IsConn = pdbSystem.TestConnString(Computer,Instance,DBName,DbUser,Pwd,false);
					//如果连接测试成功则进行保存操作
					if (IsConn)
					{
						// Runs only when the connection test returned true. If the test returns
						// false without throwing, nothing is saved and no message appears.
						isSuccess	= pdbSystem.UpdatePrivateDb(Convert.ToInt32( Request["DbRegisterID"]),
							DbClassCode,Computer,Instance,DBName,DbUser,Pwd,Memo);
						//保存成功时 显示提示信息
						if (isSuccess)
						{
							lblMessage.ApplyStyle(lblMsgStyleInfo);
							lblMessage.Text = resMgr.GetString("Info.PrivateDbParaModifySuccess");
						}
					}
				}
				catch(DbConnectionException)//数据库连接异常
				{
					// Shows a fixed resource message rather than the exception text.
					// btnConnTest_Click shows the exception's own message for the same exception
					// type.
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = resMgr.GetString("Error.ModifyNoExistPrivateDb");
				}
				catch(PrivateDbAlreadyHaveException pde)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = pde.Message;
				}
				catch (Exception exception)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = exception.Message;
				}
			}
		}

		private void btnConnTest_Click(object sender, System.EventArgs e)
		{	
			if(Page.IsValid)
			{
				string Computer =DBParasOperModify.DBParameters.Computer;
				string Instance = DBParasOperModify.DBParameters.Instance;
				string DBName = DBParasOperModify.DBParameters.DBName;
				string DbUser = DBParasOperModify.DBParameters.DbUser;
				string Pwd = DBParasOperModify.DBParameters.Pwd;
				bool isSuccess;
				try
				{
					// Uses the same arguments as the test inside btnSave_Click, except that the
					// code and memo are not read.
					isSuccess = pdbSystem.TestConnString(Computer,Instance,DBName,DbUser,Pwd,false);
					//测试成功时 显示提示信息
					if (isSuccess)
					{
						lblMessage.ApplyStyle(lblMsgStyleInfo);
						lblMessage.Text = resMgr.GetString("Info.TestConnectionSuccess");
					}
				}
				catch(DbConnectionException dbes)//数据库连接异常
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = dbes.Message;
				}
				catch (Exception exception)
				{
					lblMessage.ApplyStyle(lblMsgStyleError);
					lblMessage.Text = exception.Message;
				}
			}
		}
	}
}
