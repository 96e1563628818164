/*
 * Prefills the sheet attribute form from the query string. On the first request Page_Load
 * URL-decodes the sample name, the sheet name and the list of all sheet names, and shows the two
 * names in text boxes. It keeps the sheet list and the sheet's current name with SetAssistantData
 * under SheetAttrib, and checks the radio button that matches SheetSymbol. Postbacks keep whatever
 * the form holds.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Util;
namespace SELSARO.HBBB.Web.aspx.Sample
{
    public class SampleSheetAttrib : SELSARO.HBBB.Web.common.PageBase
    {
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.WebControls.Label LabelChange;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton JSymbolRadio;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton FSymbolRadio;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label labDir;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.WebControls.Label labSampleName;
        protected System.Web.UI.WebControls.TextBox txtSheetName;
        protected System.Web.UI.WebControls.Label labTitle;
        protected System.Web.UI.WebControls.Label LabelFix;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton GSymbolRadio;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton HSymbolRadio;

        private void Page_Load(object sender, System.EventArgs e)
        {

            if (!IsPostBack)
            {
                // Names arrive URL-encoded and are decoded before display.
                string sampleName = Server.UrlDecode(Request.Params["SampleName"]).ToString();
                string sheetName = Server.UrlDecode(Request.Params["SheetName"]).ToString();
                string allSheetName = Server.UrlDecode(Request.Params["AllSheetName"]).ToString();
                // SheetSymbol is read without decoding and is only compared against single
                // letters.
                string sheetSymbol = Request.QueryString["SheetSymbol"];

                SetAssistantData("SheetAttrib", "AllSheetName", allSheetName);
                // The sheet's name as it was on arrival is stored apart from the editable text
                // box, so the old name stays available after the user changes the box.
                SetAssistantData("SheetAttrib", "CurSheetOldName", sheetName);

                txtSampleName.Text = sampleName;
                txtSheetName.Text = sheetName;

                InitSheetSymbol(sheetName, sheetSymbol);
            }
        }

        private void InitSheetSymbol(string sheetName,string sheetSymbol)
        {
            // H and G check their radio buttons. Any other value, null included, falls to default,
            // checks nothing here, and leaves the radio buttons as the markup declares them.
            switch (sheetSymbol)
            {
                case "H":
                    HSymbolRadio.Checked = true;
                    break;
                case "G":
                    GSymbolRadio.Checked = true;
                    break;
                default:
                    break;
            }
        }
        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.FunctionCode = "SampleAttribList";
            // FunctionCode is assigned before base.OnInit, under the same SampleAttribList code as
            // the sample list.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
