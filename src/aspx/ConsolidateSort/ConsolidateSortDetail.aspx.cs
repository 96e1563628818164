/*
 * Hosts a ConsolidateSortModule control and shows it in detail mode. Page_Load sets the module's
 * ParentPage on every request and switches it to Mode.Detail only when the request is not a
 * postback. OnInit sets FunctionCode to the sort list's code and wires Page_Load before calling
 * base.OnInit.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.control;


namespace SELSARO.HBBB.Web.aspx.ConsolidateSort
{
    /// <summary>
    /// 合并分类详细信息界面
    /// </summary>
    public class ConsolidateSortDetail : PageBase
    {
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.WebControls.Label lblConsoSortDetail;
        protected SELSARO.HBBB.Web.modules.control.ConsolidateSortModule ConsolidateSortModule1;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The parent page is set before the postback check so the module has it on postbacks
            // as well as on first load.
            ConsolidateSortModule1.ParentPage = this;

            if (!IsPostBack)
            {
                ConsolidateSortModule1.ConsolidateSortMode = ConsolidateSortModule.Mode.Detail;
            }	
        }

        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            this.FunctionCode = "ConsolidateSortList";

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
