/*
 * Hosts a ConsolidateInstanceModule control and puts it into detail mode. Page_Load gives the
 * module its parent page on every request, but sets Mode.Detail only on the first request. OnInit
 * sets FunctionCode and hooks Page_Load before base.OnInit runs.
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
    /// 合并实例详细信息界面。
    /// </summary>
    public class ConsolidateInstanceDetail : PageBase
    {
        protected System.Web.UI.WebControls.Label lblConsoInstanceDetail;
        protected SELSARO.HBBB.Web.modules.control.ConsolidateInstanceModule ConsolidateInstanceModule1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // ParentPage is assigned on postbacks too, so the module has its page on every
            // request, not only the first.
            ConsolidateInstanceModule1.ParentPage = this;
            if (!IsPostBack)
            {
                ConsolidateInstanceModule1.ConsolidateInstanceMode = ConsolidateInstanceModule.Mode.Detail;
            }
        }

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
    }
}
