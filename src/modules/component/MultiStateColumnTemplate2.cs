/*
 * Shows an image button in each DataGrid row whose look and client behavior are chosen by
 * comparing one bound column with an array of State entries. Conversion is a plain
 * value-to-display-text pair used by the hyperlink data column. InstantiateIn creates a postback
 * button and hooks Bind to DataBinding. Bind applies every State whose Value equals the row text,
 * then adds the template-wide client event set by AddClientResponseFunc. In scripts that contain
 * "%", the column names between the percent signs are replaced with row values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// 格式化输出结构
    /// </summary>
    public struct Conversion
    {
        /// <summary>
        /// Compared with the formatted column text by ordinal string equality.
        /// </summary>
        public string Value;
        public string DisplayValue;

        public Conversion(string Value, string DisplayValue)
        {
            this.Value = Value;
            this.DisplayValue = DisplayValue;
        }
    }
    /// <summary>
    /// MultiStateColumnTemplate2
    /// ** 功能描述:本组件提供一组件，该组件用于对于特定属性在列表中显示不同的内容(图像)及相应的行为(按钮动作)
    /// ** 支持对回发事件多个参数的绑定
    /// ** 方法AddClientResponseFunc,设置客户端关联事件
    /// </summary>
    public class MultiStateColumnTemplate2 : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        /// <summary>
        /// Unlike the ArrayList form, a row with no matching State keeps a visible button with no
        /// image URL set.
        /// </summary>
        private State[] states;
        private string commandName;
        private string EventName;
        private string ScriptBlock;
        private string bindColumnCaption;
        private string state;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="States">各状态的数组集合</param>
        /// <param name="CommandName">回发的命令名</param>
        public MultiStateColumnTemplate2(State[] States, string CommandName)
        {
            this.states = States;
            commandName = CommandName;
        }
        /// <summary>
        /// 绑定列
        /// </summary>
        public string BindColumnCaption
        {
            get { return bindColumnCaption; }
            set { bindColumnCaption = value; }
        }

        // 添加客户端关联事件
        public void AddClientResponseFunc(string EventName, string ScriptBlock)
        {
            this.EventName = EventName;
            this.ScriptBlock = ScriptBlock;
        }
        /// <summary>
        /// 产生数据元素并返回
        /// </summary>
        /// <param name="container">容器</param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            System.Web.UI.WebControls.ImageButton imageButton = new System.Web.UI.WebControls.ImageButton();
            imageButton.DataBinding += new EventHandler(this.Bind);
            imageButton.CommandName = commandName;
            imageButton.CausesValidation = false;
            container.Controls.Add(imageButton);
        }
        /// <summary>
        /// 绑定回发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bind(Object sender, EventArgs e)
        {
            ImageButton imageButton = (ImageButton)sender;
            DataGridItem container = (DataGridItem)imageButton.NamingContainer;
            // Runs once per row at DataBind. BindColumnCaption must name a column of the
            // DataRowView the grid is bound to.
            state = ((DataRowView)container.DataItem)[bindColumnCaption].ToString();


            // The loop does not stop at the first match, so several States sharing one Value are
            // applied in array order. Null fields leave earlier settings untouched.
            for (int i = 0; i < states.Length; i++)
            {
                if (state == states[i].Value)
                {
                    if (states[i].ImageUrl != null)
                    {
                        imageButton.ImageUrl = states[i].ImageUrl;
                    }
                    if (states[i].ToolTip != null)
                    {
                        imageButton.ToolTip = states[i].ToolTip;
                    }
                    if (states[i].ConfirmMsg != null)
                    {
                        imageButton.Attributes.Add("OnClick", "javascript:return confirm('" + states[i].ConfirmMsg + "');");
                    }
                    if (!states[i].Enabled)
                    {
                        // Renders a disabled attribute in the HTML, while the ImageButton itself
                        // stays enabled on the server.
                        imageButton.Attributes.Add("disabled", "");
                    }
                    if (states[i].EventName != null && states[i].ScriptBlock != null)
                    {
                        //paserScriptBlock
                        if (states[i].ScriptBlock.IndexOf('%') != -1)
                        {
                            // Even segments are literal text and odd ones are column names. For
                            // example, "go('%ID%')" with ID 7 gives "go('7')".
                            string[] strArray = states[i].ScriptBlock.Split('%');
                            string s = "";
                            for (int j = 0; j < strArray.Length; j += 2)
                            {
                                s += strArray[j];
                                if (j + 1 >= strArray.Length)
                                    break;
                                s += HttpUtility.JavaScriptStringEncode(((DataRowView)container.DataItem)[strArray[j + 1]].ToString());
                            }
                            imageButton.Attributes.Add(states[i].EventName, s);
                        }
                        else
                        {
                            imageButton.Attributes.Add(states[i].EventName, states[i].ScriptBlock);
                        }
                    }
                }
            }


            // Applied after the per-state scripts, so it is added to matched and unmatched rows
            // alike.
            if (EventName != null && ScriptBlock != null)
            {
                //paserScriptBlock
                if (ScriptBlock.IndexOf('%') != -1)
                {
                    string[] strArray = ScriptBlock.Split('%');
                    string s = "";
                    for (int i = 0; i < strArray.Length; i += 2)
                    {
                        s += strArray[i];
                        if (i + 1 >= strArray.Length)
                            break;
                        // JavaScript-string encoding stops quotes in row data from ending the
                        // literal around the placeholder.
                        s += HttpUtility.JavaScriptStringEncode(((DataRowView)container.DataItem)[strArray[i + 1]].ToString());
                    }
                    imageButton.Attributes.Add(EventName, s);
                }
                else
                {
                    imageButton.Attributes.Add(EventName, ScriptBlock);
                }
            }
        }
    }
}
