/*
 * Renders two controls in each DataGrid row: a delete image button that posts back a command after
 * a localized confirm prompt, and after it an edit hyperlink whose URL carries the row's key
 * columns. Tooltips and the confirm text come from the shared resource manager. The delete button
 * needs no row data and is complete in InstantiateIn, while HyperBind builds the link's URL when
 * the grid binds. The identity properties must be set before binding.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// ModifyDeleteColumnTemplate
    /// ** 功能描述:本组件提供一组件，该组件用于在列表中添加修改连接和相应的删除按钮
    /// ** 支持多个标识列identityColumnCaptions
    /// </summary>
    public class ModifyDeleteColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        private string NavigateUrl;                 //描述需链接的转向页面
        private string ModifyImageUrl;              //描述需超链接修改按钮ImageUrl
        private string DeleteImageUrl;              //描述需删除按钮ImageUrl
        private string commandName;                 //描述需删除按钮回发需要的CommanName的属性
        private string identityColumnCaption;       //标识列
        private string[] identityColumnCaptions;    //标识列（联合主键）
        private string appendArgument;              //附加型参数

        /// <summary>
        /// Obtained once per template instance when it is constructed. Each GetString call looks up
        /// a resource key, so the texts follow the current UI culture.
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="NavigateUrl">链接转向网页</param>
        /// <param name="ModifyImageUrl">链接转向图片</param>
        /// <param name="DeleteImageUrl">按钮图片</param>
        /// <param name="CommandName">命令</param>
        public ModifyDeleteColumnTemplate(string NavigateUrl, string ModifyImageUrl, string DeleteImageUrl, string CommandName)
        {
            this.NavigateUrl = NavigateUrl;
            this.ModifyImageUrl = ModifyImageUrl;
            this.DeleteImageUrl = DeleteImageUrl;
            this.commandName = CommandName;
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
        /// 产生数据元素并返回
        /// </summary>
        /// <param name="container"></param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            ImageButton button = new ImageButton();
            button.ToolTip = resMgr.GetString("Content.TableToolTipDelete"); // 删除
            button.ImageUrl = DeleteImageUrl;
            button.CommandName = commandName;
            button.CausesValidation = false;
            // The confirm result is returned from OnClick, so choosing Cancel stops the postback
            // and the command event never fires.
            button.Attributes.Add("OnClick", "javascript:return confirm('" + resMgr.GetString("Info.TableDeleteConfirm") + "')");// 确定要删除吗?
            // The button is added before the link, so it renders first in the cell.
            container.Controls.Add(button);

            HyperLink hyperLink = new System.Web.UI.WebControls.HyperLink();
            hyperLink.DataBinding += new EventHandler(this.HyperBind);
            hyperLink.ImageUrl = ModifyImageUrl;
            hyperLink.ToolTip = resMgr.GetString("Content.TableToolTipModify");// 修改
            container.Controls.Add(hyperLink);
        }
        /// <summary>
        /// 绑定回发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperBind(Object sender, EventArgs e)
        {
            HyperLink hyperLink = (HyperLink)sender;
            DataGridItem container = (DataGridItem)hyperLink.NamingContainer;
            // Each row starts from the base URL on the control itself, and NavigateUrl is then
            // extended step by step.
            hyperLink.NavigateUrl = NavigateUrl;

            if (identityColumnCaption != null)
            {
                // Row values are inserted as plain ToString text. For example, base "Edit.aspx",
                // column "ID" and value 12 give "Edit.aspx?ID=12".
                string encryptionInfo = ((DataRowView)container.DataItem)[identityColumnCaption].ToString();
                hyperLink.NavigateUrl = hyperLink.NavigateUrl + "?" + identityColumnCaption + "=" + encryptionInfo + "";
                if (appendArgument != null)
                {
                    hyperLink.NavigateUrl = hyperLink.NavigateUrl + "&" + appendArgument;
                }
            }
            else if (identityColumnCaptions != null)
            {
                // With composite keys, the first column opens the query with "?" and each later
                // one adds "&name=value". For example, {"cDataType","iIndex"} with values "A" and
                // 3 give "Edit.aspx?cDataType=A&iIndex=3".
                string encryptionInfo = ((DataRowView)container.DataItem)[identityColumnCaptions[0]].ToString();
                hyperLink.NavigateUrl = hyperLink.NavigateUrl + "?" + identityColumnCaptions[0] + "=" + encryptionInfo + "";
                for (int i = 1; i < identityColumnCaptions.Length; i++)
                {
                    encryptionInfo = ((DataRowView)container.DataItem)[identityColumnCaptions[i]].ToString();
                    hyperLink.NavigateUrl = hyperLink.NavigateUrl + "&" + identityColumnCaptions[i] + "=" + encryptionInfo + "";
                }
                // AppendArgument goes last and only when a key property is set. With neither set,
                // the link points at the bare base URL.
                if (appendArgument != null)
                {
                    hyperLink.NavigateUrl = hyperLink.NavigateUrl + "&" + appendArgument;
                }
            }
        }
    }
}
