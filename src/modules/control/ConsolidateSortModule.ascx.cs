/*
 * Runs a user control that creates, edits or shows one consolidate sort tied to a sample
 * attribute. On the first request, Page_Load loads the sample named by the SampleID query value
 * and fills default values. For Modify or Detail it also loads the existing sort through
 * FillModule, and it then locks the boxes that the mode does not allow editing. Values needed on
 * later postbacks (SampleID, SampleType, SortID, TimeStamp) are kept in the parent page's
 * assistant data under the key SortModule. The public CreateSort and UpdateSort each build one row
 * with AssembleSortData, send it to ConsolidateSortSystem and, on success, save the row's stamp
 * through DealOk.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.Web.modules.control
{
	/// <summary>
	///		ConsolidateSortModule 的摘要说明。
	/// </summary>
	public abstract class ConsolidateSortModule : SELSARO.HBBB.Web.common.ModuleBase
	{
		/// <summary>
		/// Selects how Page_Load fills the form and which boxes it locks; Add is the default.
		/// </summary>
		public enum Mode
		{
			Add,
			Modify,
			Detail,
		}   
		protected System.Web.UI.WebControls.TextBox txtSortName;
		protected System.Web.UI.WebControls.TextBox txtCSortCode;
		protected System.Web.UI.WebControls.TextBox txtCreater;
		protected System.Web.UI.WebControls.TextBox txtMemo;
		protected System.Web.UI.WebControls.TextBox txtCreateTime;
		protected System.Web.UI.WebControls.TextBox txtSortCode;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		/// <summary>
		/// Read only inside Page_Load's first-request branch, so the setter must run before the
		/// Load event of that request to have any effect.
		/// </summary>
		private Mode moduleSortMode = Mode.Add;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

		/// <summary>
		/// Error code thrown by JudgeSortNameNotSame when a sort with the same name already exists
		/// for the sample.
		/// </summary>
		private const long ERROR_SORTNAME_SAME = 1079;// 分类名称不能相同！
		/// <summary>
		/// Error code thrown by Page_Load when the request carries no SampleID.
		/// </summary>
		private const long ERROR_NOTSAMPLE = 1085;// 不存属性, 请设置属性！
		/// <summary>
		/// Error code thrown by FillModule when no sort row matches the requested ID.
		/// </summary>
		private const long ERROR_SORTDELETE = 1089;// 指定的合并分类可能已经被删除或修改，请重新查找!

		/// <summary>
		/// Write-only; each request builds a new control that starts at Add unless the host sets
		/// the mode again.
		/// </summary>
		public Mode ConsolidateSortMode
		{
			set 
			{
				this.moduleSortMode = value;
			}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!this.IsPostBack)
			{
				SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
				string sampleID = HBBBString.ToString(Request["SampleID"]);
				string firmCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_FIRMCODE));
				
				// A missing SampleID stops the page with ERROR_NOTSAMPLE before any lookup is
				// made.
				if (HBBBString.IsNull(sampleID))
				{
					
					SELSARO.HBBB.SystemFramework.UserException.CommonException commonException = new
						SELSARO.HBBB.SystemFramework.UserException.CommonException(ERROR_NOTSAMPLE);
					throw commonException;
				}
				int attribID = HBBBString.GetInt(sampleID);
				// The sample's first row supplies its name and SType; SType is saved as SampleType
				// so AssembleSortData can write it into the sort row.
				SampleAttribData sampleData = sampleAttribSystem.GetSampleAttribByID(attribID);
				DataRow sampleRow = sampleData.Tables["SampleAttrib"].Rows[0];
				string sampleType = HBBBString.ToString(sampleRow["SType"]);
				
				this.txtSampleName.Text = HBBBString.ToString(sampleRow["SName"]);


				this.txtCreater.Text = HBBBString.ToString(this.GetSessionStringValue(SESSION_USERNAME));
				DateTime TimeNow=System.DateTime.Now;
				// Month and day are not zero-padded, so a single-digit month shows as one digit;
				// in Modify and Detail, FillModule overwrites this with the stored time.
				this.txtCreateTime.Text = HBBBString.ToString(TimeNow.Year)+"-"+HBBBString.ToString(TimeNow.Month)+"-"+HBBBString.ToString(TimeNow.Day);				

				// AssembleSortData and JudgeSortNameNotSame read these values back on postbacks,
				// where this first-request branch does not run again.
				this.ParentPage.SetAssistantData("SortModule","SampleID",sampleID);
				this.ParentPage.SetAssistantData("SortModule","SampleType",sampleType);

				this.txtSampleName.ReadOnly = true;
				this.txtSampleName.CssClass="ReadOnlyTxt";
				// Only Modify and Detail read the ID query value; the stored SortID is what
				// UpdateSort later writes into the row's ID column.
				if ((this.moduleSortMode == Mode.Detail)||(this.moduleSortMode == Mode.Modify))
				{
					string sortID = HBBBString.ToString(Request["ID"]);
					this.ParentPage.SetAssistantData("SortModule","SortID",sortID);
					FillModule(firmCode,sortID);
				}
				// Modify leaves only the memo editable, Detail locks every box, and Add locks only
				// creator and create time, which come from the session and the clock.
				if (this.moduleSortMode == Mode.Modify)
				{
					this.txtSortName.ReadOnly=true;
					this.txtCreateTime.ReadOnly=true;
					this.txtCreater.ReadOnly=true;
					this.txtSortName.CssClass="ReadOnlyTxt";
					this.txtCreateTime.CssClass="ReadOnlyTxt";
					this.txtCreater.CssClass="ReadOnlyTxt";
				}
				if (this.moduleSortMode == Mode.Detail)//set to read only
				{
					this.txtSortName.ReadOnly=true;
					this.txtCreater.ReadOnly=true;
					this.txtMemo.ReadOnly=true;
					this.txtCreateTime.ReadOnly=true;
					this.txtSortName.CssClass="ReadOnlyTxt";
					this.txtCreater.CssClass="ReadOnlyTxt";
					this.txtMemo.CssClass="ReadOnlyTxt";
					this.txtCreateTime.CssClass="ReadOnlyTxt";
				}
				if (this.moduleSortMode == Mode.Add)
				{
					this.txtCreater.ReadOnly=true;
					this.txtCreateTime.ReadOnly=true;
					this.txtCreateTime.CssClass="ReadOnlyTxt";
					this.txtCreater.CssClass="ReadOnlyTxt";
				}
			}
		}
		/// <summary>
		/// Copies the stored sort's fields into the boxes and saves its SortStamp as TimeStamp so
		/// UpdateSort can send it back; an empty result throws ERROR_SORTDELETE.
		/// </summary>
		private void FillModule(string firmCode, string sortID)
		{
			ConsolidateSortSystem systemEx = new ConsolidateSortSystem(this.GetSessionStringValue(SESSION_ACCCONNSTR));
			ConsolidateSortData sortData = systemEx.GetConsolidateSortByID(firmCode,sortID);
			
			if (sortData.Tables["ConsolidateSort"].Rows.Count > 0)
			{
				DataRow dr = sortData.Tables["ConsolidateSort"].Rows[0];

				this.txtSortName.Text = HBBBString.ToString(dr["SortName"]);
				this.txtCreater.Text = HBBBString.ToString(dr["Creater"]);
				this.txtCreateTime.Text = HBBBString.ToString(dr["CreateTime"]);
				this.txtMemo.Text = HBBBString.ToString(dr["Memo"]);

				string sortStamp = HBBBString.ToString(dr["SortStamp"]);
				this.ParentPage.SetAssistantData("SortModule","TimeStamp",sortStamp);

			}
			else
			{
				SELSARO.HBBB.SystemFramework.UserException.CommonException commonException = new
					SELSARO.HBBB.SystemFramework.UserException.CommonException(ERROR_SORTDELETE);
				throw commonException;
			}
		}

		public bool UpdateSort()
		{
			string firmCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_FIRMCODE));
			ConsolidateSortData data = AssembleSortData();
			// AcceptChanges turns the new row from Added to Unchanged, so the ID and SortStamp
			// assignments below leave it Modified; making those assignments before AcceptChanges
			// would leave the row Added.
			data.AcceptChanges();
			DataRow sortRow = data.Tables["ConsolidateSort"].Rows[0];
			// SortID and TimeStamp come from the assistant data saved when the page first loaded
			// in Modify mode.
			sortRow["ID"] = this.ParentPage.GetAssistantData("SortModule","SortID");
			sortRow["SortStamp"] = this.ParentPage.GetAssistantData("SortModule","TimeStamp");
			
			ConsolidateSortSystem system = new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			bool ok = system.UpdateConsolidateSort(firmCode, data);
			
			// On success, the stamp held in the row after the call is saved for the next update;
			// on failure, assistant data is left as it was.
			if (ok == true)
			{
				this.DealOk(data);				
				return true;
			}
			return false;
		}

		public bool CreateSort()
		{
			string errorstr;
			// When IsStrIrregular returns false, an alert naming the disallowed characters is
			// registered for the browser and nothing is saved.
			if(!CommonFunction.IsStrIrregular(this.txtSortName.Text))
			{
				errorstr="alert(\"合并分类名称不能包含以下字符<>,\\'&|\\\"/\\\\\");"; 
				errorstr ="<script language='javascript'>"+errorstr+"</script>";
				this.Page.RegisterStartupScript("consolidate_sort_1",errorstr);
				return false;
			}
			//判断合并分类名称在同样本属性下是否相同
			bool isNotSame = this.JudgeSortNameNotSame();
			
			ConsolidateSortData data = AssembleSortData();
			string firmCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_FIRMCODE));
			
			ConsolidateSortSystem system = new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			bool ok = system.CreateConsolidateSort(firmCode, data);
			if (ok == true)
			{
				this.DealOk(data);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Builds a one-row ConsolidateSortData from the boxes, plus SampleID and SampleType from
		/// assistant data; the row is left Added and carries no ID or stamp, which UpdateSort sets
		/// itself.
		/// </summary>
		private ConsolidateSortData AssembleSortData()
		{
			ConsolidateSortData data = new ConsolidateSortData();
			DataTable table = data.Tables["ConsolidateSort"];

			DataRow dtRow = table.NewRow();

			dtRow["SortName"] = this.txtSortName.Text;
			dtRow["Creater"] = this.txtCreater.Text;
			dtRow["CreateTime"] = this.txtCreateTime.Text;
			dtRow["Memo"] = this.txtMemo.Text;

			string sampleID,sampleType;
			sampleID = this.ParentPage.GetAssistantData("SortModule","SampleID");
			sampleType = this.ParentPage.GetAssistantData("SortModule","SampleType");
			
			dtRow["SampleID"] = sampleID;
			dtRow["SampleName"] = this.txtSampleName.Text;
			dtRow["SampleType"] = sampleType;

			// Every assembled row starts with HasReportFirstData set to false.
			dtRow["HasReportFirstData"] = false;

			table.Rows.Add(dtRow);

			return data;
		}

		/// <summary>
		/// Reads SortStamp from the first row of the data passed to the create or update call and
		/// stores it as TimeStamp.
		/// </summary>
		private void DealOk(ConsolidateSortData sortData)
		{
			DataTable table = sortData.Tables["ConsolidateSort"];
			string sortStamp = HBBBString.ToString(table.Rows[0]["SortStamp"]);
			this.ParentPage.SetAssistantData("SortModule","TimeStamp",sortStamp);
		}

		/// <summary>
		/// 判断同样本属性下该合并分类名称是否唯一
		/// </summary>
		/// <returns></returns>
		private bool JudgeSortNameNotSame()
		{
			string sampleID = this.ParentPage.GetAssistantData("SortModule","SampleID");
			string firmCode = HBBBString.ToString(this.GetSessionStringValue(SESSION_FIRMCODE));
			string sortName = HBBBString.ToString(this.txtSortName.Text);

			ConsolidateSortSystem system = new ConsolidateSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// Looks up sorts with this name for the firm and sample; any match throws, so the
			// method never returns false.
			ConsolidateSortData sortData = system.GetConsolidateSortBySortName(firmCode,sampleID,sortName);
			if (sortData.Tables["ConsolidateSort"].Rows.Count > 0)
			{
				SELSARO.HBBB.SystemFramework.UserException.CommonException commonException = new
					SELSARO.HBBB.SystemFramework.UserException.CommonException(ERROR_SORTNAME_SAME);
				throw commonException;
			}
			return true;
		}
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load to Load before base.OnInit runs.
		/// </summary>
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
