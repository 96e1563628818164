/*
 * Shows an image button in each DataGrid row whose image, tooltip and confirm prompt depend on the
 * value in one bound column. The states come as a flat ArrayList that is read in groups of four at
 * bind time. A row whose value matches no group gets a hidden button. The button always posts back
 * the same CommandName.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    /// <summary>
    /// MultiStateColumnTemplate
    /// ** 功能描述:本组件提供一组件，该组件用于对于特定属性在列表中显示不同的内容(图像)及相应的行为(按钮动作)
    /// </summary>
    public class MultiStateColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        private string state;
        /// <summary>
        /// Laid out as repeating groups of four: state value, image URL, tooltip and confirm
        /// message. An example is
        /// {"Y","on.gif","Active","Disable?","N","off.gif","Inactive","Enable?"}, and every entry
        /// after a state value is cast to string.
        /// </summary>
        private System.Collections.ArrayList States;
        private string commandName;
        private string bindColumnCaption;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="States">各状态的数组集合</param>
        /// <param name="CommandName">回发的命令名</param>
        public MultiStateColumnTemplate(System.Collections.ArrayList States, string CommandName)
        {
            this.States = States;
            commandName = CommandName;
        }

        public string BindColumnCaption
        {
            get { return bindColumnCaption; }
            set { bindColumnCaption = value; }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            System.Web.UI.WebControls.ImageButton imageButton = new System.Web.UI.WebControls.ImageButton();
            imageButton.DataBinding += new EventHandler(this.Bind);
            imageButton.CommandName = commandName;
            imageButton.CausesValidation = false;
            container.Controls.Add(imageButton);
        }

        private void Bind(Object sender, EventArgs e)
        {
            ImageButton imageButton = (ImageButton)sender;
            DataGridItem container = (DataGridItem)imageButton.NamingContainer;
            // Compared against each group's first entry with string Equals, so the stored state
            // values must be strings; a boxed number never matches.
            state = ((DataRowView)container.DataItem)[bindColumnCaption].ToString();
            int i = -1;
            for (int j = 0; j < States.Count; j = j + 4)
            {
                if (state.Equals(States[j]))
                {
                    imageButton.ImageUrl = (string)States[j + 1];
                    imageButton.ToolTip = (string)States[j + 2];
                    Object confirmMsg = States[j + 3];
                    imageButton.Attributes.Add("OnClick", "javascript:return confirm('" + (string)confirmMsg + "')");
                    j++;
                    i = 0;
                    break;
                }
            }
            if (i == -1)
            {
                imageButton.Visible = false;
            }
        }
    }
}
