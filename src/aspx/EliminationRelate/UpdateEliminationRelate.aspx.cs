/*
 * Edits one elimination relation, plus an optional substitute relation stored as a second row,
 * identified by the EliminationRelateID, State, Flag and TimeStamp query values that the list page
 * sends. On first load it fills the EliminationRelateModule controls from
 * RetrieveEliminationRelateByID, rejecting a missing row or a timestamp that no longer matches.
 * When Flag is not "edit", the form is made read-only. BtnSave_Click validates the names, builds a
 * positional ArrayList and passes it to UpdateEliminationRelate together with the timestamp kept
 * in ViewState.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using System.Resources;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Constant;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.Web.aspx.EliminationRelate
{
	/// <summary>
	/// 此窗口用来修改抵销关系
	/// </summary>
	public class UpdateEliminationRelate : PageBase
	{
		protected System.Web.UI.WebControls.Button BtnSave;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected SELSARO.HBBB.Web.modules.control.EliminationRelateModule EliminationRelateModule;
		protected System.Web.UI.HtmlControls.HtmlInputButton Reset1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden;
		protected System.Web.UI.WebControls.Label lblEditElimRelate;
		
		/// <summary>
		/// Parsed from the query string on every load; Convert.ToInt32 gives 0 when the value is
		/// absent.
		/// </summary>
		private int EliminationRelateID;
		private string myFirmID;		
		private string ACCCONNSTR;
        private ResourceManager resMgr = HBBBResources.HBBBRes().HBBBResMgr;
		private void Page_Load(object sender, System.EventArgs e)
		{
			FunctionCode = PageConstant.DetailEliminationRelate;
			myFirmID = GetSessionStringValue(SESSION_FIRMCODE);
			ACCCONNSTR = GetSessionStringValue(SESSION_ACCCONNSTR);
			EliminationRelateID = Convert.ToInt32(Request["EliminationRelateID"]);

			//增加判断如果抵销关系正在使用则公共按钮不可使用
			string state =Request["State"];;
			// State is the value from the list page's hidden State column. Any value other than
			// "0" locks the four subject pickers, on postbacks as well as on first load.
			if(!state.Equals("0"))
			{
				EliminationRelateModule.btnRef1.Disabled = true;//借方科目参照按钮
				EliminationRelateModule.btnRef2.Disabled = true;//贷方科目参照按钮
				EliminationRelateModule.btnRef3.Disabled = true;//借方科目选择按钮
				EliminationRelateModule.btnRef4.Disabled = true;//贷方科目选择按钮
			 
			}
			
			// The timestamp is kept in ViewState for the stale-row check in InitControlValue and
			// for the save list; when the query value is absent it becomes an empty string.
			if(Request["TimeStamp"] != null)
			{
				ViewState["TimeStamp"]= Request["TimeStamp"].ToString();
			}
			else
			{
				ViewState["TimeStamp"]="";
			}

			if(!IsPostBack)
			{
				InitControlState();
				
				EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID,ACCCONNSTR);
				EliminationRelateData data = ers.RetrieveEliminationRelateByID(EliminationRelateID);
				InitControlValue(ers,data);

				//赋值
				if(EliminationRelateModule.txtNameR.Text.Length != 0)
				{
					// Checked only when a substitute name was loaded. GetRateName looks up a name
					// from the relation id and the main debtor code, and the match result goes
					// into the hidden input.
					if(ers.GetRateName(EliminationRelateID,EliminationRelateModule.txtDebtorC.Value) == EliminationRelateModule.txtNameR.Text) 
						Hidden.Value = "1";  //匹配的汇率名称（如果为空也是匹配的）
					else
						Hidden.Value = "2";//Set hidden value to "2" when the rate name is wrong
				}

				
				ers = null;
			
			}
		}

	
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Page_Load later replaces this value with PageConstant.DetailEliminationRelate.
			FunctionCode = PageConstant.EliminationRelateList;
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
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click); //保存修改
			this.ID = "PageBase";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	

        /// <summary>
        /// Real operator about saving all inputting information of elimination relation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			// Entries are positional, so their order must match what UpdateEliminationRelate
			// reads. The list holds id, name, debtor code, lender code and "0", then either "1"
			// and the timestamp (7 entries in all), or "0", the timestamp, and the substitute
			// name, debtor code and lender code (10 entries in all).
			ArrayList al = new ArrayList();
			//Validate the input name with wrong symbol
			if (!CommonFunction.IsStrIrregular(EliminationRelateModule.txtNameC.Text))
			{
				lblMessage.Text = resMgr.GetString("EliminationRelate.strIrregular");
				SetPageTip(resMgr.GetString("EliminationRelate.strIrregular"));
				return;
                
			}
            EliminationRelateSystem ers = new EliminationRelateSystem(myFirmID, ACCCONNSTR);

            // A duplicate name is reported before the list is built; the relation's own id is
            // passed along with the name.
            if (ers.IsRepeatName(EliminationRelateID.ToString(), EliminationRelateModule.txtNameC.Text))
            {
                 lblMessage.Text ="名称重复，请输入其他名称！";
                 return;
            }
			//Save
			//赋值
			al.Add(EliminationRelateID);
			al.Add(EliminationRelateModule.txtNameC.Text);
			
			al.Add(EliminationRelateModule.txtDebtorC.Value);  //借方科目编码
			al.Add(EliminationRelateModule.txtLenderC.Value);	//贷方科目编码
			al.Add("0");		//状态	

			if(EliminationRelateModule.txtNameR.Text.Trim().Length == 0 )//判断替代科目或样式有没数据
			{
				al.Add("1");		//状态	
				al.Add(ViewState["TimeStamp"].ToString());;			//时间戳
			}
			else
			{
				al.Add("0");		//状态			
				//Validate the input name with wrong symbol
				if (!CommonFunction.IsStrIrregular(EliminationRelateModule.txtNameR.Text))
				{
					lblMessage.Text = resMgr.GetString("EliminationRelate.strIrregular");
					SetPageTip(resMgr.GetString("EliminationRelate.strIrregular"));
					return;
				}
				al.Add(ViewState["TimeStamp"].ToString());	     //时间戳
				al.Add(EliminationRelateModule.txtNameR.Text.Trim());		//替代名称
				al.Add(EliminationRelateModule.txtDebtorR.Value);		//替代借方科目编码
				al.Add(EliminationRelateModule.txtLenderR.Value);		//替代贷方科目编码
				// Clearing the style undoes the hidden visibility that InitControlValue sets when
				// no substitute row was loaded, so a newly entered substitute stays visible.
				EliminationRelateModule.Table2.Style.Clear();
			}

			//新增之前进行判断
			if(IsValid)
			{

				if(!ers.UpdateEliminationRelate(al))
				{
					lblMessage.Text = resMgr.GetString("Content.RoleModifyFailure") ;
					return;
				}
				lblMessage.Text = resMgr.GetString("Info.RoleAddSuccess") ;

				((Button)BtnSave).Enabled = false;//To make the control button part can't work any more. 
			}
			else
			{
				lblMessage.Text = resMgr.GetString("Content.RoleModifyFailure") ;
			}
		}
	

		/// <summary>
		/// 根据URL参数初始化一些界面
		/// </summary>
		private void InitControlState()
		{
			// Any Flag other than "edit", including a missing one, shows the record read-only:
			// inputs and pickers are disabled, and Save and Reset are hidden.
			string strFlag = Request["Flag"];
			if(strFlag!="edit")
			{
				EliminationRelateModule.showDebtorC.Enabled = false;
				EliminationRelateModule.txtNameC.Enabled = false;
				EliminationRelateModule.showLenderC.Enabled = false;
				EliminationRelateModule.txtNameR.Enabled = false;
				EliminationRelateModule.showDebtorR.Enabled = false;
				EliminationRelateModule.showLenderR.Enabled = false;
				EliminationRelateModule.btnRef1.Disabled = true;//借方科目参照按钮
				EliminationRelateModule.btnRef2.Disabled = true;//贷方科目参照按钮
				EliminationRelateModule.btnRef3.Disabled = true;//借方科目选择按钮
				EliminationRelateModule.btnRef4.Disabled = true;//贷方科目选择按钮
				BtnSave.Visible = false;
				Reset1.Visible = false;
			}
		}
		
		/// <summary>
		///根据mainDs向页面添加数据
		/// </summary>
		/// <param name="ers"></param>
		/// <param name="data"></param>
		private void InitControlValue(EliminationRelateSystem ers, EliminationRelateData data)
		{
			// Row 0 holds the main relation and an optional row 1 holds the substitute. An empty
			// table throws CommonException 3518. So does a timestamp that differs from the stored
			// row while editing, which stops editing when the row has changed since the list was
			// shown.
			if(data.Tables[EliminationRelateData.EliminationRelateTable].Rows.Count == 0)
			{
				CommonException edi = new CommonException(3518L);
				throw edi;
			}
			if(ViewState["TimeStamp"].ToString() != data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.TimeStamp].ToString().Trim()
				&& Request["Flag"]=="edit")
			{
				CommonException ce = new CommonException();
				ce.FindErrorByNumber(3518L);
				throw ce;
			}

			EliminationRelateModule.txtNameC.Text = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.EliminationRelateName].ToString();//名称
			string rateCode = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.DebtorItemCode].ToString();//借方科目Code
			// The display text is the code followed by the name GetCodeName returns, while the
			// hidden Value keeps the bare code that BtnSave_Click sends.
			EliminationRelateModule.showDebtorC.Text = rateCode +ers.GetCodeName(rateCode);//借方科目名称
			EliminationRelateModule.txtDebtorC.Value = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.DebtorItemCode].ToString();
			rateCode = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.LenderItemCode].ToString();	
			EliminationRelateModule.showLenderC.Text = rateCode + ers.GetCodeName(rateCode);
			EliminationRelateModule.txtLenderC.Value= data.Tables[EliminationRelateData.EliminationRelateTable].Rows[0][EliminationRelateData.LenderItemCode].ToString();

			//判断是否存在替代科目,datatable只有一行表示不存在
			if(data.Tables[EliminationRelateData.EliminationRelateTable].Rows.Count>1)
			{		//名称
				EliminationRelateModule.txtNameR.Text = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[1][EliminationRelateData.EliminationRelateName].ToString();
				//借方
				rateCode = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[1][EliminationRelateData.DebtorItemCode].ToString();
				EliminationRelateModule.showDebtorR.Text = rateCode +ers.GetCodeName(rateCode);//借方科目代号
				EliminationRelateModule.txtDebtorR.Value = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[1][EliminationRelateData.DebtorItemCode].ToString();
				//贷方
				rateCode = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[1][EliminationRelateData.LenderItemCode].ToString();;
				EliminationRelateModule.showLenderR.Text = rateCode +ers.GetCodeName(rateCode);//贷方科目代号
				EliminationRelateModule.txtLenderR.Value = data.Tables[EliminationRelateData.EliminationRelateTable].Rows[1][EliminationRelateData.LenderItemCode].ToString();
			}
			else
			{
				// With no substitute row the substitute table is hidden; BtnSave_Click clears this
				// style when a substitute is entered.
				EliminationRelateModule.Table2.Style.Add("visibility","hidden");//Set its style to be "hidden"
			}
		}
	}
}
