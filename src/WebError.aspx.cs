/*
 * Error page that shows details of a web-layer failure kept in the session. Page_Load first
 * registers a status-bar script built from the session firm name, then reads an XML string from
 * Session[PageBase.ERRORWEB]. The Number, Title, Cause, Resolve and Person attributes of its root
 * element fill the labels. OnInit also sets the response to expire at once, so the page is fetched
 * anew on each request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web
{
    /// <summary>
    /// WebError 的摘要说明。
    /// </summary>
    public class WebError : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label LabTitle;
        protected System.Web.UI.WebControls.Label LabID;
        protected System.Web.UI.WebControls.Label LabCause;
        protected System.Web.UI.WebControls.Label LabResolve;
        protected System.Web.UI.WebControls.Label LabPerson;

        /// <summary>
        /// Resource manager for localized texts, taken from HBBBResources when the page instance is
        /// created.
        /// </summary>
        private System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;

        private void Page_Load(object sender, System.EventArgs e)
        {

            //---------状态栏脚本--------------------------
            if (Session[PageBase.SESSION_FIRMNAME] != null && !((String)Session[PageBase.SESSION_FIRMNAME]).Equals("") && !IsClientScriptBlockRegistered("clientScript"))
            {
                //创建脚本
                RegisterClientScriptBlock("clientScript", SELSARO.HBBB.Common.Util.CommonFunction.getStatusScript((String)Session[PageBase.SESSION_FIRMNAME]));
            }
            //---------------------------------------

            String url = Request["aspxerrorpath"];
            //-------解析WEB层异常XML-------

            String strError = (String)Session[PageBase.ERRORWEB];

            // The raw XML goes into LabResolve first and is overwritten only in the else branch
            // below, so in every other case the label shows the raw string (or nothing when it is
            // null).
            LabResolve.Text = strError;

            if (strError != null && "" != strError)
            {
                String strErrorNumber;
                String strErrorTitle;
                String strErrorCause;
                String strErrorResolve;
                String strErrorPerson;

                XmlDocument xd = new XmlDocument();
                // LoadXml throws XmlException on malformed session text, and nothing in this
                // method catches it.
                xd.LoadXml(strError);

                XmlElement xe = xd.DocumentElement;
                // At least five attributes are required, and each of the five named ones must be
                // present, because GetNamedItem returns null for a missing name and reading
                // InnerXml from it would throw.
                if (xe.Attributes.Count >= 5)
                {
                    strErrorNumber = (xe.Attributes.GetNamedItem("Number")).InnerXml.Trim();
                    strErrorTitle = (xe.Attributes.GetNamedItem("Title")).InnerXml.Trim();
                    strErrorCause = (xe.Attributes.GetNamedItem("Cause")).InnerXml.Trim();
                    strErrorResolve = (xe.Attributes.GetNamedItem("Resolve")).InnerXml.Trim();
                    strErrorPerson = (xe.Attributes.GetNamedItem("Person")).InnerXml.Trim();
                    string UnExpect = resMgr.GetString("System.ExceptionNotCatch");
                    // Number "-1" with an empty Cause is shown as an uncaught exception: title and
                    // cause both get the System.ExceptionNotCatch resource text, and the ID,
                    // Resolve and Person labels are not set.
                    if (strErrorNumber.Equals("-1") && strErrorCause.Equals(""))
                    {
                        LabTitle.Text = resMgr.GetString("System.ExceptionNotCatch");
                        LabCause.Text = UnExpect;
                    }
                    else
                    {

                        LabTitle.Text = strErrorTitle;
                        LabID.Text = strErrorNumber;
                        LabCause.Text = strErrorCause;
                        LabResolve.Text = strErrorResolve;
                        LabPerson.Text = strErrorPerson;

                    }
                }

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
            //有错误发生，页面大部分脚本无法执行，这些脚本包括登录脚本等等。
            //该次请求发起之后，页面缓存将所有脚本内容取消，由于在登录后自动刷新内容的power框架处于登录状态
            //将对登录脚本结果进行缓存，所以，不允许页面缓存，防止出现上面的问题
            Response.Expires = -1;
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
