/*
 * Lets a user move items from a tree into a list box on the client, carrying the selection across
 * postbacks in the hidden field txt as comma-separated value,text pairs. Each load refills the
 * list box from txt and wires the buttons, and double-clicks on the tree and list, to client
 * functions that get the tree, list and hidden field. The tree is built only on the first request,
 * so treeBuilder must be set before Load.
 */
namespace SELSARO.HBBB.Web.modules.component
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.Web.UI.WebControls;
    using SELSARO.HBBB.Common.Resources;
    using SELSARO.HBBB.Common.Util;

    public class TreeListSelect : System.Web.UI.UserControl
    {
        protected ListBox ls;
        protected Microsoft.Web.UI.WebControls.TreeView tv;
        protected HtmlInputButton AddOne;
        protected HtmlInputButton AddAll;
        protected HtmlInputButton DelAll;
        protected HtmlInputButton DelSelected;
        protected HtmlInputHidden txt;

        public TreeViewBuilder treeBuilder;	// this shall be set on the client side

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!txt.Value.Equals(""))
            {
                string[] aa;
                aa = txt.Value.Split(',');
                int j = aa.Length / 2;
                // Example: "01,Cash,02,Bank" yields items Cash with value 01 and Bank with value
                // 02; an odd trailing entry is dropped by the integer division.
                for (int i = 0; i < j; i++)
                {
                    ListItem li = new ListItem(aa[2 * i + 1], aa[2 * i]);
                    ls.Items.Add(li);
                }
            }

            if (!Page.IsPostBack)
            {
                treeBuilder.Build(tv);
                tv.ExpandLevel = 99;
            }

            string tv_id, ls_id, txt_id;
            tv_id = tv.ClientID;
            ls_id = ls.ClientID;
            txt_id = txt.ClientID;

            // The client IDs are inserted without quotes, so the client functions receive them as
            // identifiers rather than as strings.
            AddOne.Attributes.Add("onclick", "AddOne_onclick(" + tv_id + "," + ls_id + "," + txt_id + ")");
            tv.Attributes.Add("ondblclick", "AddOne_onclick(" + tv_id + "," + ls_id + "," + txt_id + ")");
            AddAll.Attributes.Add("onclick", "AddAll_onclick(" + tv_id + "," + ls_id + "," + txt_id + ")");
            DelSelected.Attributes.Add("onclick", "DelSelected_onclick(" + ls_id + "," + txt_id + ")");
            ls.Attributes.Add("ondblclick", "DelSelected_onclick(" + ls_id + "," + txt_id + ")");
            DelAll.Attributes.Add("onclick", "DelAll_onclick(" + ls_id + "," + txt_id + ")");
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            Load += new System.EventHandler(Page_Load);
        }
        #endregion

        public string[] GetSelectedList()
        {
            string[] p;
            p = txt.Value.Split(',');
            string[] q = new string[p.Length / 2]; ;
            // Only the values are returned, which are the even-indexed entries. An empty txt gives
            // an empty array, since Split returns one element and 1 / 2 is 0.
            for (int i = 0; i < q.Length; i++)
                q[i] = p[i * 2];
            return q;
        }
        public string GetSelectedListAll()
        {
            return txt.Value;
        }
    }
}
