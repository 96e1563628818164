/*
 * Checks that the request carries a SampleID and records it through SetAssistantData under
 * SampleAttrib, on every request including postbacks.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.DefineFormula
{
    /// <summary>
    /// 主要类说明: 设置公式定义页面的创建
    /// </summary>
    public class SampleBrowAndModi : PageBase
    {    
        #region 页面动作
        private void Page_Load(object sender, System.EventArgs e)
        {
            ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;
            //尝试获取参数
            string strSampleID=HBBBString.ToString(Request.Params["SampleID"]);
            // An empty value raises a CommonException whose cause text is the Error.ParaIsNull
            // resource. This stops the page before the ID is recorded.
            if (strSampleID=="" || strSampleID.Equals(null))//如果没有获取到则抛出错误
            {
                CommonException exp=new CommonException();
                exp.ErrorCause=rm.GetString("Error.ParaIsNull");
                throw exp;
            }

            //被引用的服务器控件不能仅作为其他控件的数据源，还必须是当前控件的数据源。
            SetAssistantData("SampleAttrib","SampleID",strSampleID);

        }
        #endregion
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

    }
}
