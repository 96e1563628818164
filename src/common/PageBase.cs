/*
 * Provides a base ASP.NET page that, during OnInit, puts a hidden input and a hidden button into
 * each top-level server form. It copies user identity and a connection string from an XML "data"
 * request value into session, requires the core session keys to be present, and resolves the
 * current firm before the firm-status check runs. The hidden input carries one XML string split
 * into Assistant, Event and System areas, which the Get/Set data pairs read and rewrite so server
 * code and client script can exchange values. Posting the hidden button raises UserServer with the
 * Event area's ServerPage ID and Data, and OnError turns failures into a CommonException and can
 * redirect to an error page.
 */
namespace SELSARO.HBBB.Web.common
{
	using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;
	
    using SELSARO.HBBB.Common;
    using SELSARO.HBBB.Common.Data;
    using SELSARO.HBBB.Common.Util;
    using SELSARO.HBBB.SystemFramework;
    using SELSARO.HBBB.SystemFramework.UserException;
    using SELSARO.HBBB.BusinessFacade;
    
	/// <summary>
	/// PageBase 的摘要说明。
	/// </summary>
	
	public class PageBase : Page
	{
  		// Fields
        public static readonly string ERRORWEB     = "ErrorWeb";
        /// <summary>
        /// Session key names shared by every page derived from this class; renaming one orphans
        /// values already stored under the old name in live sessions.
        /// </summary>
        public static readonly string SESSION_FIRMCODE = "CR_FirmCode";
        public static readonly string SESSION_FIRMNAME = "CR_FirmName";
		public static readonly string SESSION_USERCODE = "CR_UserCode";
		public static readonly string SESSION_USERNAME = "CR_UserName";
		public static readonly string SESSION_ACCCONNSTR = "CR_AccConnStr";
		public static readonly string SESSION_SYSCONNSTR = "CR_SysConnStr";
		public static readonly string SESSION_SERVER = "Server";
		/// <summary>
		/// Holds the password parsed out of the connection string by SetSessionConnStr.
		/// </summary>
		public static readonly string SESSION_DBPWD = "DB_PWD";
		public static readonly string SESSION_DBNAME = "CR_DBName";
        public static readonly string SESSION_ISADMIN = "IsAdmin";
        public static readonly string SESSION_FIRMSTATUS = "CR_FirmStatus";
        
		private const string UNHANDLED_EXCEPTION = "Unhandled Exception:";
		/// <summary>
		/// Error numbers handed to CommonException.FindErrorByNumber: InitSession raises
		/// ERROR_GETPARA when the data XML cannot be processed and ERROR_TIMEOUT when a required
		/// session key is empty.
		/// </summary>
		private const int ERROR_UNFIRM = 120;
		private const int ERROR_UNANALYSISFIRM = 121;
		private const int ERROR_GETPARA = 122;
		private const int ERROR_READPOWER = 123;
		private const int ERROR_TIMEOUT = 124;
		private const int ERROR_UNHANDLE = 9999;
		private const long SessionIsNull = 11;
		/// <summary>
		/// These URL parts are static, so every request in the application shares them and each new
		/// page construction overwrites them.
		/// </summary>
		private static string strPageSecureUrlBase;
		private static string strPageUrlBase;
		private static string strUrlSuffix;
		/// <summary>
		/// Set through FunctionCode and read inside OnInit, so a derived page must assign it before
		/// base OnInit runs, for example in its constructor; otherwise it is null at both uses.
		/// </summary>
		private string strFunctionCode;
		/// <summary>
		/// Created in OnInit; the data methods below read its Value, so they cannot be used before
		/// OnInit.
		/// </summary>
		private HtmlInputText txtPageBaseHideInput;
		private HtmlButton btnPageBaseHideButton;

  		// Events
        public event UserServerEventHandler UserServer;
        public PageBase()
        {
            try
            {
                strUrlSuffix = this.Context.Request.Url.Authority + this.Context.Request.ApplicationPath;
                strPageUrlBase = "http://" + strUrlSuffix;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wired up in InitializeComponent. The status script is registered under the key
        /// "clientScript" at most once per page and only when a firm name is in session, and
        /// SystemSetting then refreshes the directory entries on every load.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!GetSessionStringValue(PageBase.SESSION_FIRMNAME).Equals(""))
            {
                if (!this.IsClientScriptBlockRegistered("clientScript"))
                {
                    RegisterClientScriptBlock("clientScript", CommonFunction.getStatusScript(GetSessionStringValue(PageBase.SESSION_FIRMNAME)));
                }
            }
            SystemSetting();
        }

        /// <summary>
        /// Order matters here: InitializeComponent must follow creation of the hidden button
        /// because it attaches the ServerClick handler, and FirmAuth.Check must follow InitSession
        /// because it reads the firm status that SetSessionFirm writes.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //清除页面缓存
            ((System.Web.UI.Page)this).Response.Expires = -1;
            //隐藏控件，通过这些控件访问前台JS脚本，用于存取客户端数据
            this.txtPageBaseHideInput = new HtmlInputText();
            this.txtPageBaseHideInput.ID = "txtPageBaseHideInput";
            CommonFunction.SetControlShow(this.txtPageBaseHideInput, false);
            this.txtPageBaseHideInput.Disabled = false;
            this.txtPageBaseHideInput.Value = "";
            this.btnPageBaseHideButton = new HtmlButton();
            this.btnPageBaseHideButton.ID = "btnPageBaseHideButton";
            CommonFunction.SetControlShow(this.btnPageBaseHideButton, false);
            // Only forms directly under the page are checked; if none is found, the hidden
            // controls stay outside the control tree, so their value is neither rendered nor
            // filled from a postback.
            foreach (Control control in this.Page.Controls)
            {
                if (control is HtmlForm)
                {
                    ((HtmlForm)control).Attributes.Add("Co", "SELSARO");
                    control.Controls.Add(this.txtPageBaseHideInput);
                    control.Controls.Add(this.btnPageBaseHideButton);
                }
            }
      
            //第三步：初始化：Session
            this.InitSession();
          
            // By this point the firm status is "-1" when the user has no firm, the first matching
            // firm's IsAnalyse value for a newly chosen firm, or "1"/"0" for a firm already in
            // session.
            FirmAuth.Check(this.strFunctionCode, this.GetSessionStringValue(PageBase.SESSION_FIRMSTATUS));

            InitializeComponent();
            base.OnInit(e);
            
        }
        private void InitializeComponent()
        {
            this.ID = "PageBase";
            this.Load += new EventHandler(this.Page_Load);
            this.btnPageBaseHideButton.ServerClick += new EventHandler(this.btnPageBaseHideButton_ServerClick);
        }

        
		// Properties
		public static string SecureUrlBase
		{
			// Cached on first read, so later changes to strUrlSuffix or EnableSsl are not
			// reflected; a read before any page was constructed caches just the scheme, because
			// strUrlSuffix is still null.
			get
			{
				if (strPageSecureUrlBase == null)
				{
					strPageSecureUrlBase = ((HBBBConfiguration.EnableSsl) ? "https://" : "http://") + strUrlSuffix;
				}
				return strPageSecureUrlBase;
			}
		}
		
		public static string UrlBase
		{
			get
			{
				return strPageUrlBase;
			}
		}
        
		/// <summary>
		/// Write-only; the value is consumed only during OnInit.
		/// </summary>
		public string FunctionCode
		{
			set
			{
				this.strFunctionCode = value;
			}
		}

  		// Methods
        public String GetPageTip()
        {
            string ret = "";
            ret = this.GetSystemData("StateBar", "Tip");
            // Strips the five-character prefix that SetPageTip adds, e.g. a stored "提示信息：保存成功"
            // comes back as "保存成功"; values shorter than five characters are returned unchanged.
            if (ret != null && ret.Length >= 5)
            {
                ret = ret.Substring(5, ret.Length - 5);
            }
            return ret;
        }

        public void SetPageTip(string tip)
        {
            string newvalue = tip;
            // A null or empty tip stores an empty string rather than the bare prefix, so
            // GetPageTip then returns "".
            if ((newvalue != null) && (newvalue != ""))
            {
                this.SetSystemData("StateBar", "Tip", "提示信息：" + newvalue);
            }
            else
            {
                this.SetSystemData("StateBar", "Tip", "");
            }
        }
		
		protected override void OnError(EventArgs e)
		{
			object exception = CommonException.GetException(Server.GetLastError());
			CommonException exception2;
			// Decides by type name whether GetException yielded a CommonException; anything else
			// is logged and replaced by error 0x270f, the same value as ERROR_UNHANDLE.
			if (exception.GetType().FullName.IndexOf("CommonException") >= 0)
			{
				exception2 = (CommonException) exception;
			}
			else
			{
				ApplicationLog.WriteError(ApplicationLog.FormatException(Server.GetLastError(), "Unhandled Exception:"));
				exception2 = new CommonException(0x270fL);
			}
			if (HBBBConfiguration.ErrorMode == "On")
			{
				Session[ERRORWEB] = exception2.XmlError;
				string url = strPageUrlBase + "/" + HBBBConfiguration.ErrorPage.Trim();
				// Redirect with endResponse true ends the request, so base.OnError is reached only
				// when ErrorMode is not "On". The URL is built from the shared static UrlBase.
				Response.Redirect(url, true);
			}
			base.OnError(e);
		}

		public void SetSessionStringValue(string key, string keyValue)
		{
			string index = key;
			this.Session[index] = keyValue;
		}
		
		/// <summary>
		/// Returns "" both for a missing key and for a value whose runtime type name lacks
		/// "String", so callers can compare with "" instead of checking for null.
		/// </summary>
		public string GetSessionStringValue(string key)
		{
			string str;
			string index = key;
			if (this.Session[index] == null)
			{
				return "";
			}
			if (this.Session[index].GetType().ToString().IndexOf("String") >= 0)
			{
				str = (string) this.Session[index];
			}
			else
			{
				str = "";
			}
			return str;
		}

		public string GetAssistantData(string section, string key)
		{
			string valueFormXml = "";
			// Reads the value the browser posted in the hidden input; the Assistant, Event and
			// System methods differ only in the top-level area they address.
			string xmlstr = this.txtPageBaseHideInput.Value;
			valueFormXml = CommonFunction.GetValueFormXml(xmlstr, "Assistant", section, key);
			return valueFormXml;
		}

		/// <summary>
		/// Returns -1 when OnInit has not created the hidden input yet, otherwise 0. The whole XML
		/// string is rewritten and goes back to the browser when the page renders.
		/// </summary>
		public int SetAssistantData(string section, string key, string keyValue)
		{
			int num = 0;
			if (this.txtPageBaseHideInput == null)
			{
				return -1;
			}
			string xmlstr = this.txtPageBaseHideInput.Value;
			xmlstr = CommonFunction.SetValueToXml(xmlstr, "Assistant", section, key, keyValue);
			this.txtPageBaseHideInput.Value = xmlstr;
			return num;
		}

		public string GetEventData(string section, string key)
		{
			string valueFormXml;
			string xmlstr = this.txtPageBaseHideInput.Value;
			valueFormXml = CommonFunction.GetValueFormXml(xmlstr, "Event", section, key);
			return valueFormXml;
		}

		public int SetEventData(string section, string key, string keyValue)
		{
			int num = 0;
			if (this.txtPageBaseHideInput == null)
			{
				return -1;
			}
			string xmlstr = this.txtPageBaseHideInput.Value;
			xmlstr = CommonFunction.SetValueToXml(xmlstr, "Event", section, key, keyValue);
			this.txtPageBaseHideInput.Value = xmlstr;
			return num;
		}
		
		/// <summary>
		/// The System area holds the page tip and the Directory entries written by SystemSetting.
		/// </summary>
		public string GetSystemData(string section, string key)
		{
			string valueFormXml;
			string xmlstr = this.txtPageBaseHideInput.Value;
			valueFormXml = CommonFunction.GetValueFormXml(xmlstr, "System", section, key);
			return valueFormXml;
		}

		public int SetSystemData(string section, string key, string keyValue)
		{
			int num = 0;
			if (this.txtPageBaseHideInput == null)
			{
				return -1;
			}
			string xmlstr = this.txtPageBaseHideInput.Value;
			xmlstr = CommonFunction.SetValueToXml(xmlstr, "System", section, key, keyValue);
			this.txtPageBaseHideInput.Value = xmlstr;
			return num;
		}

		private void btnPageBaseHideButton_ServerClick(object sender, EventArgs e)
		{
			// Client script must write ServerPage/ID and ServerPage/Data into the Event area
			// before posting this button, because both are read from the posted hidden input.
			string eid = this.GetEventData("ServerPage", "ID");
			string edata = this.GetEventData("ServerPage", "Data");
			UserServerEventArgs ee = new UserServerEventArgs(eid, edata);
			this.OnUserServer(ee);
		}

		protected virtual void OnUserServer(UserServerEventArgs e)
		{
			// With no subscriber the click does nothing; derived pages can override this method to
			// intercept the event.
			if (this.UserServer != null)
			{
				this.UserServer(this, e);
			}
		}
		
		private void SystemSetting()
		{
			// Gives client script the web root and a fixed relative service path through the
			// System area on every load.
			SetSystemData("Directory", "Web", strPageUrlBase);
            SetSystemData("Directory", "WebService", "HBBB/service");
		}

		private void InitSession()
		{			
			XmlDocument document;
			XmlElement documentElement;
			string name;
			string innerText;
			int count;
            int i;

			// Without a "data" value the existing session is used as is. With one, only the root's
			// direct children named UserCode, UserName, IsAdmin and AccConnStr are used, others
			// are ignored, and a repeated name overwrites the earlier value.
			if (Request["data"] != null)
			{
                string strData = Request["data"];
                document = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external resources referenced
                // by the posted XML.
                document.XmlResolver = null;
                try
                {
                    document.LoadXml(strData);
                    documentElement = document.DocumentElement;
                    count = documentElement.ChildNodes.Count;
                    for (i = 0; i < count; i++)
                    {
                        name = documentElement.ChildNodes.Item(i).Name;
                        innerText = documentElement.ChildNodes.Item(i).InnerText;
                        switch (name)
                        {
                            case "UserCode":
                                this.SetSessionStringValue(PageBase.SESSION_USERCODE, innerText);
                                break;

                            case "UserName":
                                this.SetSessionStringValue(PageBase.SESSION_USERNAME, innerText);
                                break;

                            case "IsAdmin":
                                // "true" in any letter case becomes "-1", and any other text is
                                // stored unchanged, e.g. "0" stays "0"; empty text leaves the key
                                // empty and fails the check below.
                                if (innerText.ToLower().Equals("true"))
                                {
                                    innerText = "-1";
                                }
                                this.SetSessionStringValue(PageBase.SESSION_ISADMIN, innerText);
                                break;

                            case "AccConnStr":
                                this.SetSessionConnStr(innerText);
                                break;
                        }
                    }
                }
                catch
                {
                    // Any failure inside the loop, including a parse error in SetSessionConnStr,
                    // surfaces as ERROR_GETPARA.
                    CommonException exception = new CommonException();
                    exception.FindErrorByNumber(ERROR_GETPARA);
                    throw exception;
                }
                
			}	
            //如果SESSION为空则跳转到超时页中去
            if ((GetSessionStringValue(PageBase.SESSION_USERCODE).Equals("") || GetSessionStringValue( PageBase.SESSION_USERNAME).Equals("")) ||
            (GetSessionStringValue(PageBase.SESSION_ACCCONNSTR).Equals("") || GetSessionStringValue(PageBase.SESSION_SYSCONNSTR).Equals("")) || GetSessionStringValue(PageBase.SESSION_ISADMIN).Equals(""))
            {
                // Reached whenever any of the five keys is empty, whether or not data was
                // supplied, so a first request without data or an expired session ends here.
                CommonException exception2 = new CommonException();
                exception2.FindErrorByNumber(ERROR_TIMEOUT);
                throw exception2;
            }
            // Firm resolution runs only once the user and connection keys are known to be present.
            this.SetSessionFirm();
		}

		private void SetSessionConnStr(string OLEDBConnStr)
		{
			string accConnStr;
			string sysConnStr;
			string dataSource;
			string userID;
			string password;
			string initialCatalog;
			string upperConnStr = OLEDBConnStr.ToUpper();
			// Keys are located case-insensitively in the uppercased copy, whose indexes line up
			// with the original; each value ends at the next ';' except the catalog, which runs to
			// the end. Example: "Provider=X;Data Source=srv;User ID=sa;Password=pw;Initial
			// Catalog=db1" yields srv, sa, pw and db1. A value with no following ';' makes
			// Substring throw.
			int startIndex =upperConnStr.IndexOf( "SOURCE=",1) + 7;
			int index = OLEDBConnStr.IndexOf(";", startIndex);
			dataSource = OLEDBConnStr.Substring(startIndex, index - startIndex);
			startIndex = upperConnStr.IndexOf( "USER ID=",1) + 8;
			index = OLEDBConnStr.IndexOf(";", startIndex);
			userID = OLEDBConnStr.Substring(startIndex, index - startIndex);
			startIndex =upperConnStr.IndexOf( "PASSWORD=",1) + 9;
			index = OLEDBConnStr.IndexOf(";", startIndex);
			password = OLEDBConnStr.Substring(startIndex, index - startIndex);
			startIndex = upperConnStr.IndexOf("CATALOG=",1) + 8;
			index = OLEDBConnStr.Length;
			initialCatalog = OLEDBConnStr.Substring(startIndex, index - startIndex);
			// Builds SqlClient-style strings from the quoted parts; the system string shares
			// server and credentials but always targets a fixed system database.
			accConnStr = "server=" + CommonFunction.QuoteConnValue(dataSource);
			accConnStr = accConnStr + "; User ID=" + CommonFunction.QuoteConnValue(userID);
			accConnStr = accConnStr + "; Password=" + CommonFunction.QuoteConnValue(password);
			sysConnStr = accConnStr;
			accConnStr = accConnStr + "; database=" + CommonFunction.QuoteConnValue(initialCatalog) + ";Connection Reset=FALSE";
			sysConnStr = sysConnStr + "; database=UFSYSTEM;Connection Reset=FALSE";
			// The raw server, catalog and password are also kept separately for code that needs
			// them outside the connection strings.
			this.SetSessionStringValue(PageBase.SESSION_ACCCONNSTR, accConnStr);
			this.SetSessionStringValue(PageBase.SESSION_SYSCONNSTR, sysConnStr);
			this.SetSessionStringValue(PageBase.SESSION_DBNAME, initialCatalog);
			this.SetSessionStringValue(PageBase.SESSION_DBPWD, password);
			this.SetSessionStringValue(PageBase.SESSION_SERVER, dataSource);

		}

        private void SetSessionFirm()
        {
            // The firm-selection page itself skips this so that a user without a firm can still
            // reach it.
            if ((strFunctionCode != null) && this.strFunctionCode.Equals("OperateFirmSelect"))
            {
                return;
            }
            OperateFirmSelectSystem system = new OperateFirmSelectSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            if (this.GetSessionStringValue(PageBase.SESSION_FIRMCODE).Equals(""))
            {
                OperateFirmSelectData data;
                data = system.GetFirmByUserCode(this.GetSessionStringValue(PageBase.SESSION_USERCODE), this.GetSessionStringValue(PageBase.SESSION_ISADMIN));
                // No linked firm leaves empty code and name and status "-1"; otherwise the first
                // row is taken when several firms match.
                if (data.Tables["UserFirmTable"].Rows.Count < 1)
                {
                    this.SetSessionStringValue(PageBase.SESSION_FIRMCODE, "");
                    this.SetSessionStringValue(PageBase.SESSION_FIRMNAME, "");
                    this.SetSessionStringValue(PageBase.SESSION_FIRMSTATUS, "-1");
                    return;
                }
                else
                {
                    DataRow row;
                    row = data.Tables["UserFirmTable"].Rows[0];
                    this.SetSessionStringValue(PageBase.SESSION_FIRMCODE, HBBBString.ToString(row["FirmCode"]));
                    this.SetSessionStringValue(PageBase.SESSION_FIRMNAME, HBBBString.ToString(row["FirmName"]));
                    this.SetSessionStringValue(PageBase.SESSION_FIRMSTATUS, HBBBString.ToString(row["IsAnalyse"]));
                }
            }
            else
            {
                //判断该账套用户是否与此账套关联
                system.JudgeFirmValid(this.GetSessionStringValue(PageBase.SESSION_USERCODE), this.GetSessionStringValue(PageBase.SESSION_FIRMCODE), this.GetSessionStringValue(PageBase.SESSION_ISADMIN));
                // Status becomes "1" only when a result exists, its first table has rows and
                // FirmDB's first row has Status "O"; a null or empty result gives "0".
                AnalyseFirmSystem system2 = new AnalyseFirmSystem(this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                System.Data.DataSet firmResDetails = system2.GetFirmResDetails(this.GetSessionStringValue(PageBase.SESSION_FIRMCODE));
                //如果账套对应的数据库为营运数据库（数据库状态为O），则账套为合并账套（FirmStatus=1）否则为分析账套（FirmStatus=0）
                if ((firmResDetails != null) && (firmResDetails.Tables[0].Rows.Count > 0) && (firmResDetails.Tables["FirmDB"].Rows[0]["Status"].ToString() == "O"))
                {
                    this.SetSessionStringValue(PageBase.SESSION_FIRMSTATUS, "1");
                }
                else
                {
                    this.SetSessionStringValue(PageBase.SESSION_FIRMSTATUS, "0");
                }
            }
        }
}
}
