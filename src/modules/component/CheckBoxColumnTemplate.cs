/*
 * Renders a check box in each row of a DataGrid template column. InstantiateIn adds an unbound
 * check box per row and hooks Bind to its DataBinding event, so row data is read only when the
 * grid binds. Bind then sets the checked state from one column and attaches a client click call
 * that carries another column's value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    public class CheckBoxColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        #region "成员变量定义"
        private string bindColumnCaption;   //绑定列
        private string identityColumnCaption;   //标识列
        #endregion

        #region "属性"
        public string BindColumnCaption
        {
            get { return bindColumnCaption; }
            set { bindColumnCaption = value; }
        }
        public string IdentityColumnCaption
        {
            get { return identityColumnCaption; }
            set { identityColumnCaption = value; }
        }
        #endregion
        #region"构造函数"
        public CheckBoxColumnTemplate()
        {
        }
        #endregion

        #region ITemplate 成员

        public void InstantiateIn(System.Web.UI.Control container)
        {
            System.Web.UI.WebControls.CheckBox CheckBox = new System.Web.UI.WebControls.CheckBox();
            CheckBox.DataBinding += new EventHandler(this.Bind);
            container.Controls.Add(CheckBox);
        }

        #endregion
        /// <summary>
        /// Runs once per row during DataBind. The naming container must be a DataGridItem whose
        /// DataItem is a DataRowView, so the grid has to be bound to a DataView or DataTable.
        /// </summary>
        private void Bind(Object sender, EventArgs e)
        {
            CheckBox CheckBox = (CheckBox)sender;
            DataGridItem container = (DataGridItem)CheckBox.NamingContainer;
            if (bindColumnCaption != null)
            {
                string value = ((DataRowView)container.DataItem)[bindColumnCaption].ToString();
                // Only the exact text "Y" checks the box; "y", "1" or DBNull (empty text) leave it
                // unchecked.
                if (value == "Y")
                    CheckBox.Checked = true;
                else
                    CheckBox.Checked = false;

            }

            // This column is read for every row, so IdentityColumnCaption must be set before
            // binding.
            string confirmMsg = ((DataRowView)container.DataItem)[identityColumnCaption].ToString();
            CheckBox.Attributes.Add("OnClick", "javascript:CheckBox_Click('" + HttpUtility.JavaScriptStringEncode(CheckBox.ClientID) + "','" + HttpUtility.JavaScriptStringEncode(confirmMsg) + "')");
            return;

        }
    }
}
