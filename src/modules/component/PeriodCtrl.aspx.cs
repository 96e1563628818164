/*
 * Lets the user pick a reporting period at one of five granularities (year, half-year, quarter,
 * month, day) and returns it as a date string. SampleType chooses the granularity, and
 * InitCtrlStyles shows only the inputs that granularity needs. InitCtrlContent then fills those
 * inputs from CurrentTime, or from today's date when CurrentTime is empty. ReturnPeriod validates
 * the inputs through IsRightPeriod and builds the result in getData. The granularity, time and
 * enabled flag are kept in ViewState, and Page_Load reads them back into the fields on postback.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace SELSARO.HBBB.Web.modules.component
{
	/// <summary>
	///		PeriodCtrl 的摘要说明。
	/// </summary>
	public class PeriodCtrl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox txtDate;
		protected System.Web.UI.WebControls.DropDownList drpQuarter;
		protected System.Web.UI.WebControls.DropDownList drpHalfYear; 
		protected System.Web.UI.WebControls.DropDownList drpMonth;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnDateRef;
		protected System.Web.UI.WebControls.TextBox txtYear;
		protected System.Web.UI.WebControls.Label lblYear;
        protected System.Web.UI.WebControls.DataList DataList1;
		/// <summary>
		/// Granularity codes; InitCtrlStyles, InitCtrlContent, getData and GetTypeName all switch
		/// on them.
		/// </summary>
		public enum type:int{
			Y=0,H=1,S=2,M=3,D=4
		}
		protected type currentType;
		protected string currentTime;
		protected string MoudleName="periodCtrl";
		/// <summary>
		/// Only stores the granularity; nothing is redrawn until Refresh runs, either directly,
		/// through the CurrentTime setter or through the first Page_Load, so set this before
		/// CurrentTime.
		/// </summary>
		public string SampleType
		{
			set
			{
				currentType= GetType(value);
				this.ViewState["CurrentType"]=currentType;
			}
		}
		public string CurrentTime
		{
			get	{return currentTime;}
			// Expects "year-month-day" text split on dashes, because the setter immediately fills
			// the inputs through Refresh.
			set	
			{
				currentTime=value;
				this.ViewState["CurrentTime"]=currentTime;
				Refresh();
			}
		}
		/// <summary>
		/// Must be set before the first load, because Page_Load builds the client element id for
		/// the date button from it.
		/// </summary>
		public string UCSelfName
		{
			set
			{MoudleName = value;}
		}
		public string SampleTypeName
		{
			get
			{
				return GetTypeName(currentType);
			}
		}

		/// <summary>
		/// For year, half-year, quarter and month, the year text must be non-empty and pass
		/// IsRightYear; since it is non-empty there, only its regex is tested. For day, the date
		/// text must parse and fall in range.
		/// </summary>
		public bool IsRightPeriod()
		{
			string strDate=txtDate.Text;
			string strYear=txtYear.Text;
			if(currentType!=type.D && strYear=="")return false;
			if(currentType==type.D && strDate=="")
			{
				return false;
			}
			if(currentType==type.D && !IsRightDate(strDate))
			{
				return false;
			}
			if(currentType!= type.D && !IsRightYear())
			{
				return false;
			}
			return true;
		}

		protected string MoudleValue;
		protected bool enabled=false;

		public bool Enabled
		{
			// The value goes to ViewState, but on postback Page_Load only copies it into the
			// enabled field and does not reapply it to the inputs.
			set
			{
				setCtrlEnabled(value);
				this.ViewState["Enabled"]=value;
			}
		}

		private void setCtrlEnabled(bool enabled)
		{
			if(enabled)
			{
				txtYear.Enabled=true;
				lblYear.Enabled=true;
				drpHalfYear.Enabled=true;
				drpQuarter.Enabled=true;
				drpMonth.Enabled=true;
				txtDate.Enabled=true;
				// The date button is an HTML control, so it uses Disabled, which is the reverse of
				// Enabled.
				btnDateRef.Disabled=false;
			}
			else
			{
				txtYear.Enabled=false;
				lblYear.Enabled=false;
				drpHalfYear.Enabled=false;
				drpQuarter.Enabled=false;
				drpMonth.Enabled=false;
				txtDate.Enabled=false;
				btnDateRef.Disabled=true;
			}
		}

		public string ReturnPeriod
		{
			get
			{
				MoudleValue=getData();
				return MoudleValue;
			}
		}

		public void Refresh()
		{
			InitCtrlStyles();
			InitCtrlContent();
		}

		/// <summary>
		/// Accepts the letter code or the matching Chinese label. Any other text leaves -1, which
		/// matches no enum member, so the style and content switches do nothing and getData returns
		/// an empty string.
		/// </summary>
		private type GetType(string sampleClass)
		{
			int type=-1;
			if("Y".Equals(sampleClass)||"年报".Equals(sampleClass))
			{
				type=(int)PeriodCtrl.type.Y;
			}
			else if("H".Equals(sampleClass)||"半年报".Equals(sampleClass))
			{
				type=(int)PeriodCtrl.type.H;
			}
			else if("S".Equals(sampleClass)||"季报".Equals(sampleClass))
			{
				type=(int)PeriodCtrl.type.S;
			}
			else if("M".Equals(sampleClass)||"月报".Equals(sampleClass))
			{
				type=(int)PeriodCtrl.type.M;
			}
			else if("D".Equals(sampleClass)||"日报".Equals(sampleClass))
			{
				type=(int)PeriodCtrl.type.D;
			}

			return (PeriodCtrl.type)type;
		}

		/// <summary>
		/// Returns an empty string when validation fails.
		/// </summary>
		private string getData()
		{
            if (!IsRightPeriod())
            {
                return "";
            }

			switch(currentType)
			{
				case type.Y:
					MoudleValue= txtYear.Text+"-01-01";
					break;
				case type.H:
                    // The dropdown's selected value becomes the middle part, so year 2023 with a
                    // value of 07 gives 2023-07-01.
                    MoudleValue = txtYear.Text + "-" + drpHalfYear.SelectedValue + "-01";
					break;
				case type.S:
                    MoudleValue = txtYear.Text + "-" + drpQuarter.SelectedValue + "-01";
					break;
				case type.M:
                    MoudleValue = txtYear.Text + "-" + drpMonth.SelectedValue + "-01";
					break;
				case type.D:
					// Day mode returns the date text exactly as typed, not a reformatted date.
					MoudleValue=txtDate.Text;
					break;
				default:
					MoudleValue="";
					break;
			}
			return MoudleValue;
		}

		public bool IsRightYear()
		{ 
			string strYear="";
			string[] strTime;
			if(txtYear.Text!=null && !"".Equals(txtYear.Text))
			{
				strYear=txtYear.Text;
			}
			else
			{
				// With no year text, the date text is checked instead. Failing that, the year part
				// of CurrentTime is checked, which must have exactly three dash-separated parts
				// (a host that never set CurrentTime has none).
				if(txtDate.Text!=null && !"".Equals(txtDate.Text))
				{
					return IsRightDate(txtDate.Text);
				}
				else
				{
					strTime=(currentTime==null?"":currentTime).Split('-');
					if(strTime.Length!=3)
					{
						return false;
					}
					strYear=strTime[0];
				}
			}

            // The year text must be a year from 1900 to 2049.
            System.Text.RegularExpressions.Regex reg=new System.Text.RegularExpressions.Regex("^(19[0-9]{2}|20[0-4]{1}[0-9]{1})$");
			if(reg.IsMatch(strYear))
			{
				return true;
			}
			return false;
		}

		private bool IsRightDate(string strDate)
		{
			DateTime getDate;
			// TryParse uses the current culture's date rules.
			if(!DateTime.TryParse(strDate, out getDate))
			{
				return false;
			}
			DateTime minDate=DateTime.Parse("1900-01-01");
			DateTime maxDate=DateTime.Parse("2050-01-01");
			// Both bounds are inclusive, so midnight on 2050-01-01 still passes.
			if(getDate<minDate || getDate>maxDate)
			{
				return false;
			}
			return true;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
                // Wired only on the first request. The argument is the client id MoudleName plus
                // "_txtDate", so it must match the id under which the host page renders this
                // control.
                btnDateRef.Attributes.Add("onclick","TimeRefClick("+MoudleName+"_txtDate)");
				InitCtrlStyles();
				InitCtrlContent();
			}
			else
			{
				// On postback the inputs keep their own posted state, so only the fields are read
				// back and Refresh is not called.
				if(this.ViewState["CurrentType"]!=null)
				{
					currentType=(type)this.ViewState["CurrentType"];
				}
				if(this.ViewState["CurrentTime"]!=null)
				{
					currentTime=(string)this.ViewState["CurrentTime"];
				}
				if(this.ViewState["Enabled"]!=null)
				{
					enabled=(bool)this.ViewState["Enabled"];
				}
			}
		}

		private void InitCtrlStyles()
		{
			switch(currentType)
			{
				case type.Y:
					txtYear.Visible=true;
					lblYear.Visible=true;
					drpHalfYear.Visible=false;
					drpQuarter.Visible=false;
					drpMonth.Visible=false;
					txtDate.Visible=false;
					btnDateRef.Visible=false;
					break;
				case type.H:
					txtYear.Visible=true;
					lblYear.Visible=true;
					drpHalfYear.Visible=true;
					drpQuarter.Visible=false;
					drpMonth.Visible=false;
					txtDate.Visible=false;
					btnDateRef.Visible=false;
					break;
				case type.S:
					txtYear.Visible=true;
					lblYear.Visible=true;
					drpHalfYear.Visible=false;
					drpQuarter.Visible=true;
					drpMonth.Visible=false;
					txtDate.Visible=false;
					btnDateRef.Visible=false;
					break;
				case type.M:
					txtYear.Visible=true;
					lblYear.Visible=true;
					drpHalfYear.Visible=false;
					drpQuarter.Visible=false;
					drpMonth.Visible=true;
					txtDate.Visible=false;
					btnDateRef.Visible=false;
					break;
				case type.D:
					txtYear.Visible=false;
					lblYear.Visible=false;
					drpHalfYear.Visible=false;
					drpQuarter.Visible=false;
					drpMonth.Visible=false;
					txtDate.Visible=true;
					btnDateRef.Visible=true;
					break;
				default:
					break;
			}
		}

		private void InitCtrlContent()
		{
			string[] strTime;
			// Has no length check: a CurrentTime with fewer than two parts throws for half-year,
			// quarter and month, and fewer than three throws for day. A non-numeric month part
			// makes Convert.ToInt32 throw.
			if(currentTime==null || currentTime.Equals(""))
			{
				strTime=GetSystemTimeArray();
			}
			else
			{
				strTime=currentTime.Split(Convert.ToChar("-"));
			}
			switch(currentType)
			{
				case type.Y:
					txtYear.Text=strTime[0];
					break;
				case type.H:
					txtYear.Text=strTime[0];
					// Months 1 to 6 select the first half and 7 to 12 the second, so "2023-08-15"
					// selects index 1.
					if(Convert.ToInt32(strTime[1])<7)
					{
						drpHalfYear.SelectedIndex=0;
					}
					else
					{
						drpHalfYear.SelectedIndex=1;
					}
					break;
				case type.S:
					txtYear.Text=strTime[0];
					// Months 10 to 12 give index 3, 7 to 9 give 2, 4 to 6 give 1, and the rest
					// give 0. For example, month 05 selects index 1.
					if(Convert.ToInt32(strTime[1])>9)
					{
						drpQuarter.SelectedIndex=3;
					}
					else if(Convert.ToInt32(strTime[1])>6)
					{
						drpQuarter.SelectedIndex=2;
					}
					else if(Convert.ToInt32(strTime[1])>3)
					{
						drpQuarter.SelectedIndex=1;
					}
					else
					{
						drpQuarter.SelectedIndex=0;
					}
					break;
				case type.M:
					txtYear.Text=strTime[0];
					// The index is the month minus one, so "2023-03-05" selects index 2.
					drpMonth.SelectedIndex=Convert.ToInt32(strTime[1])-1;
					break;
				case type.D:
					txtDate.Text=strTime[0]+"-"+strTime[1]+"-"+strTime[2];
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Month and day are zero-padded to two digits, so 5 March gives "03" and "05".
		/// </summary>
		private string[] GetSystemTimeArray()
		{
			string[] currentTime=new string[3];
			currentTime[0]=Convert.ToString(DateTime.Now.Year);
			currentTime[1]=(DateTime.Now.Month)>9?Convert.ToString(DateTime.Now.Month):"0"+DateTime.Now.Month;
			currentTime[2]=(DateTime.Now.Day)>9?Convert.ToString(DateTime.Now.Day):"0"+DateTime.Now.Day;
			return currentTime;
		}

		private string GetTypeName(type sampleType)
		{
			string typeStr="";
			// The name is taken from the currentType field, not from the sampleType argument. An
			// unmatched value returns an empty string.
			switch(currentType)
			{
				case type.Y:
					typeStr="年报";
					break;
				case type.H:
					typeStr="半年报";
					break;
				case type.S:
					typeStr="季报";
					break;
				case type.M:
					typeStr="月报";
					break;
				case type.D:
					typeStr="日报";
					break;
				default:
					break;
			}
			return typeStr;
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load is attached to Load before
			// the Load event can fire.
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
