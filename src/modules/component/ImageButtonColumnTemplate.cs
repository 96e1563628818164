/*
 * Renders an image button in each DataGrid row that posts back a fixed CommandName. It can show a
 * browser confirm dialog first and can carry one extra client-side event attribute. Most settings
 * are applied in InstantiateIn. When ScriptBlock contains "%", ButtonBind runs at DataBind and
 * substitutes row values into the script. EventName and ScriptBlock, set directly or through
 * AddClientResponseFunc, must be set before the grid creates its rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// ImageButtonColumnTemplate
    /// ** 功能描述:本组件提供一组件，该组件用于在列表中添加带确认对话框的按钮
    /// ** 方法AddClientResponseFunc，设置客户端关联事件 
    /// </summary>
    public class ImageButtonColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        private string ImageUrl;                    //描述按钮的ImageUrl属性
        private string ToolTip;                     //描述按钮的ToolTip属性
        private string confirmMsg;                  //描述确认提示消息
        private string CommandName;                 //描述回发需要的CommanName的属性
        private string eventName;                   //客户端事件名称
        private string scriptBlock;                 //需执行的客户端脚本

        public string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        public string ScriptBlock
        {
            get { return scriptBlock; }
            set { scriptBlock = value; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ImageUrl">按钮图片地址</param>
        /// <param name="ToolTip">按钮提示语</param>
        /// <param name="confirmMsg">确认信息</param>
        /// <param name="CommandName">命令</param>
        public ImageButtonColumnTemplate(string ImageUrl, string ToolTip, string confirmMsg, string CommandName)
        {
            this.ImageUrl = ImageUrl;
            this.ToolTip = ToolTip;
            this.confirmMsg = confirmMsg;
            this.CommandName = CommandName;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ImageUrl">按钮图片地址</param>
        /// <param name="ToolTip">按钮提示语</param>
        /// <param name="CommandName">命令</param>
        public ImageButtonColumnTemplate(string ImageUrl, string ToolTip, string CommandName)
        {
            this.ImageUrl = ImageUrl;
            this.ToolTip = ToolTip;
            this.CommandName = CommandName;
        }

        /// <summary>
        /// 产生数据元素并返回
        /// </summary>
        /// <param name="container">容器</param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            System.Web.UI.WebControls.ImageButton imageButton = new System.Web.UI.WebControls.ImageButton();
            imageButton.ToolTip = ToolTip;
            imageButton.ImageUrl = ImageUrl;
            imageButton.CommandName = CommandName;
            // Turned off so the row command posts back even when validators elsewhere on the page
            // fail.
            imageButton.CausesValidation = false;
            if (confirmMsg != null)
            {
                // Returning the confirm result from OnClick cancels the postback when the user
                // chooses Cancel.
                imageButton.Attributes.Add("OnClick", "javascript:return confirm('" + confirmMsg + "')");
            }

            if (EventName != null && ScriptBlock != null)
            {
                // A "%" anywhere means the script names row columns, so the attribute can only be
                // built once each row's data is available.
                if (ScriptBlock.IndexOf('%') != -1) //表示需要按标识列绑定
                {
                    imageButton.DataBinding += new EventHandler(this.ButtonBind);
                }
                else
                {
                    imageButton.Attributes.Add(EventName, ScriptBlock);
                }
            }

            container.Controls.Add(imageButton);
        }

        private void ButtonBind(Object sender, EventArgs e)
        {
            ImageButton imageButton = (ImageButton)sender;
            DataGridItem container = (DataGridItem)imageButton.NamingContainer;

            //paserScriptBlock
            string[] strArray = ScriptBlock.Split('%');
            string s = "";
            for (int i = 0; i < strArray.Length; i += 2)
            {
                s += strArray[i];
                if (i + 1 >= strArray.Length)
                    break;
                // Each substituted value is JavaScript-string encoded, so quotes in the data
                // cannot close the surrounding string literal in the script.
                s += HttpUtility.JavaScriptStringEncode(((DataRowView)container.DataItem)[strArray[i + 1]].ToString());
            }

            imageButton.Attributes.Add(EventName, s);
        }

        /// <summary>
        /// 添加客户端关联事件
        /// </summary>
        /// <param name="EventName"></param>
        /// <param name="ScriptBlock"></param>
        public void AddClientResponseFunc(string EventName, string ScriptBlock)
        {
            this.EventName = EventName;
            this.ScriptBlock = ScriptBlock;
        }
    }
}
