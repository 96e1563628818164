/*
 * Renders a DataGrid hyperlink column whose link text comes from a data column and whose URL
 * carries the row's key columns. InstantiateIn creates the link, using the bind column name as its
 * ID, sets the configured target, and hooks Bind to DataBinding. Bind runs once per row: it
 * produces the display text through ToString and an optional Conversion table, then builds the
 * query string and the optional pop-up wrapper. BindColumnCaption must be set before the grid
 * creates its rows, because it serves both as the control ID and as the text source.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// HyperLinkDataColumnTemplate2
    /// ** 功能描述:本组件提供一组件，该组件用于在列表中添加转向连接
    /// ** 支持弹出窗体及多个标识列identityColumnCaptions
    /// </summary>
    public class HyperLinkDataColumnTemplate2 : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        private string NavigateUrl;			//描述需链接的转向页面
        /// <summary>
        /// Maps formatted column text to display text. When this is set, a row value with no
        /// matching entry leaves the link text empty.
        /// </summary>
        private Conversion[] conversions;		//转换Bound属性输出
        /// <summary>
        /// Write-only composite format string, such as "{0:yyyy-MM-dd}", applied to the bound
        /// value. Byte arrays bypass it.
        /// </summary>
        private string formater;			//转换Bound属性输出
        private string bindColumnCaption;   //绑定列
        private string identityColumnCaption;   //标识列
        private string[] identityColumnCaptions;    //标识列（联合主键）
        private string appendArgument;      //附加型参数
        private string target;              //定位参数

        #region 弹出窗口
        private string features;//newPage窗口格式

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="NavigateUrl">链接转向网页</param>
        public HyperLinkDataColumnTemplate2(string NavigateUrl)
        {
            this.NavigateUrl = NavigateUrl;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="NavigateUrl">链接转向网页</param>
        /// <param name="conversion">当超链接网页的参数与数据库字段不相符时，可以用此进行转换</param>
        public HyperLinkDataColumnTemplate2(string NavigateUrl, Conversion[] conversion)
        {
            this.NavigateUrl = NavigateUrl;
            this.conversions = conversion;
        }
        /// <summary>
        /// 格式化输出字符串
        /// </summary>
        public string Formater
        {
            set { this.formater = value; }
        }
        /// <summary>
        /// 绑定列
        /// </summary>
        public string BindColumnCaption
        {
            get { return bindColumnCaption; }
            set { bindColumnCaption = value; }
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
        /// <param name="container">容器</param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            HyperLink hyperLink = new System.Web.UI.WebControls.HyperLink();
            // The column name can serve as the ID because each DataGridItem is its own naming
            // container, which keeps IDs unique per row.
            hyperLink.ID = bindColumnCaption;
            hyperLink.Target = target;
            hyperLink.DataBinding += new EventHandler(this.Bind);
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
            string strNavigateUrl = NavigateUrl;

            string strColumnKey = ToString(((DataRowView)container.DataItem)[bindColumnCaption]);
            if (conversions == null)
            {
                // Without conversions the raw text is HTML-encoded. Conversion.DisplayValue below
                // is assigned as it is.
                hyperLink.Text = HttpUtility.HtmlEncode(strColumnKey);
            }
            else
            {
                for (int i = 0; i < conversions.Length; i++)
                {
                    // The first match wins. For example, with conversions ("1","Yes") and
                    // ("0","No"), a row value of 1 shows "Yes".
                    if (conversions[i].Value.Equals(strColumnKey))
                    {
                        hyperLink.Text = conversions[i].DisplayValue;
                        break;
                    }
                }
            }

            // The single identity column takes precedence over the composite key array, and
            // AppendArgument is added only when one of them is set.
            if (identityColumnCaption != null)
            {
                //单个标识列
                string encryptionInfo = HttpUtility.UrlEncode(((DataRowView)container.DataItem)[identityColumnCaption].ToString());
                strNavigateUrl = strNavigateUrl + "?" + identityColumnCaption + "=" + encryptionInfo + "";
                if (appendArgument != null)
                {
                    strNavigateUrl = strNavigateUrl + "&" + appendArgument;
                }
            }
            else if (identityColumnCaptions != null)
            {
                //多个标识列,如cDataType,iIndex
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
            if (Features != null)
            {
                // After JavaScript encoding, each "%" left by URL encoding becomes "%25". The
                // browser percent-decodes a javascript: URL before running it, so this keeps
                // escapes such as "%20" intact in the URL handed to window.open.
                strNavigateUrl = "javascript:window.open('" + HttpUtility.JavaScriptStringEncode(strNavigateUrl).Replace("%", "%25") + "','_blank','" + features + "');";
            }

            #endregion

            hyperLink.NavigateUrl = strNavigateUrl;
        }
        /// <summary>
        /// Turns a column value into text. Byte arrays become Base64. Otherwise Formater is applied
        /// when set, so "{0:N2}" turns 3.5 into "3.50"; without it the value's own ToString is
        /// used.
        /// </summary>
        private string ToString(object obj)
        {
            if (obj.GetType().Equals(typeof(byte[])))
                return Convert.ToBase64String((byte[])obj);
            if (formater != null)
                return string.Format(formater, obj);
            else
                return obj.ToString();
        }
    }
}
