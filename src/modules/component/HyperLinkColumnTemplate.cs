/*
 * Builds a hyperlink in each DataGrid row whose URL carries the row's key values as query
 * parameters. The constructor fixes the target page, image and tooltip. InstantiateIn creates the
 * link and hooks Bind to DataBinding. Bind runs once per row during DataBind and appends the key
 * columns and an optional extra argument, then sets either a target or a window.open pop-up
 * wrapper. Bind reads the properties at bind time, so they must be set before the grid binds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// HyperLinkColumnTemplate
    /// ** 功能描述:本组件提供一组件，该组件用于在列表中添加转向连接
    /// ** 支持弹出窗体及多个标识列identityColumnCaptions
    /// </summary>
    public class HyperLinkColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        private string NavigateUrl;             //描述需链接的转向页面
        private string ImageUrl;                //描述超链接ImageUrl属性
        private string ToolTip;                 //描述超链接ToolTip属性
        private string identityColumnCaption;   //标识列
        /// <summary>
        /// Used only when IdentityColumnCaption is null. Each name is both read from the row and
        /// written as the query parameter name, in array order.
        /// </summary>
        private string[] identityColumnCaptions;    //标识列（联合主键）
        /// <summary>
        /// Appended verbatim after the key parameters, so it must already be in name=value form and
        /// URL-encoded. It is ignored when neither identity property is set.
        /// </summary>
        private string appendArgument;          //附加型参数
        private string target;                  //定位参数

        #region 弹出窗口
        /// <summary>
        /// When non-null, it switches Bind to pop-up mode and is passed unchanged as the third
        /// argument of window.open.
        /// </summary>
        private string features;//newPage窗口格式
        #endregion
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="NavigateUrl">链接转向网页</param>
        /// <param name="ImageUrl">链接转向图片</param>
        /// <param name="ToolTip">提示语</param>
        public HyperLinkColumnTemplate(string NavigateUrl, string ImageUrl, string ToolTip)
        {
            this.ImageUrl = ImageUrl;
            this.NavigateUrl = NavigateUrl;
            this.ToolTip = ToolTip;
        }

        /// <summary>
        /// 标识列
        /// </summary>
        public string IdentityColumnCaption
        {
            get { return identityColumnCaption; }
            set { identityColumnCaption = value; }
        }
        /// <summary>
        /// 标识列（联合主键）
        /// </summary>
        public string[] IdentityColumnCaptions
        {
            get { return identityColumnCaptions; }
            set { identityColumnCaptions = value; }
        }
        /// <summary>
        /// 附加型参数
        /// </summary>
        public string AppendArgument
        {
            get { return appendArgument; }
            set { appendArgument = value; }
        }
        /// <summary>
        /// 定位参数
        /// </summary>
        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        #region 弹出窗口
        /// <summary>
        /// 窗口格式
        /// </summary>
        public string Features
        {
            get { return features; }
            set { features = value; }
        } 
        #endregion

        /// <summary>
        /// 产生数据元素并返回
        /// </summary>
        /// <param name="container"></param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            System.Web.UI.WebControls.HyperLink hyperLink = new System.Web.UI.WebControls.HyperLink();
            hyperLink.DataBinding += new EventHandler(this.Bind);
            hyperLink.ImageUrl = ImageUrl;
            hyperLink.ToolTip = ToolTip;
            container.Controls.Add(hyperLink);
        }
        /// <summary>
        /// 绑定回发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bind(Object sender, EventArgs e)
        {
            HyperLink hyperLink = (HyperLink)sender;
            DataGridItem container = (DataGridItem)hyperLink.NamingContainer;
            // Works on a local copy so the configured base URL stays the same for every row.
            string strNavigateUrl = NavigateUrl;

            if (identityColumnCaption != null)
            {
                string encryptionInfo = HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaption].ToString());
                // The column name doubles as the parameter name. For example, base "Edit.aspx",
                // column "iIndex" and row value 7 give "Edit.aspx?iIndex=7".
                strNavigateUrl = strNavigateUrl + "?" + identityColumnCaption + "=" + encryptionInfo + "";
                if (appendArgument != null)
                {
                    strNavigateUrl = strNavigateUrl + "&" + appendArgument;
                }
            }
            else if (identityColumnCaptions != null)
            {
                // The first key opens the query string with "?" and the rest use "&". For example,
                // columns {"cDataType","iIndex"} with row values "A" and 3 give
                // "Edit.aspx?cDataType=A&iIndex=3".
                string encryptionInfo = HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaptions[0]].ToString());
                strNavigateUrl = strNavigateUrl + "?" + identityColumnCaptions[0] + "=" + encryptionInfo + "";
                for (int i = 1; i < identityColumnCaptions.Length; i++)
                {
                    encryptionInfo = HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaptions[i]].ToString());
                    strNavigateUrl = strNavigateUrl + "&" + identityColumnCaptions[i] + "=" + encryptionInfo + "";
                }
                if (appendArgument != null)
                {
                    strNavigateUrl = strNavigateUrl + "&" + appendArgument;
                }
            }

            #region 弹出窗口
            // In pop-up mode the link has no target, so its script runs in this page and opens the
            // pop-up. Otherwise the configured Target is used.
            if (Features != null)
            {
                // The finished URL is JavaScript-string encoded, so quotes or backslashes in it
                // cannot end the window.open string literal.
                strNavigateUrl = "javascript:window.open('" + HttpUtility.JavaScriptStringEncode(strNavigateUrl) + "','_blank','" + features + "');";
            }
            else
            {
                hyperLink.Target = target;
            }
            #endregion

            hyperLink.NavigateUrl = strNavigateUrl;
        }

    }
}
