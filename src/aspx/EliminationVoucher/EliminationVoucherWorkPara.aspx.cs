/*
 * Shows, read-only, the elimination work parameters saved for the session user, after checking
 * whether they are still usable. On the first request only, Page_Load accepts a handling type of
 * S, M or A from the query string and asks ConsolidateWorkParaSystem for the parameter status of
 * the session firm and user. Undefined parameters, or a changed consolidation or devolve range,
 * only set a message. Otherwise the user's parameters are loaded and FillPage copies them into the
 * text boxes and the firm list. In every case that does not throw, the page then stores a T/F
 * availability flag and the handling type through SetAssistantData.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Resources;
using System.Text;
using Microsoft.Web.UI.WebControls;
using System.Data.SqlClient;

using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using UserException = SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using static SELSARO.HBBB.Common.Enum.InstanceEnum;
using SELSARO.HBBB.Common.Implement.InstanceData;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
    /// <summary>
    /// EliminationVoucherWorkPara 的摘要说明。
    /// </summary>
    public class EliminationVoucherWorkPara : SELSARO.HBBB.Web.common.PageBase
    {
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txtSampleName,txtSampleType,txtSortName,txtPeriod,Textbox2,txtFatherFirmName;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lblSampleType, lblSampleName, lblSortName, lblPeriod, lblFatherFirm;
        protected System.Web.UI.WebControls.ListBox ListBoxFirmRange;

        /// <summary>
        /// 资源管理类
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        
        /// <summary>
        /// The whole body runs only on the first request. A postback recomputes nothing and does
        /// not call SetAssistantData again.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //在此处放置用户代码以初始化页面
            if (! IsPostBack)
            {
                //得到页面的处理类型
                string strType = SELSARO.HBBB.Common.Util.HBBBString.ToString(Request.QueryString["Type"]);
                // The session user code is used twice: as the second argument of the status check,
                // and as the key when the parameters are loaded.
                string strUserCode = SELSARO.HBBB.Common.Util.HBBBString.ToString(GetSessionStringValue(PageBase.SESSION_USERCODE));
                string strRight = "";
                                
                // Any value other than these three letters aborts the page before any status check
                // or database work is done.
                if ((strType != "S") && (strType != "M") && (strType != "A"))
                {
                    //如果工作参数单合并方式为空
                    UserException.CommonException e1 = new UserException.CommonException();
                    e1.ErrorCause = resMgr.GetString("Error.ParaIsNull");
                    throw e1;
                }


                //先判断工作参数是否已经定义以及工作参数是否已经修改
                ConsolidateWorkParaSystem system = new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // The status chooses one of four paths below. Only the final else path reads
                // parameter data and can set the flag to "T".
                WorkParaStatus paraStatus = system.IsChangeWorkPara(GetSessionStringValue(PageBase.SESSION_FIRMCODE),strUserCode);

                // Each blocking status shows its own resource message and sets "F", so the stored
                // flag tells later steps that no usable parameters exist.
                if(paraStatus == WorkParaStatus.UNDEFINED)
                {
                    MessageLabel.Text = resMgr.GetString("Info.UserEliminationWorkParaIsNull");
                    strRight = "F";                    
                }
                else if(paraStatus == WorkParaStatus.CONSOLIDATERANGEMODIFIED)
                {
                    MessageLabel.Text = resMgr.GetString("Info.UserEliminationWorkParaIsModified");
                    strRight = "F";
                }
                else if(paraStatus == WorkParaStatus.DEVOLVERANGEMODIFIED)
                {
                    MessageLabel.Text = resMgr.GetString("Error.DevoloveRangeModifued");
                    strRight = "F";
                }
                else
                {
                    // A modified-parameter status is only a warning here. The data is still loaded
                    // and shown, and the flag can still become "T".
                    if(paraStatus == WorkParaStatus.CONSOLIDATEWORKPARAMODIFIED)
                        MessageLabel.Text = resMgr.GetString("Info.UserEliminationWorkDataIsModified");

                    ConsolidateWorkParaSystem cwsystem = new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                    ConsolidateWorkParaData  consolidateWorkParaData = new ConsolidateWorkParaData();
                    // The empty ConsolidateWorkParaData created just above is replaced at once by
                    // the loaded set, which must contain both the main and the son tables.
                    consolidateWorkParaData = cwsystem.GetConsolidateWorkParaByUserCode(strUserCode);

                    DataTable  mainTable     = consolidateWorkParaData.Tables["ConsolidateWorkPara"];
                    DataTable  sonTable      = consolidateWorkParaData.Tables["ConsolidateWorkParaSon"]; 
                    // Exactly one main row is required. Zero rows, or more than one, is treated
                    // like undefined parameters, and FillPage is not called.
                    if(mainTable.Rows.Count == 1)
                    {
                        strRight = "T";
                        FillPage(mainTable,sonTable);
                    }
                    else
                    {
                        MessageLabel.Text = resMgr.GetString("Info.UserEliminationWorkParaIsNull");
                        strRight = "F";
                    }
                }

                // These calls run after whichever branch completed. The flag is therefore "T" only
                // when a single main row was found and shown on the page.
                SetAssistantData("EliminationVoucher", "HasWorkPara", strRight);
                SetAssistantData("EliminationVoucher", "HandleType", strType);
                
              
            }
        }

        /// <summary>
        /// 填充页面
        /// </summary>
        /// <param name="mainTable">工作参数主表</param>
        /// <param name="sonTable">合并单位范围表</param>
        private void FillPage(DataTable mainTable, DataTable sonTable)
        {
            // Only row 0 is read. Page_Load calls this method only after checking that the main
            // table holds exactly one row.
            string strSampleName = HBBBString.ToString(mainTable.Rows[0]["SampleName"]);		//体系名称
            string strSampleType = HBBBString.ToString(mainTable.Rows[0]["SampleType"]);
            string strSortName = HBBBString.ToString(mainTable.Rows[0]["SortName"]);			//合并方式名称
            string strDuringInPage = HBBBString.ToString(mainTable.Rows[0]["DuringInPage"]);	//合并期间
            string strFatherFirmName = HBBBString.ToString(mainTable.Rows[0]["FatherFirmName"]); //合并单位名称

            this.txtSampleName.Text = strSampleName;
            //体系类型，根据不同的取值取相应的中文
            this.txtSampleType.Text = DealSampleType(strSampleType);
            this.txtSortName.Text = strSortName;
            this.txtPeriod.Text = strDuringInPage;
            this.txtFatherFirmName.Text = strFatherFirmName;

            //将合并单位范围赋值
            int sonTableCount = sonTable.Rows.Count;
            // One list entry is added for each son row, in table order. An empty son table leaves
            // the list empty, and repeated names are added again as they are.
            for(int i=0; i < sonTableCount;i++)
            {
                string strJoinFirmName = HBBBString.ToString(sonTable.Rows[i]["JoinFirmName"]);
                this.ListBoxFirmRange.Items.Add(strJoinFirmName);
            }
        }

        /// <summary>
        ///  处理并返回体系类型
        /// </summary>
        /// <param name="sampleType">体系类型</param>
        /// <returns>体系类型</returns>
        private string DealSampleType(string sampleType)
        {
            // The codes are Y, H, S and M. Any code that matches none of these, an empty string
            // included, falls through to the Sort.Day text. For example, "Q" is shown as the day
            // text.
            if (sampleType.Equals("Y"))
            {
                return resMgr.GetString("Sort.Year");	//年
            }
            else if (sampleType.Equals("H"))
            {
                return resMgr.GetString("Sort.Half");	//半年
            }
            else if (sampleType.Equals("S"))
            {
                return resMgr.GetString("Sort.Quarter");//季
            }
            else if (sampleType.Equals("M"))
            {
                return resMgr.GetString("Sort.Month");	//月
            }
            else
            {
                return resMgr.GetString("Sort.Day");	//天
            }
        }

        /// <summary>
        /// 设置页面控件的状态，使灰色背景
        /// </summary>
        private void SetPageColor()
        {
            // Only these five text boxes are greyed. The firm list keeps its own colour.
            this.txtSampleName.BackColor = Color.LightGray;
            this.txtSampleType.BackColor = Color.LightGray;
            this.txtSortName.BackColor	 = Color.LightGray;
            this.txtPeriod.BackColor	 = Color.LightGray;
            this.txtFatherFirmName.BackColor = Color.LightGray;



        }


        #region Web 窗体设计器生成的代码
        /// <summary>
        /// FunctionCode is set here, so it is already in place when the base class OnInit runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            FunctionCode = "EliminationVoucherWorkPara";
            // Hooks Page_Load to the Load event. Without this call, nothing would fill the page.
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
