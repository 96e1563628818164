/*
 * Creates a new elimination relation from the fields of an EliminationRelateModule when the save
 * button is clicked. The handler rejects a name that EliminationRelateSystem reports as repeated,
 * and any name for which CommonFunction.IsStrIrregular returns false. It then builds a positional
 * ArrayList and passes it to CreateEliminationRelate if the page's validators pass. A successful
 * create disables the save button.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.aspx.EliminationRelate
{
    /// <summary>
    /// CreateEliminationRelate 的摘要说明。
    /// </summary>
    public class CreateEliminationRelate : SELSARO.HBBB.Web.common.PageBase
    {
        protected System.Web.UI.WebControls.Button BtnSave;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Label lblCreateElimRelate;

        protected SELSARO.HBBB.Web.modules.control.EliminationRelateModule EliminationRelateModule;
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;

        #region 页面初始化
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Replaces the code set in OnInit; because Load runs after base.OnInit, the base
            // page's initialisation sees "EliminationRelateList".
            this.FunctionCode = "EliminationRelateAdd";
        }

        #region 初始化
        protected override void OnInit(EventArgs e)
        {
            this.FunctionCode = "EliminationRelateList";
            InitializeComponent();
            base.OnInit(e);
        }

        #region Web 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            this.ID = "PageBase";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region 添加新对冲名称
        private void BtnSave_Click(object sender, System.EventArgs e)
        {
            string sFirmCode = GetSessionStringValue(SESSION_FIRMCODE);
            string sAccConnStr = GetSessionStringValue(SESSION_ACCCONNSTR);

            EliminationRelateSystem eliminationRelateSystem = new EliminationRelateSystem((sFirmCode), (sAccConnStr));
            // The untrimmed name is checked for repeats, while the trimmed name is what gets
            // stored.
            if (eliminationRelateSystem.IsRepeatName(null, EliminationRelateModule.txtNameC.Text))
            {
                // This duplicate-name message is a literal string, unlike the other messages,
                // which come from resources.
                this.lblMessage.Text = "名称重复，请输入其他名称！";
            }
            else
            {

                //往数组框里添加数据
                ArrayList arrlstHis = new ArrayList();

                // A false result counts as irregular: the method returns with the resource message
                // and nothing is saved.
                if (!CommonFunction.IsStrIrregular(EliminationRelateModule.txtNameC.Text))
                {
                    this.lblMessage.Text = this.resMgr.GetString("EliminationRelate.strIrregular");
                    return;
                }
                // Entries are positional: name, debtor code, lender code, worthless flag "0",
                // opposite flag, then, optionally, the opposite name, debtor code and lender code.
                arrlstHis.Add(EliminationRelateModule.txtNameC.Text.Trim());
                arrlstHis.Add(EliminationRelateModule.txtDebtorC.Value); // txtDebtorEliminationSubjectCode
                arrlstHis.Add(EliminationRelateModule.txtLenderC.Value);  //txtLenderEliminationSubjectCode
                arrlstHis.Add("0");        //worthlessFlag
                // A blank opposite name sets the flag to "1" and leaves five entries. Otherwise
                // the flag is "0", the opposite name is checked, and three more entries make
                // eight.
                if (EliminationRelateModule.txtNameR.Text.Trim().Length == 0)
                {
                    arrlstHis.Add("1");   //oppositeFlag
                }
                else
                {
                    arrlstHis.Add("0");
                    if (!CommonFunction.IsStrIrregular(EliminationRelateModule.txtNameR.Text))
                    {
                        this.lblMessage.Text = this.resMgr.GetString("EliminationRelate.strIrregular");
                        return;
                    }

                    arrlstHis.Add(EliminationRelateModule.txtNameR.Text);//oppositeName
                    arrlstHis.Add(EliminationRelateModule.txtDebtorR.Value);//txtDebtorEliminationSubjectCodeOp
                    arrlstHis.Add(EliminationRelateModule.txtLenderR.Value);//txtLenderEliminationSubjectCodeOp
                }
                // Checked only after the list is built; invalid input shows the failure message,
                // and a false result from CreateEliminationRelate leaves the message unchanged.
                if (base.IsValid)
                {
                    if (eliminationRelateSystem.CreateEliminationRelate(arrlstHis))
                    {
                        this.lblMessage.Text = this.resMgr.GetString("Info.RoleAddSuccess");
                        this.BtnSave.Enabled = false;
                    }

                }
                else
                {
                    this.lblMessage.Text = this.resMgr.GetString("Info.RoleAddFailure");
                }
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
