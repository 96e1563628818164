/*
 * Produces elimination entries for the session user, either at once or by submitting a task to the
 * queue system. On every request, postbacks included, Page_Load reads the work-parameter status
 * into _status. Two of the statuses abort the page with an exception, and two disable the run
 * buttons. The click handlers then check that status, because in ASP.NET Load runs before postback
 * click events in the same request. Both buttons build the same EliminationArgs through
 * CreateInputArg, using three type checkboxes, the drop-down, a hidden field and session values.
 * BtnExcute then runs EliminationArithmatic directly, while btnAddToQueue hands the arguments to
 * ConsolidateSystem.SubmitTask.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Data.SqlClient;

using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.SystemFramework.UserException;
using UserException = SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Implement.Facade;
using SELSARO.HBBB.Common.Reqeust;
using SELSARO.HBBB.Common.Reqeust.QueryReqParams;
using SELSARO.HBBB.Common.Implement.EliminationItem;
using SELSARO.HBBB.Web.common;
using static SELSARO.HBBB.Common.Enum.InstanceEnum;
using SELSARO.HBBB.Web.modules.component;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.GenerateEliminationItem;
using SELSARO.HBBB.QueueSystem;


namespace SELSARO.HBBB.Web.aspx.EliminationVoucher
{
    /// <summary>
    /// GenerateEliminationVoucher 的摘要说明。
    /// </summary>
    public class GenerateEliminationVoucher : PageBase
    {
        /// <summary>
        /// These constants are resource keys passed to resMgr.GetString when a user exception is
        /// built.
        /// </summary>
        private const string CONSOLIDATERANGEMODIFIED = "ConsolidateRangeModified";
        private const string WORKPARAUNDEFINEDFAILED = "WorkParaUndefinedFailed";
        private const string ELIMINATIONTYPEUNDEFINED = "EliminationTypeUndefined";
        private const string ELIMINATIONRELATEUNDEFINE = "EliminationRelateUndefine";
        /// <summary>
        /// This key is the same one the work-parameter page uses for a changed devolve range.
        /// </summary>
        private const string DEVOLVERANGEMODIFIED = "Error.DevoloveRangeModifued";

        /// <summary>
        /// The mail and mobile values are read again at submit time and forwarded with the queued
        /// task.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TBMail;
        protected System.Web.UI.WebControls.TextBox TBMobil;
        /// <summary>
        /// These three checkboxes pick the elimination kinds. CreateInputArg rejects a request in
        /// which none of them is checked.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox CBqy;
        protected System.Web.UI.WebControls.CheckBox CBNbxs;
        protected System.Web.UI.WebControls.CheckBox CBNbwl;
        protected System.Web.UI.WebControls.Button BtnSel;
        /// <summary>
        /// The hidden field receives the elimination relations chosen on the client. It is required
        /// when CBNbwl is checked.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden ReturnValue;
        protected System.Web.UI.WebControls.DropDownList DDLQy;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button BtnExcute;
        protected System.Web.UI.WebControls.Button btnAddToQueue;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.WebControls.Label lblMail;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.Label lblMobil;        

        /// <summary>
        /// 资源管理类
        /// </summary>
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        /// <summary>
        /// 工作参数状态
        /// </summary>
        private WorkParaStatus _status;

        /// <summary>
        /// There is no IsPostBack guard, so the status query and the control states below are
        /// re-evaluated on each postback.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //在此处放置用户代码以初始化页面
            if(this.CBqy.Checked == true)
            {
                this.DDLQy.Enabled = true;
            }
            
            if(this.CBNbwl.Checked == true)
            {
                this.BtnSel.Enabled = true;
            }

                // This check runs on every request, so a status that changes between requests
                // takes effect on the next postback.
                ConsolidateWorkParaSystem system = new ConsolidateWorkParaSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                _status = system.IsChangeWorkPara(GetSessionStringValue(PageBase.SESSION_FIRMCODE),GetSessionStringValue(PageBase.SESSION_USERCODE));
                // Modified parameters do not abort the page. Both run buttons are disabled and the
                // user only sees a message.
                if(_status == WorkParaStatus.CONSOLIDATEWORKPARAMODIFIED)
                {
                    lblMessage.Text = resMgr.GetString("Info.UserEliminationWorkDataIsModified");
                    BtnExcute.Enabled = false;
                    this.btnAddToQueue.Enabled = false;

                    //如果工作参数修改了，则给予提示，但按钮不能执行
                }
                else if(_status == WorkParaStatus.CONSOLIDATERANGEMODIFIED)
                {
                    //UserException类
                    UserException.CommonException e1 = new UserException.CommonException();
                    // A changed consolidation range throws instead, so the page does not render
                    // its normal content.
                    e1.ErrorCause = resMgr.GetString(CONSOLIDATERANGEMODIFIED);
                    throw e1;
                }
                else if(_status == WorkParaStatus.DEVOLVERANGEMODIFIED)
                {
                    //Error.DevoloveRangeModifued=下级单位范围设置分派已更改，请重新设置分派！
                    UserException.CommonException e1 = new UserException.CommonException();
                    e1.ErrorCause = resMgr.GetString(DEVOLVERANGEMODIFIED);
                    throw e1;
                }
                else if(_status == WorkParaStatus.UNDEFINED)
                {
                    // When the parameters are undefined, the select button is disabled as well as
                    // the two run buttons.
                    lblMessage.Text = "工作参数未定义！";
                    BtnExcute.Enabled = false;
                    this.btnAddToQueue.Enabled = false;
                    this.BtnSel.Enabled = false;
                }
        }

        /// <summary>
        /// 定制组件
        /// </summary>
        private void CustomInitialize()
        {
            // Each client handler receives the control's ClientID. The value the handler returns
            // decides whether the click continues.
            this.CBqy.Attributes.Add("onclick","return qycheck(" + this.CBqy.ClientID + ");");
            this.CBNbwl.Attributes.Add("onclick","return nbcheck(" + this.CBNbwl.ClientID + ");");
            this.BtnSel.Attributes.Add("onclick","return btnselect();");
        }

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// InitializeComponent and CustomInitialize both run before base.OnInit, and FunctionCode
        /// is set just before it.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            //定制初始化
            CustomInitialize();
            
            FunctionCode = "GenerateEliminationVoucher";
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnAddToQueue.Click += new System.EventHandler(this.btnAddToQueue_Click);
            this.BtnExcute.Click += new System.EventHandler(this.BtnExcute_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        //直接执行抵销分录
        private void BtnExcute_Click(object sender, System.EventArgs e)
        {
            //判断工作参数是否已经定义
            if(_status == WorkParaStatus.UNDEFINED)
            {
                // The buttons are disabled in this state, but the handler checks again and throws
                // if the click still arrives.
                UserException.CommonException e1 = new UserException.CommonException();
                e1.ErrorCause = resMgr.GetString(WORKPARAUNDEFINEDFAILED);
                throw e1;
            }

            //创建输入参数
            object inputArg = CreateInputArg();
            //通过抵销分录引擎产生抵销分录
            EliminationArithmatic eliminationArithmatic =new EliminationArithmatic(inputArg,GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
            // The generation runs synchronously inside the request, so the page waits until it
            // finishes.
            eliminationArithmatic.Execute();
            lblMessage.Text = "抵销分录生成成功！";
            
            // After a successful run, both buttons are re-enabled.
            BtnExcute.Enabled = true;
            this.btnAddToQueue.Enabled = true;
        }

        /// <summary>
        /// 产生消抵分录的输入参数
        /// </summary>
        /// <returns></returns>
        private object CreateInputArg()
        {
            string strPhoneMobile = this.TBMobil.Text.Trim();
            string strEmail = this.TBMail.Text.Trim();

            //体系路径
            string strPort = "";
            //判断是否必须选择一个抵销关系
            if((!CBqy.Checked)&&(!CBNbxs.Checked)&&(!CBNbwl.Checked))
            {
                UserException.CommonException e = new UserException.CommonException();
                e.ErrorCause = resMgr.GetString(ELIMINATIONTYPEUNDEFINED);
                throw e;
            }

            if(CBqy.Checked)
            {
                // QyType stays an empty string unless CBqy is checked, in which case it takes the
                // selected drop-down value.
                strPort = DDLQy.SelectedItem.Value;
            }
           
            bool bIsSell = CBNbxs.Checked;
            
            string strEliminationRelate = "";
            if(CBNbwl.Checked)
            {
                // The relation list comes from the hidden field that the client fills. An empty
                // value is rejected only when CBNbwl is checked.
                strEliminationRelate = ReturnValue.Value;
                if(strEliminationRelate == "")
                {
                    //选择了抵销关系但没添加抵销关系的异常
                    UserException.CommonException e = new UserException.CommonException();
                    e.ErrorCause = resMgr.GetString(ELIMINATIONRELATEUNDEFINE);
                    throw e;
                }
            }
           
            string strUserCode = GetSessionStringValue(PageBase.SESSION_USERCODE);
            string strFirmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
            string strFirmName = GetSessionStringValue(PageBase.SESSION_FIRMNAME);
            
            
            //消抵分录生成输入参数，新的接口
            EliminationArgs inputArg = new EliminationArgs();
            inputArg.QyType = strPort;
            inputArg.Sell = bIsSell;
            inputArg.CASet = strEliminationRelate;
            
            inputArg.UserCode = strUserCode;
            inputArg.FirmCode = strFirmCode;
            inputArg.FirmName = strFirmName;
            inputArg.Cnn = GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
            
            return inputArg;
        }

        /// <summary>
        /// 提交抵销分录任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddToQueue_Click(object sender, System.EventArgs e)
        {
            //判断工作参数是否已经定义
            if(this._status == WorkParaStatus.UNDEFINED)
            {
                UserException.CommonException e1 = new UserException.CommonException();
                e1.ErrorCause = resMgr.GetString(WORKPARAUNDEFINEDFAILED);
                throw e1;
            }

            //创建输入参数
            object inputArg = CreateInputArg();
            // ConsolidateSystem is built on the account connection string. SubmitTask takes the
            // system connection string first and the account connection string last.
            ConsolidateSystem system = new ConsolidateSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));


            string  strMobile = this.TBMobil.Text.Trim();
            string  strEmail = this.TBMail.Text.Trim();
            try
            {
                //提交服务给队列系统
                if (system.SubmitTask(this.GetSessionStringValue(PageBase.SESSION_SYSCONNSTR),
                    System.Guid.NewGuid().ToString(),
                    "生成抵销分录",
                    GetSessionStringValue(PageBase.SESSION_USERCODE),
                    this.GetSessionStringValue(PageBase.SESSION_FIRMNAME),
                    System.DateTime.Now,
                    "生成抵销分录",
                    strMobile,
                    strEmail,
                    //添加一个队列系统的队列服务
                    "SELSARO.HBBB.GenerateEliminationItem",
                    "SELSARO.HBBB.GenerateEliminationItem.SubmitToQueue",
                    "Execute",
                    //需要执行队列服务构造函数的参数
                      new object[]{inputArg}
                    ,GetSessionStringValue(PageBase.SESSION_ACCCONNSTR)))
                {
                    // The success text appears only when SubmitTask returns true. A false result
                    // leaves lblMessage unchanged.
                    lblMessage.Text = "抵销分录提交成功！";
                }
            } catch (System.Exception) {
                // Any exception from the submission is caught and replaced by a fixed failure
                // message, and its details are discarded.
                lblMessage.Text = "抵销分录提交失败！";
            }
        }
    }
}
