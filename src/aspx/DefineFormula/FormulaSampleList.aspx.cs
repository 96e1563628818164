/*
 * Lists the samples usable by the session's firm in a TableCtlNoNavi grid, with links on each row
 * to define formulas or modify the sample. OnInit builds the grid's columns on every request
 * through InitializeTable, before Load runs. Page_Load binds the SampleAttrib table only on the
 * first request.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DbUtil;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.DefineFormula
{
    /// <summary>
    /// 主要类说明: 设置公式定义页面的创建
    /// </summary>
    public class FormulaSampleList : PageBase
    {


        #region 页面控件定义

        
        //待定义表
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi SampleList_table;
        /// <summary>
        /// Initialized when the page is constructed, so it is ready when InitializeTable runs
        /// during OnInit.
        /// </summary>
        private System.Resources.ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
        private SampleAttribData sampleAttribData;
        //页面标题
        protected System.Web.UI.WebControls.Label lblDefineFomulaList;

        /// <summary>
        /// Set only on the first request; on postbacks it and sampleAttribData stay null.
        /// </summary>
        private string strConn;
        #endregion

        #region 页面动作
        private void Page_Load(object sender, System.EventArgs e)
        {

            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)    //如果是初次访问则绑定样表列表
            {


                //获取合并单位
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
                strConn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
                SampleAttribSystem sampleAttribSys = new SampleAttribSystem(strConn);
                sampleAttribData = sampleAttribSys.GetCanUsedSampleByFirmID(firmCode);

                // The columns bind to SampleAttribID, SampleGuid, SName, SType and CreateTime, so
                // the SampleAttrib table needs those columns.
                SampleList_table.DataSource = sampleAttribData;
                SampleList_table.DataMember = "SampleAttrib";
                SampleList_table.DataBind();
            }

        }

        #region 初始化表型

        /// <summary>
        /// Columns are added in display order: a hidden SampleAttribID key, the define and modify
        /// image buttons, then name, type and creation time. The scripts end with return false,
        /// which stops the click from posting back after the new window opens.
        /// </summary>
        private void InitializeTable()
        {
            //不可见主键列
            TemplateColumn tmplCol = SampleList_table.AddDataColumn("");
            // Hidden but still bound, so each row carries its sample ID for the identity column
            // and the button links.
            tmplCol.Visible = false;
            ((DataColumnTemplate)tmplCol.ItemTemplate).BindColumnCaption = "SampleAttribID";

            //定义列
            tmplCol = SampleList_table.AddImageButtonColumn("../../../image/hbbb/Table/Add.gif", resMgr.GetString("DefineFormula.Define"), "DefineFormula");
            ((ImageButtonColumnTemplate)tmplCol.ItemTemplate).EventName = "OnClick";
            ((ImageButtonColumnTemplate)tmplCol.ItemTemplate).ScriptBlock = "javascript:window.open('DefineFormula.aspx?SampleID=%SampleAttribID%&SampleGUID=%SampleGuid%','_blank','fullscreen=0,location=no,menubar=no,toolbar=no,resizable=yes');return false;";

            //修改列
            tmplCol = SampleList_table.AddImageButtonColumn("../../../image/hbbb/Table/Modify.gif", resMgr.GetString("Content.ModifySample"), "ModifySample");
            ((ImageButtonColumnTemplate)tmplCol.ItemTemplate).EventName = "OnClick";
            ((ImageButtonColumnTemplate)tmplCol.ItemTemplate).ScriptBlock = "javascript:window.open('SampleBrowAndModi.aspx?SampleID=%SampleAttribID%&SampleGUID=%SampleGuid%','_blank','fullscreen=0,location=no,menubar=no,toolbar=no,resizable=yes');return false;";

            //显示列
            tmplCol = SampleList_table.AddDataColumn(resMgr.GetString("Content.SampleHeaderName"));
            ((DataColumnTemplate)tmplCol.ItemTemplate).BindColumnCaption = "SName";

            //获取“样表类型”取值词典
            string[] str_Type = {"O",resMgr.GetString("Content.SampleTypeOnce"),
                                 "Y",resMgr.GetString("Content.SampleTypeYear"),
                                 "H",resMgr.GetString("Content.SampleTypeHalfYear"),
                                 "S",resMgr.GetString("Content.SampleTypeSeason"),
                                 "M",resMgr.GetString("Content.SampleTypeMonth"),
                                 "D",resMgr.GetString("Content.SampleTypeDay")};
            // str_Type alternates code and label, for example "Y" followed by the annual label,
            // and covers six codes including O and D.
            tmplCol = SampleList_table.AddDataColumn(resMgr.GetString("Content.SampleHeaderType"), str_Type);
            ((DataColumnTemplate)tmplCol.ItemTemplate).BindColumnCaption = "SType";

            tmplCol = SampleList_table.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
            ((DataColumnTemplate)tmplCol.ItemTemplate).BindColumnCaption = "CreateTime";
            //设置主键值
            SampleList_table.IdentityColumnCaption = "SampleAttribID";
        }

        #endregion
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "DefineFormula";
            InitializeComponent();
            // Runs on every request, postbacks included, so the grid's columns exist before Load.
            InitializeTable();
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
