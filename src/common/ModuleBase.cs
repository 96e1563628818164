/*
 * Base user control for the web modules. It provides the session key names, a reader for string
 * session values, a path prefix that defaults to PageBase.UrlBase, and a UserServer event. The
 * event is raised when a hidden HtmlButton, added in OnInit, posts back. Its handler reads the ID
 * and Data entries of the parent page's ServerModule event data. Before rendering, each control
 * records its ClientID in the parent page's ModuleBase system data, in the first free slot from
 * MID0 to MID9.
 */
using System;

namespace SELSARO.HBBB.Web.common
{
	/// <summary>
	///		common 的摘要说明。
	/// </summary>
	public class ModuleBase : System.Web.UI.UserControl
	{
        public static readonly string SESSION_FIRMCODE = "CR_FirmCode";
        public static readonly string SESSION_FIRMNAME = "CR_FirmName";

        public static readonly string SESSION_USERCODE = "CR_UserCode";
        public static readonly string SESSION_USERNAME = "CR_UserName";

        public static readonly string SESSION_ACCCONNSTR = "CR_AccConnStr";
	
        private string strBasePathPrefix;

        private PageBase pageParentBase;

        private System.Web.UI.HtmlControls.HtmlButton btnModuleBaseHideButton;

        /// <summary>
        /// Backing delegate for the UserServer event. The explicit add and remove accessors combine
        /// into it, and OnUserServer invokes it.
        /// </summary>
        private Common.Util.UserServerEventHandler UserServerEvent;

        public event SELSARO.HBBB.Common.Util.UserServerEventHandler UserServer
        {
            add
            {
                UserServerEvent = (Common.Util.UserServerEventHandler)System.Delegate.Combine(UserServerEvent, value);
            }
            remove
            {
                UserServerEvent = (Common.Util.UserServerEventHandler)System.Delegate.Remove(UserServerEvent, value);
            }
        }

        public ModuleBase()
        {

        }


        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            // The button must be created and added before InitializeComponent runs. That method
            // subscribes to the button's ServerClick and would otherwise find a null field.
            this.btnModuleBaseHideButton = new System.Web.UI.HtmlControls.HtmlButton();
            this.btnModuleBaseHideButton.ID = "btnModuleBaseHideButton";
            SELSARO.HBBB.Common.Util.CommonFunction.SetControlShow(this.btnModuleBaseHideButton, false);
            this.Controls.Add(this.btnModuleBaseHideButton);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new EventHandler(ModuleBase_PreRender);
            this.btnModuleBaseHideButton.ServerClick += new EventHandler(btnModuleBaseHideButton_ServerClick);
        }


        public string PathPrefix
        {
            get
            {
                // Falls back to PageBase.UrlBase on the first read while nothing has been set, and
                // keeps that value until the setter replaces it.
                if (strBasePathPrefix == null) { strBasePathPrefix = PageBase.UrlBase; }
                return strBasePathPrefix;
            }
            set
            {
                strBasePathPrefix = value;
            }
        }

        //求session的值
        public string GetSessionStringValue(string key)
        {
            string strKey = key;
            // A missing key gives an empty string, and so does a value whose runtime type name
            // does not contain String.
            if (Session[strKey] == null)
            {
                return "";
            }
            if (Session[strKey].GetType().ToString().IndexOf("String") >= 0)
            {
                return (string)Session[strKey];
            }
            return "";
        }

        public PageBase ParentPage
        {
            set
            {
                pageParentBase = value;
                
            }
            get
            {
                if (pageParentBase == null)
                { return null; }
                else
                {
                    return pageParentBase;
                }
            }
        }

        private void btnModuleBaseHideButton_ServerClick(object sender, EventArgs e)
        {
            string strId = ParentPage.GetEventData("ServerModule", "ID");
            string strData = ParentPage.GetEventData("ServerModule", "Data");

            Common.Util.UserServerEventArgs ev = new SELSARO.HBBB.Common.Util.UserServerEventArgs(strId, strData);
            
            OnUserServer(ev);
        }

        protected virtual void OnUserServer(SELSARO.HBBB.Common.Util.UserServerEventArgs e)
        {
            // Invokes the handlers only when at least one is attached.
            if (UserServerEvent != null) UserServerEvent(this, e);
        }

        private void ModuleBase_PreRender(object sender, EventArgs e)
        {
            if (ParentPage == null) return;
            string strClentid = this.ClientID;
            // Scans the slots MID0 to MID9. The first empty or missing slot receives this
            // ClientID, and finding the ClientID already stored stops the scan, so repeated
            // PreRender passes add no duplicate. For example, with MID0 held by another control
            // and MID1 empty, this control writes MID1. If all ten slots hold other IDs, nothing
            // is recorded.
            for (int i = 0; i < 10; i++)
            {
                string strLast = ParentPage.GetSystemData("ModuleBase", "MID"+i.ToString());
                if (strLast == null || strLast == "")
                {
                    ParentPage.SetSystemData("ModuleBase", "MID"+i.ToString(), strClentid);
                    break;
                }
                else
                {
                    if (strLast == strClentid)
                    {
                        break;
                    }
                }
            }
        }
	}
}
