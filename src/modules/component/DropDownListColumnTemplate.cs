/*
 * Renders a drop-down list in each DataGrid row. InstantiateIn adds an empty list and subscribes
 * Bind to its DataBinding event. When the grid binds, Bind fills the list from the shared
 * ColumnFixedItemCollection, optionally selects the item matching the row's bound column, and
 * wires an onchange call that passes the list's client ID and the row's identity value.
 * ColumnFixedItemCollection and IdentityColumnCaption must be set before binding, and so must
 * BindColumnCaption when IsDropDownListColumnBind is true.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SELSARO.HBBB.Web.modules.component
{
    public class DropDownListColumnTemplate : System.Web.UI.Control, System.Web.UI.ITemplate
    {
        /// <summary>
        /// When true, Bind selects the list item whose value equals the row's BindColumnCaption
        /// text.
        /// </summary>
        private bool isBind;
        private ListItemCollection columnFixedItemCollection;
        private string bindColumnCaption;
        private string identityColumnCaption;
        public bool IsDropDownListColumnBind
        {
            get { return isBind; }
            set { isBind = value; }
        }
        public ListItemCollection ColumnFixedItemCollection
        {
            get { return columnFixedItemCollection; }
            set { columnFixedItemCollection = value; }
        }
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

        #region ITemplate 成员
        public void InstantiateIn(System.Web.UI.Control container)
        {
            DropDownList dps = new DropDownList();
            dps.DataBinding += new EventHandler(this.Bind);
            container.Controls.Add(dps);
        }

        #endregion
        private void Bind(Object sender, EventArgs e)
        {
            DropDownList dps = (DropDownList)sender;
            DataGridItem container = (DataGridItem)dps.NamingContainer;

            // Each row's list gets its own copies of the fixed items.
            foreach (ListItem item in columnFixedItemCollection)
            {
                dps.Items.Add(new ListItem(item.Text, item.Value, item.Enabled));
            }
            if (isBind)
            {
                // The row's text must match one item's Value exactly. For example, a row value of
                // "2" selects the copied item whose Value is "2".
                string Selected = ((DataRowView)container.DataItem)[bindColumnCaption].ToString();
                // The selection is set on this row's copy of the item found by value.
                dps.Items.FindByValue(Selected).Selected = true;
            }

            string identity = ((DataRowView)container.DataItem)[identityColumnCaption].ToString();
            dps.Attributes.Add("onchange", "DropDownListSelectedIndex_Changed('" + HttpUtility.JavaScriptStringEncode(dps.ClientID) + "','" + HttpUtility.JavaScriptStringEncode(identity) + "');");
        }

        public DropDownListColumnTemplate()
        {
        }
    }
}
