/*
 * Base class for the web services, holding the connection-string session key and a session reader
 * that behaves like ModuleBase's.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Resources;

namespace SELSARO.HBBB.Web.common
{
    /// <summary>
    /// WebServiceBase 的摘要说明。
    /// </summary>
    public class WebServiceBase : System.Web.Services.WebService
    {
        public static readonly string SESSION_ACCCONNSTR = "CR_AccConnStr";

        public WebServiceBase()
        {
        }

        //求session的值
        public string GetSessionStringValue(string key)
        {
            string strKey = key;
            // A missing key and a value whose runtime type name lacks String both give an empty
            // string.
            if (Session[strKey] == null)
            {
                return "";
            }
            else if (Session[strKey].GetType().ToString().IndexOf("String") >= 0)
            {
                return (string)Session[strKey];
            }
            return "";
        }
    }
}
