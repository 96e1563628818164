/*
 * Prepares the formula-definition page for one sample on its first request. Page_Load reads
 * SampleID from the request, loads the sample attributes, and registers a lock on the sample for
 * this session and user through Lock.GetSampleLock. It shows the sample name and type, then puts
 * three payloads in hidden fields for the client. These are the formulas as XML, the consolidation
 * sheet attributes as XML with cell content, aliases and cell formulas removed, and a
 * coordinate-to-alias list. Finally it stores the ID, GUID and type with SetAssistantData.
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
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;


namespace SELSARO.HBBB.Web.aspx.DefineFormula
{
    /// <summary>
    /// 主要类说明: 设置公式定义页面的创建
    /// </summary>
    public class DefineFormula : PageBase
    {
        #region 页面控件定义

        //基础数据
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtSampleName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtFormulaData;

        
        protected System.Web.UI.WebControls.TextBox txtSampleType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtConsolidateSheet;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtAliasToCoor;
        //页面标题
        protected System.Web.UI.WebControls.Label Label2;
        #endregion

        #region 页面动作
        /// <summary>
        /// Everything runs only on the first request, so postbacks neither lock the sample again
        /// nor reload the hidden fields.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

            if (!IsPostBack)    //如果是初次访问则显示样表属性和公式
            {
                #region 显示样表属性

                //显示样表名称
                string sampleID = HBBBString.ToString(Request["SampleID"]);

                SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

                // int.Parse throws when SampleID is missing or not numeric, and Rows[0] requires
                // the ID to match an existing sample.
                SampleAttribData sampleAttribData = sampleAttribSystem.GetSampleAttribByID(int.Parse(sampleID));

                DataTable dtData = sampleAttribData.Tables["SampleAttrib"];
                string sampleGUID = dtData.Rows[0]["SampleGuid"].ToString();
                string sampleName = dtData.Rows[0]["SName"].ToString();
                string sampleType = dtData.Rows[0]["SType"].ToString();


                //锁定样表
                LockInfo li = new LockInfo();

                // The lock record holds the session, user, current time, host, function code and
                // sample GUID; how the lock is stored and checked is up to Lock.GetSampleLock.
                li.sessionID = Session.SessionID;

                li.userName = GetSessionStringValue(SESSION_USERNAME);

                li.currentTiem = System.DateTime.Now;

                // The client host name as reported by the server is recorded; it may be the
                // address itself when no name is available.
                li.hostName = Request.UserHostName;

                li.funcCode = "DefineFormula";

                li.funcData = sampleGUID;

                li.operate = "正在定义此样表的计算公式";

                Lock.GetSampleLock(li);


                txtSampleName.Text = sampleName;
                txtSampleType.Text = GetSampleTypeChines(sampleType);

                #endregion

                #region 将数据填育相应的控件

                //取出该样表的取数公式（用XML传递回客户端)

                DefineFormulaSystem dfSys = new DefineFormulaSystem(GetSessionStringValue(SESSION_ACCCONNSTR));

                //使用新的获取公式的方法
                SampleFormulaData sampleFormulaData = dfSys.GetFormulaBySampleID_Full(sampleID);
                this.txtFormulaData.Value = sampleFormulaData.GetXml();

                SampleEditSystem sampleEditSys = new SampleEditSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                SampleEditData sampleEditData = sampleEditSys.GetConsolidationSampleSheetAttributeData(sampleID);
                // A null result means there are no sheet attributes, and the client then receives
                // an empty string instead of XML.
                if (sampleEditData == null)
                    this.txtConsolidateSheet.Value = "";
                else
                {
                   // DataTableCollection.Remove throws ArgumentException when a named table is
                   // absent, so the returned data set must contain all three tables.
                   sampleEditData.Tables.Remove("CellContent");//去掉单元格格式
                    sampleEditData.Tables.Remove("SampleAlias");//去掉单元格别名
                     sampleEditData.Tables.Remove("SampleFormula");//屏蔽了单元格取数公式功能

                    this.txtConsolidateSheet.Value = sampleEditData.GetXml();
                }

                ReportSystem booksSystem = new ReportSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
                string coorToAliasList = booksSystem.RetrieveCoorAliasList(sampleID);
                this.txtAliasToCoor.Value = coorToAliasList;

                //被引用的服务器控件不能仅作为其他控件的数据源，还必须是当前控件的数据源。
                SetAssistantData("SampleAttrib", "SampleID", sampleID);
                SetAssistantData("SampleAttrib", "SampleGUID", sampleGUID);
                SetAssistantData("SampleAttrib", "SampleType", sampleType);
            }

            #endregion


        }
        #endregion

        #region 样表类型转换以供显示
        /// <summary>
        /// Y, H, S and M each get their own label, and every other code, including O, shows as
        /// daily.
        /// </summary>
        private string GetSampleTypeChines(string sampleType)
        {
            if (sampleType.Equals("Y"))//年报
            {
                return "年报";
            }
            else if (sampleType.Equals("H"))
            {
                return "半年报";
            }
            else if (sampleType.Equals("S"))
            {
                return "季报";
            }
            else if (sampleType.Equals("M"))
            {
                return "月报";
            }
            else
            {
                return "日报";
            }

        }


        #endregion

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// FunctionCode is assigned before base.OnInit runs; it holds the same DefineFormula code
        /// that is written into the sample lock.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "DefineFormula";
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
