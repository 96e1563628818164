/*
 * Edits one sample-attribute record in a web user control that works in detail, modify or add
 * mode. On the first request, Page_Load fills the type list and, unless adding, loads the record
 * by ID through SampleAttribSystem. It then locks or unlocks the fields according to the mode. On
 * postbacks it restores the mode and ID from the parent page's assistant data, where
 * LoadSampleAttrib and SaveSampleAttrib store the ID and stamp. In this control only
 * ModifySampleAttrib writes the Mode key, which the next postback reads back. SaveSampleAttrib
 * builds a one-row SampleAttribData from the form fields and then either creates or updates the
 * record.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Resources;

using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Enum;

using SELSARO.HBBB.BusinessFacade;

using SELSARO.HBBB.SystemFramework.UserException;
namespace SELSARO.HBBB.Web.modules.control
{
	/// <summary>
	///		SampleAttribEditModule 的摘要说明。
	/// </summary>
	public abstract class SampleAttribEditModule : ModuleBase
	{
		protected const int SAMPLEATTRIBID_DEFALUT = -1;
		/// <summary>
		/// Resource key for the error message raised when the lookup by ID returns no rows.
		/// </summary>
		private const string SAMPLEHAVEDELETEDFAILED = "SampleHaveDeletedFailed";
		/// <summary>
		/// Default and Detail both equal 0, so a stored mode of 0 matches both names and is handled
		/// as Detail.
		/// </summary>
		public enum Mode
		{
			Default = 0,
			Detail = 0,
			Modify = 1,
			Add = 2
		}
		// 每个模块都具有此三个属性变量
		private Mode moduleSampleAttribMode = Mode.Default;
		// 模块所处理的表单的各个URL参数变量集
		protected int moduleSampleAttirbID;
		
		// 模块中的相关数据变量集

		protected SampleAttribData moduleItemSet=null;
		// 模块中不可见其他类共享变量值
		string strCnn = "";
		// 加载资源文件
		private System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

		protected System.Web.UI.WebControls.Label labDir;
		protected System.Web.UI.WebControls.TextBox txtDir;
		protected System.Web.UI.WebControls.Label labSampleName;
		protected System.Web.UI.WebControls.Label labType;
		protected System.Web.UI.WebControls.Label labCreateFirm;
		protected System.Web.UI.WebControls.Label labCreateTime;
		protected System.Web.UI.WebControls.TextBox txtCreateTime;
		protected System.Web.UI.WebControls.Label labIsApplyTitle;
		protected System.Web.UI.WebControls.Label labDescribe;
		protected System.Web.UI.WebControls.TextBox txtDescribe;
		protected System.Web.UI.WebControls.Label labTitle;
		protected System.Web.UI.WebControls.DropDownList lstType;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnException;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.HtmlControls.HtmlInputText txtStamp;
		protected System.Web.UI.WebControls.TextBox txtIsApply;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnDir;
		protected System.Web.UI.WebControls.TextBox txtCreateFirmName;
		protected System.Web.UI.WebControls.Label Label1;
		protected Ultra.Toolkit.Validation.ValidatorControl ValidatorControl1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected Ultra.Toolkit.Validation.ValidatorControl ValidatorControl2;
		protected Ultra.Toolkit.Validation.ValidatorControl ValidatorControl3;
		protected System.Web.UI.HtmlControls.HtmlInputHidden TimeStamp;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox Textbox2;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

		//控件加载事件
		private void Page_Load(object sender, System.EventArgs e)
		{
			//得到帐套连接字符串
			strCnn = GetSessionStringValue(ModuleBase.SESSION_ACCCONNSTR);
            //获取后台指标分析类型数据
            if (!IsPostBack)
            {
                // Must run before the mode checks below, because the Modify branch reads
                // txtIsApply, which this call fills from the loaded row.
                LoadSampleAttrib();

                if ( Mode.Add == this.SampleAttribMode)		//新增模式
                {
                    // The three fields greyed here are the ones SaveSampleAttrib fills from the
                    // session, the clock and the saved row, not from user input.
                    EnableObject(true);

                    // 设置文本框颜色
                    txtCreateFirmName.BackColor = System.Drawing.SystemColors.ActiveBorder;
                    txtIsApply.BackColor = System.Drawing.SystemColors.ActiveBorder;
                    txtCreateTime.BackColor = System.Drawing.SystemColors.ActiveBorder;
                }
                else if ( Mode.Modify == this.SampleAttribMode )
                {
                    // A record is editable only when its displayed apply state equals the Using
                    // name. Any other state locks the fields and sets IsSaveUseble to "false" in
                    // the parent page's assistant data.
                    if(this.txtIsApply.Text == SampleAttribEnum.GetAttribApplyName(SampleAttribEnum.AttribApplyEnum.Using))
                    {
                        EnableObject(true);
                    }
                    else
                    {
                        EnableObject(false);
                        ParentPage.SetAssistantData("SampleAttribModule", "IsSaveUseble", "false");
                    }
                }
                else if(this.SampleAttribMode == Mode.Detail)
                {
                    EnableObject(false);
                }
            }
            else
            {
                // Postbacks do not reload the record; the mode and ID come from the values cached
                // under the SampleAttribModule key.
                string strMode = ParentPage.GetAssistantData("SampleAttribModule","Mode");

                // The stored text is an integer, for example "1", which gives Mode.Modify; 0 gives
                // Detail.
                this.moduleSampleAttribMode =(Mode)HBBBString.GetInt(strMode);

                string strModuleSampleAttribID = ParentPage.GetAssistantData("SampleAttribModule", "SampleAttribID");

                this.moduleSampleAttirbID = HBBBString.GetInt(strModuleSampleAttribID);
            }
		}
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs first so the Page_Load handler is attached before the Load
			// event can fire.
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
		#region  属性处理
		/// <summary>
		/// Read by Page_Load, LoadSampleAttrib and SaveSampleAttrib to choose their branch. On
		/// postback, Page_Load overwrites it from the assistant data.
		/// </summary>
		public Mode SampleAttribMode
		{
			get
			{
				return moduleSampleAttribMode;
			}
			set
			{
				moduleSampleAttribMode = value;
			}
		}

		//表单URL值输出接口集
		//指标审核项流水号
		public int SampleAttirbID
		{
			get
			{
				return moduleSampleAttirbID;
			}
			set
			{
				moduleSampleAttirbID = value;
			}
		}
		#endregion
		//设置后台数据类型
		private bool LoadSampleAttrib()
		{
			// Items are appended on each call, and Page_Load calls this only on the first request.
			this.lstType.Items.Add(new ListItem(SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.AttribTypeEnum.Index), SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.AttribTypeEnum.Index)));
			this.lstType.Items.Add(new ListItem(SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.AttribTypeEnum.Element), SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.AttribTypeEnum.Element)));
			this.lstType.Items.Add(new ListItem(SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.AttribTypeEnum.Ratio), SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.AttribTypeEnum.Ratio)));
			this.lstType.Items.Add(new ListItem(SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.AttribTypeEnum.Direction), SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.AttribTypeEnum.Direction)));
			this.lstType.Items.Add(new ListItem(SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.AttribTypeEnum.Degree), SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.AttribTypeEnum.Degree)));
			if(Mode.Add != this.SampleAttribMode)
			{
				// Add mode skips the lookup, because no record exists yet.
				this.moduleItemSet=new SampleAttribSystem(this.strCnn).GetSampleAttribByID(this.moduleSampleAttirbID);

				// Zero rows means the record is gone, so a CommonException is thrown carrying the
				// localized message.
				if(this.moduleItemSet.Tables["SampleAttrib"].Rows.Count < 1)
				{
					CommonException e= new CommonException();
						
					e.ErrorCause=rm.GetString(SAMPLEHAVEDELETEDFAILED);
							
					throw e;
				}
				else
				{
					if(moduleItemSet!=null)
					{
						DataRow dr=moduleItemSet.Tables["SampleAttrib"].Rows[0];
						this.txtSampleName.Text=HBBBString.ToString(dr["SName"]);
						// FindByValue returns null when the stored type matches no item. IndexOf
						// then gives -1, which leaves no item selected.
						this.lstType.SelectedIndex = this.lstType.Items.IndexOf(this.lstType.Items.FindByValue(HBBBString.ToString(dr["SType"])));
						this.txtCreateFirmName.Text=HBBBString.ToString(dr["CreateFirmName"]);
						this.txtCreateTime.Text=HBBBString.ToString(dr["CreateTime"]);
						// The stored apply value is turned into its display name, and Page_Load
						// compares against that name.
						this.txtIsApply.Text=SampleAttribEnum.GetAttribApplyName(SampleAttribEnum.FindAttribApplyEnum(HBBBString.ToString(dr["Apply"])));
						this.txtDescribe.Text=HBBBString.ToString(dr["Memo"]);
						this.TimeStamp.Value=HBBBString.ToString(dr["SampleAttribStamp"]);

						// 缓存数据
						ParentPage.SetAssistantData("SampleAttribModule", "SampleAttribID", HBBBString.ToString(dr["SampleAttribID"]));
						ParentPage.SetAssistantData("SampleAttribModule", "Stamp", HBBBString.ToString(dr["SampleAttribStamp"]));
					}
				}			
			}
						
			// Always true; a missing record surfaces as the exception above.
			return true;
		}
		//设置对象的可用性
		private void EnableObject(bool enable)
		{
			// The false branch locks fields; the true branch only unlocks controls that an earlier
			// request made read-only.
			if(!enable)
			{
                this.txtSampleName.ReadOnly = true;
                this.txtSampleName.CssClass = "ReadOnlyTxt";
                this.lstType.Enabled = false;
                this.lstType.ForeColor = System.Drawing.Color.Black;
                // A disabled list gets a black-on-grey look by hand.
                this.lstType.BackColor = System.Drawing.Color.FromArgb(0xd5, 0xd5, 0xd5);

				this.txtDescribe.ReadOnly = true;
				this.txtDescribe.CssClass = "ReadOnlyTxt";
			}
			else
			{
				// Each control is changed only if a previous lock left it read-only or disabled.
				if(this.txtSampleName.ReadOnly)
				{
					this.txtSampleName.ReadOnly = false;
					this.txtSampleName.CssClass = string.Empty;
				}
				if(!this.lstType.Enabled)
				{
					this.lstType.Enabled = true;
					this.lstType.ForeColor = System.Drawing.Color.Empty;
					this.lstType.BackColor = System.Drawing.Color.Empty;
				}
				if(this.txtDescribe.ReadOnly)
				{
					this.txtDescribe.ReadOnly = false;
					this.txtDescribe.CssClass = string.Empty;
				}
			}
			return;
		}
		//修改数据
		public bool ModifySampleAttrib()
		{
			bool blSuccess=false;

			//设置模式
			this.moduleSampleAttribMode = Mode.Modify;
			// Stores the mode as an integer string so the next postback's Page_Load restores
			// Modify.
			ParentPage.SetAssistantData("SampleAttribModule", "Mode", ((int)this.moduleSampleAttribMode).ToString());

			//设置文本框可输入
			EnableObject(true);

			//此次修改已完成
			blSuccess=true;
			
			//返回成功标志
			return blSuccess;
		}
		//保存数据
		public bool SaveSampleAttrib()
		{
			
			bool blSuccess = false;
			
			// A fresh dataset whose SampleAttrib table receives exactly one new row, in either
			// branch.
			SampleAttribData newSaDs=new SampleAttribData();

			// 得到新增数据单
			DataTable newSaTb=newSaDs.Tables["SampleAttrib"];
			DataRow newSaRw=newSaTb.NewRow();

				
			
			// Any mode other than Add or Modify, including Detail, falls through to return false.
			if(Mode.Add == this.SampleAttribMode)			// 新增数据
			{
				// 数据初始化
				newSaRw["FirmCode"] = GetSessionStringValue(ModuleBase.SESSION_FIRMCODE);
				newSaRw["SName"]=HBBBString.Trim(txtSampleName.Text);
				newSaRw["SampleAttribID"] = this.moduleSampleAttirbID;
				// The selected value is mapped to its enum and back, so only values known to
				// SampleAttribEnum are stored.
				newSaRw["SType"] = SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.FindAttribTypeEnum(HBBBString.Trim(this.lstType.SelectedItem.Value)));
				newSaRw["CreateFirmName"] = GetSessionStringValue(ModuleBase.SESSION_FIRMNAME);
				newSaRw["CreateTime"]=HBBBDate.Now();
				// The apply state comes from the displayed name in txtIsApply, converted back to
				// its stored value.
				newSaRw["Apply"]  =  SampleAttribEnum.GetAttribApplyValue(SampleAttribEnum.FindAttribApplyEnum(HBBBString.Trim(this.txtIsApply.Text)));
				newSaRw["Memo"]=HBBBString.Trim(this.txtDescribe.Text);

				newSaTb.Rows.Add(newSaRw);
				
				// 存储新增的数据
				blSuccess = new SampleAttribSystem(this.strCnn).CreateSampleAttrib(newSaDs);
			
				if(blSuccess)
				{
					// The first row is read again after the create call. Its creator, time, apply
					// state, ID and stamp are shown or cached for later postbacks.
					newSaRw = newSaDs.Tables["SampleAttrib"].Rows[0];
					this.txtCreateFirmName.Text = HBBBString.ToString(newSaRw["CreateFirmName"]);
					this.txtCreateTime.Text = HBBBString.ToString(newSaRw["CreateTime"]);
					this.txtIsApply.Text = SampleAttribEnum.GetAttribApplyName(SampleAttribEnum.FindAttribApplyEnum(HBBBString.ToString(newSaRw["Apply"])));
					
					ParentPage.SetAssistantData("SampleAttribModule", "SampleAttribID", HBBBString.ToString(newSaRw["SampleAttribID"]));
					ParentPage.SetAssistantData("SampleAttribModule", "Stamp", HBBBString.ToString(newSaRw["SampleAttribStamp"]));

					return blSuccess;
				}
			}
			else if ( Mode.Modify == this.SampleAttribMode )	// 修改数据
			{
				// 得到需要修改的标志
				newSaRw["FirmCode"] = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
				newSaRw["SName"] = HBBBString.Trim(txtSampleName.Text);
				newSaRw["SampleAttribID"] = this.moduleSampleAttirbID;
				newSaRw["SType"]=SampleAttribEnum.GetAttribTypeValue(SampleAttribEnum.FindAttribTypeEnum(HBBBString.Trim(this.lstType.SelectedItem.Value)));
				newSaRw["CreateFirmName"] = GetSessionStringValue(PageBase.SESSION_FIRMNAME);
				newSaRw["CreateTime"] = HBBBDate.Now();
				newSaRw["Apply"]  =  SampleAttribEnum.GetAttribApplyValue(SampleAttribEnum.FindAttribApplyEnum(HBBBString.Trim(this.txtIsApply.Text)));
				newSaRw["Memo"] = HBBBString.Trim(txtDescribe.Text);
				// The stamp loaded into the hidden field by LoadSampleAttrib goes back with the
				// update.
				newSaRw["SampleAttribStamp"] = this.TimeStamp.Value;

				newSaTb.Rows.Add(newSaRw);
				// 调用生成表格数据处理而生成的数据集
				newSaTb.AcceptChanges();
							
				newSaRw["SampleAttribID"]=moduleSampleAttirbID;
              
				// 修改数据
				blSuccess = new SampleAttribSystem(this.strCnn).UpdateSampleAttrib(newSaDs);

				// The stamp is copied back to the hidden field whether or not the update
				// succeeded. The cast expects the column to hold a string.
				this.TimeStamp.Value = (String)newSaDs.Tables["SampleAttrib"].Rows[0]["SampleAttribStamp"];
				
				if(blSuccess)
				{
					return blSuccess;
				}
			}
			// Reached after a failed create or update, or when the mode is neither Add nor Modify.
			return false;
		}
	}
}
