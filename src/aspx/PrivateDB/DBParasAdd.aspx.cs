/*
 * Registers a new private database, using the embedded DBParas control in add mode. Each request
 * builds a PrivateDbSystem from the session connection string. The first load fills the control
 * with defaults taken from session values and the current time. The buttons read the control
 * through GetDBInfo, which adds a combined server name, and then test a connection, create a
 * database from a script, or register it through SaveDBInfo. The create-and-register button runs
 * CreateDefaultDBInfo, CreateDB and SaveDBInfo in that order, and stops if creation fails.
 */
namespace SELSARO.HBBB.Web.aspx.PrivateDB
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Resources;
    using SELSARO.HBBB.BusinessFacade;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.Common.Data.Constant;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.SystemFramework.UserException;
	using System.Text;

	/// <summary>
	///		DBParasAdd 的摘要说明。
	/// </summary>
	public class DBParasAdd : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.Button btnConnTest;
		protected System.Web.UI.WebControls.Button btnReturn;
		protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Label lblMessage;

		/// <summary>
		/// Embedded DBParas control. Its DBParameters property is the only source of the field
		/// values the buttons act on.
		/// </summary>
		protected DBParas DBParasOperAdd;

		/// <summary>
		/// Rebuilt in Page_Load on every request, since instance fields do not survive between
		/// requests.
		/// </summary>
		private PrivateDbSystem pdbSystem;
		protected System.Web.UI.WebControls.Button btnRefresh;
		#region 设置labelMessage 的颜色
        private Style lblMsgStyleError;
        protected System.Web.UI.WebControls.Button btnCreateDB;
        protected System.Web.UI.WebControls.Button btnCreateOnACC;
		private Style lblMsgStyleInfo;
		#endregion

		private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

		#region 窗体加载事件

		/// <summary>
		/// 窗体加载事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.pdbSystem = new PrivateDbSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));	// 实例化PrivateDbSystem业务逻辑类
			try
			{
				lblMessage.Text = string.Empty;
				// Forced to add mode on every load, before the control's own Load handler reads
				// the mode back.
				DBParasOperAdd.OperationType = DBOperTypeEnum.DBAdd;
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
			}
			// Defaults are filled only on the first load, so a postback keeps what the user typed.
			if (this.IsPostBack == false)
			{
				this.CreateDefaultDBInfo();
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
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.btnConnTest.Click += new System.EventHandler(this.btnConnTest_Click);
            this.btnCreateDB.Click += new System.EventHandler(this.btnCreateDB_Click);
            this.btnCreateOnACC.Click += new System.EventHandler(this.btnCreateOnACC_Click);
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion
        #region 按钮事件：save，refresh，return，connecttest

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // IsValid covers the control's validators too, so an invalid computer name or an
            // overlong database name stops the save.
            if (this.IsValid)
            {
                //创建私有库联接数据，需要一定的时间
                System.Threading.Thread.Sleep(2000);
                // The result of SaveDBInfo is not used; the outcome reaches the user only through
                // lblMessage.
                this.SaveDBInfo(this.GetDBInfo());
            }
        }

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.EmptyFields();
                this.lblMessage.Text = string.Empty;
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
                // Passing false lets the request finish without aborting the thread, so the rest
                // of the page life cycle still runs.
                this.Response.Redirect("PrivateDBList.aspx", false);
            }
            catch (Exception ex)
            {
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
            }
        }

        private void btnConnTest_Click(object sender, System.EventArgs e)
        {
            if (this.IsValid)
            {
                // Each DBParameters read refreshes the control's object from the boxes, so these
                // six reads all see the same trimmed values.
                string computer = DBParasOperAdd.DBParameters.Computer;
                string instance = DBParasOperAdd.DBParameters.Instance;
                string dbName = DBParasOperAdd.DBParameters.DBName;
                string dbUser = DBParasOperAdd.DBParameters.DbUser;
                string dbPwd = DBParasOperAdd.DBParameters.Pwd;
                string memo = DBParasOperAdd.DBParameters.Memo;
                string svr = string.Empty;
                // With an empty instance the server is the computer alone; otherwise, for example,
                // computer SRV1 and instance SQL2 give SRV1\SQL2.
                if (instance == string.Empty)
                {
                    svr = computer;
                }
                else
                {
                    svr = computer + "\\" + instance;
                }
                // A separate SqlAdmin connection, used to inspect databases and tables, alongside
                // the connection test run through pdbSystem.
                SqlAdmin.SqlServer sqlClient = new SqlAdmin.SqlServer(svr, dbUser, dbPwd);
                bool isSuccess;
                try
                {
                    sqlClient.Connect();
                    isSuccess = pdbSystem.TestConnString(computer, instance, dbName, dbUser, dbPwd, false);
                    // A reachable database that lacks the ConsolidateItem table is rejected, and
                    // creation is switched off because a database of that name is present.
                    if (sqlClient.Databases[dbName].Tables["ConsolidateItem"] == null)
                    {                                //私有库表中缺少基础数据表
                        this.btnCreateDB.Enabled = false;
                        this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                        this.lblMessage.Text = "该数据库不是合并报表的私有数据库，请选择或创建一个合并报表的私有数据库。";
                        return;
                    }
                    if (isSuccess)
                    {
                        this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
                        this.lblMessage.Text = resMgr.GetString("Info.TestConnectionSuccess");
                    }
                }
                catch (DbConnectionException ex)			//数据库连接测试失败
                {
                    // When the pdbSystem test throws, a fresh connection checks whether the
                    // database exists at all. If it does not, creation is enabled and the user is
                    // asked to create it.
                    sqlClient.Connect();      //重新连接
                    if (sqlClient.Databases[dbName] == null)
                    {//私有库不存在
                        this.btnCreateDB.Enabled = true;
                        this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                        this.lblMessage.Text = "该数据库不存在请创建";
                        return;
                    }
                    // Otherwise the database exists but the test failed, so the exception's own
                    // text is shown.
                    this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                    this.lblMessage.Text = ex.Message;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // COM errors come from the SqlAdmin client and get a hint to check the login
                    // details.
                    this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                    this.lblMessage.Text = "保存失败，请检查计算机名、实例名、用户名、口令是否正确。";
                }
                catch (System.Exception)
                {
                    this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                    this.lblMessage.Text = "保存失败，请检查计算机名、实例名、用户名、口令是否正确和网络是否连接正常。";
                }
                finally
                {
                    // A COM error from Disconnect is swallowed, so the message already set stays
                    // on screen.
                    try
                    {
                        sqlClient.Disconnect();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                    }
                }
            }
        }

        #endregion

        #region 同属性DBParameters,从字段组中取得DBParameters属性

        /// <summary>
		/// 将tr中的字段清空
		/// </summary>
		private void EmptyFields()
		{
			try
			{
				// Assigning an all-empty object through DBParameters clears every box in the
				// control, the registration code included.
				PrivateDbParas parms = new PrivateDbParas();
				parms.DbRegisterCode = string.Empty;
				parms.Computer = string.Empty;
				parms.Instance = string.Empty;
				parms.DBName = string.Empty;
				parms.DbUser = string.Empty;
				parms.Pwd = string.Empty;
				parms.Memo = string.Empty;
				DBParasOperAdd.DBParameters = parms;
			}
			catch(Exception ex)
			{
				this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
			}
		}

		#endregion
		private void btnCreateDB_Click(object sender, System.EventArgs e)
		{
            // A validation failure stops creation before any connection is opened.
            if (!this.IsValid)
            {
                return;
            }
            DBInfo dbInfo = this.GetDBInfo();
            CreateDB(dbInfo);
        }
        /// <summary>
        /// Holds one set of connection values. svr is the combined server name, while svrName and
        /// instName keep the separate parts that pdbSystem expects.
        /// </summary>
        private class DBInfo
        {
            public string dbCode;
            public string svr;
            public string svrName;
            public string instName;
            public string dbName;
            public string user;
            public string pwd;
            public string memo;
        }
        /// <summary>
        /// Copies the control's fields, then derives svr the same way as the connection test: the
        /// computer alone when the instance is empty, otherwise computer, backslash and instance.
        /// </summary>
        private DBInfo GetDBInfo()
        {
            DBInfo dbInfo = new DBInfo();
            dbInfo.dbCode = DBParasOperAdd.DBParameters.DbRegisterCode;
            dbInfo.svrName = DBParasOperAdd.DBParameters.Computer;
            dbInfo.instName = DBParasOperAdd.DBParameters.Instance;
            dbInfo.dbName = DBParasOperAdd.DBParameters.DBName;
            dbInfo.user = DBParasOperAdd.DBParameters.DbUser;
            dbInfo.pwd = DBParasOperAdd.DBParameters.Pwd;
            dbInfo.memo = DBParasOperAdd.DBParameters.Memo;
            if (dbInfo.instName == string.Empty)
            {
                dbInfo.svr = dbInfo.svrName;
            }
            else
            {
                dbInfo.svr = dbInfo.svrName + "\\" + dbInfo.instName;
            }
            return dbInfo;
        }
        /// <summary>
        /// Works in two stages. It first connects and refuses if the name is already taken, then
        /// adds the database and runs the template script. Any failure returns false and puts the
        /// reason in lblMessage.
        /// </summary>
        private bool CreateDB(DBInfo dbInfo)
        {
            SqlAdmin.SqlServer sqlClient = new SqlAdmin.SqlServer(dbInfo.svr, dbInfo.user, dbInfo.pwd);
            try
            {
                sqlClient.Connect();
                //创建数据库
                if (sqlClient.Databases[dbInfo.dbName] != null)
                {
                    // An existing database is never overwritten; the connection is closed and
                    // false is returned.
                    lblMessage.Text = "已经存在相同名称的数据库。";
                    sqlClient.Disconnect();
                    return false;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = "连接测试失败，请检查计算机名、实例名、用户名、口令是否正确。";
                return false;
            }
            try
            {
                // From here on, a failure can leave a partly built database, which the catch below
                // drops.
                sqlClient.Databases.Add(dbInfo.dbName);
                string fileName = string.Empty;
                // The template script is resolved relative to this page, two folders up in
                // component.
                fileName = this.Server.MapPath("../../component/PrvTemp.sql");
                this.ImportData(fileName, dbInfo);
                // Creation is switched off after success, so the same database is not added a
                // second time.
                btnCreateDB.Enabled = false;
                lblMessage.Text = "创建数据库成功！";
            }
            catch (Exception ex)
            {
                // Drops the database only if Add got far enough to create it, which lets a later
                // run reuse the same name.
                if (sqlClient.Databases[dbInfo.dbName] != null)
                {
                    sqlClient.Databases[dbInfo.dbName].Remove();
                }
                // The exception text is HTML-encoded before newlines become <br>, so the only
                // markup shown is the markup added here.
                lblMessage.Text = "创建数据库事发生错误<br>" + Server.HtmlEncode(ex.Message).Replace("\n", "<br>");
                return false;
            }
            sqlClient.Disconnect();
            return true;
        }
        /// <summary>
        /// Registers the database through pdbSystem after checking that it can be reached and
        /// contains ConsolidateItem. Each kind of failure maps to its own message, and the success
        /// message appears only when CreatePrivateDb returns true.
        /// </summary>
        private bool SaveDBInfo(DBInfo dbInfo)
        {
            SqlAdmin.SqlServer sqlClient = new SqlAdmin.SqlServer(dbInfo.svr, dbInfo.user, dbInfo.pwd);
            try
            {
                sqlClient.Connect();
                // TestConnString takes the computer and instance separately, while the SqlAdmin
                // client uses the combined svr.
                if (pdbSystem.TestConnString(dbInfo.svrName, dbInfo.instName, dbInfo.dbName, dbInfo.user, dbInfo.pwd, false))
                {
                    
                    if (sqlClient.Databases[dbInfo.dbName].Tables["ConsolidateItem"] == null)
                    {                                //私有库表中缺少基础数据表
                        this.btnCreateDB.Enabled = false;
                        this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                        this.lblMessage.Text = "该数据库不是合并报表的私有数据库，请选择或创建一个合并报表的私有数据库。";
                        return false;
                    }
                    bool isSuccess = pdbSystem.CreatePrivateDb(dbInfo.dbCode, dbInfo.svrName, dbInfo.instName, dbInfo.dbName, dbInfo.user, 
                        dbInfo.pwd, dbInfo.memo);

                    if (isSuccess)
                    {
                        this.lblMessage.ApplyStyle(this.lblMsgStyleInfo);
                        this.lblMessage.Text = resMgr.GetString("Info.PrivateDbParaAddSuccess");
                    }
                }
            }
            catch (DbConnectionException)
            {
                // A DbConnectionException from the test means the database cannot be reached; it
                // is reported with the message for adding a private database that does not exist.
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = resMgr.GetString("Error.AddNoExistPrivateDb");
            }
            catch (PrivateDbAlreadyHaveException ex)
            {
                // Raised when the registration already exists; its own message is shown.
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = "连接测试失败，请检查计算机名、实例名、用户名、口令是否正确。";
            }
            catch (System.Exception ex)
            {
                this.lblMessage.ApplyStyle(this.lblMsgStyleError);
                this.lblMessage.Text = ex.Message;
            }
            finally
            {
                try
                {
                    sqlClient.Disconnect();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }
            return true;
        }
        /// <summary>
        /// Reads the whole script file and runs it in one call against the named database. An empty
        /// or whitespace-only file is reported and returns false without running anything. Query
        /// exceptions propagate to CreateDB, which then removes the database.
        /// </summary>
        private bool ImportData(string fileName, DBInfo dbInfo)
        {
            SqlAdmin.SqlServer sqlClient = new SqlAdmin.SqlServer(dbInfo.svr, dbInfo.user, dbInfo.pwd);
            //读取文件
            System.IO.FileStream fsr = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] bytes = new byte[(int)fsr.Length];
            fsr.Read(bytes, 0, (int)fsr.Length);
            // Encoding.Unicode decodes the bytes as UTF-16 little-endian, so the script file must
            // be stored in that encoding to be read as intended.
            string allText = System.Text.Encoding.Unicode.GetString(bytes);
            fsr.Close();
            if (allText.Trim().Length == 0)
            {
                //没有数据
                this.lblMessage.Text = "导入文件没有数据";
                return false;
            }
            try
            {
                sqlClient.Query(allText, dbInfo.dbName);
                return true;
            }
            catch (Exception e)
            {
                //处理错误
                throw e;
            }
        }
        /// <summary>
        /// Pads on the left with len zeros and keeps only the last len characters. ("7", 2) gives
        /// "007" minus its first character, "07"; ("12", 2) gives "12"; and ("123", 2) gives "23".
        /// </summary>
        private string FillZero(string input,int len)
        {
            return (new string('0',len)+input).Substring(input.Length);
        }
        /// <summary>
        /// Builds defaults from the session and the clock and pushes them into the control. The
        /// returned DBInfo, which callers may use directly, carries the session password, but that
        /// password is not copied into the control.
        /// </summary>
        private DBInfo CreateDefaultDBInfo()
        {
            DBInfo dbInfo = new DBInfo();
            dbInfo.svr = this.GetSessionStringValue(common.PageBase.SESSION_SERVER);
            // Quote characters are stripped from the session password, so ab'c becomes abc.
            dbInfo.pwd = this.GetSessionStringValue(common.PageBase.SESSION_DBPWD).Replace("'", "").Replace("\"", ""); ;
            dbInfo.user = "sa";
            dbInfo.svrName = dbInfo.svr;
            dbInfo.instName = "";
            dbInfo.memo = "";
            DateTime dt = DateTime.Now;
            // The name has 15 digits: a two-digit year; month, day, hour, minute and second each
            // padded to two; and milliseconds padded to three. For example, month 3 gives 03 and
            // 45 ms gives 045. Two calls in the same millisecond produce the same name.
            dbInfo.dbName = dt.Year.ToString().Substring(2) + FillZero(dt.Month.ToString(), 2) +
                FillZero(dt.Day.ToString(), 2) + FillZero(dt.Hour.ToString(), 2) +
                FillZero(dt.Minute.ToString(), 2) + FillZero(dt.Second.ToString(), 2) +
                FillZero(dt.Millisecond.ToString(), 3);
            // The registration code reuses the generated database name.
            dbInfo.dbCode = dbInfo.dbName;
            PrivateDbParas et = new PrivateDbParas();
            et.Computer = dbInfo.svrName;
            et.DbRegisterCode = dbInfo.dbCode;
            et.DBName = dbInfo.dbName;
            et.DbUser = dbInfo.user;
            et.Instance = dbInfo.instName;
            et.Memo = dbInfo.memo;
            this.DBParasOperAdd.DBParameters=et;
            return dbInfo;
        }
        /// <summary>
        /// Creates and registers a database under freshly generated defaults, replacing whatever
        /// the user typed. The validators are not checked on this path.
        /// </summary>
        private void btnCreateOnACC_Click(object sender, System.EventArgs e)
        {
            DBInfo dbInfo = CreateDefaultDBInfo();
            if (!CreateDB(dbInfo))
            {
                return;
            }
            //创建私有库联接数据，需要一定的时间
            System.Threading.Thread.Sleep(2000);
            this.SaveDBInfo(dbInfo);
        }
    }
}
