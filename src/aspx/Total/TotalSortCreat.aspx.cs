/*
 * Creates a consolidation summary plan for one report. On first load it reads the report ID and a
 * type from the query string, shows the report's name and type, and fills a tree-and-list
 * selector: the list from the firm range for that type, report and session firm, the tree from the
 * firm sort nodes combined with that range. The report ID is kept in a hidden field, and the add
 * button builds one plan row plus one child row per selected firm and saves them through
 * TotalSystem.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.SystemFramework.UserException;
using SELSARO.HBBB.Web.common;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.Web.aspx.Total
{
	/// <summary>
	/// TotalSortCreat 的摘要说明。
	/// </summary>
	public class CreatTotalSort : PageBase
	{
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox TextBox3;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox txtSampleName;
		protected System.Web.UI.WebControls.TextBox txtSampleType;
		protected System.Web.UI.WebControls.TextBox txtTotalSortName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtSampleID;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected SELSARO.HBBB.WebControls.TreeListSelect TreeListSelect1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Button btnAdd;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Request values are read and controls bound only on the first request; postbacks use
			// the state the page already holds.
			if(!IsPostBack)
			{
				//从request中取得sampleID的值
				String sampleID = HBBBString.ToString(Request["SampleID"]);
				txtSampleID.Value = sampleID;
				String type = HBBBString.ToString(Request["Type"]);
				//SampleAttrib表相关
				SampleAttribSystem sampleAttribSystem = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				// SampleID must be present and numeric and the report must exist, since
				// Int32.Parse and Rows[0] fail otherwise.
				SampleAttribData sampleAttribData = sampleAttribSystem.GetSampleAttribByID(Int32.Parse(sampleID));
				DataTable tableSampleAttrib = sampleAttribData.Tables["SampleAttrib"];
				String samplename = tableSampleAttrib.Rows[0]["SName"].ToString();
				String sampletype = tableSampleAttrib.Rows[0]["SType"].ToString();
				txtSampleName.Text = samplename;
				// The stored type code is shown through TotalFunction.GetSampleType_Chinese rather
				// than as the raw value.
				txtSampleType.Text = TotalFunction.GetSampleType_Chinese(sampletype);

				String sessionFirmCode = GetSessionFirmCode();
				TotalSystem totalSystem = new TotalSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				FirmData firmdata =totalSystem.GetSelectFirmRange(type, sampleID, sessionFirmCode);
				
				// The range's Company table feeds the left list, showing cComAbbName and returning
				// cComCode for each firm.
				TreeListSelect1.DataLeftListText = "cComAbbName";
				TreeListSelect1.DataLeftListValue = "cComCode";
				TreeListSelect1.DataSourceLeftList = firmdata.Tables["Company"];

				//以下绑定右边树的数据源，同时设置属性
				FirmSortSystem firmSortSystem = new FirmSortSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
				FirmSortData firmSortData = firmSortSystem.GetNodeInList(firmSortSystem.GetAllNodeIncludeOtherFirmList(),firmdata,"cComCode");
				TreeListSelect1.DataSourceTree = FirmSortSystem.GetFirmSortTreeViewBuilder(firmSortData);
				TreeListSelect1.DataBind();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			//保存合并汇总方案数据
			TotalSortData totalSortData = ConstructTotalSortData();

			TotalSystem totalSystem = new TotalSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			// The boolean from InsertTotalSort only picks which of the two fixed messages is
			// shown.
			Boolean bResult = totalSystem.InsertTotalSort(totalSortData);
			if(bResult)
				MessageLabel.Text = "保存成功！";
			else
				MessageLabel.Text = "保存失败！";
		}

		#region 其它方法
		//构造合并数据
		private TotalSortData ConstructTotalSortData()
		{
			// One HB_TotalSort row comes from the form and session, then one HB_TotalSortSon row
			// per selected firm. Example: three selected firms give one parent and three children;
			// none selected gives the parent alone.
			TotalSortData totalSortData = new TotalSortData();

			DataTable tableTotalSort = totalSortData.Tables["HB_TotalSort"];
			DataTable tableTotalSortSon = totalSortData.Tables["HB_TotalSortSon"];

			DataRow rowTotalSort = tableTotalSort.NewRow();

			rowTotalSort["TotalName"] = txtTotalSortName.Text;
			rowTotalSort["SampleID"] = txtSampleID.Value;
			rowTotalSort["OperFirmCode"] = GetSessionFirmCode();

			tableTotalSort.Rows.Add(rowTotalSort);

			String[,] strFirmData = this.TreeListSelect1.GetSelectedDataArray();
			
			// GetLength(0) counts the selected rows; column 0 holds the firm code and column 1 the
			// firm name.
			int RowCount=strFirmData.GetLength(0);
			
			for(int i = 0; i < RowCount; i ++)
			{
				DataRow rowTotalSortSon = tableTotalSortSon.NewRow();
				// Each child takes whatever ID the unsaved parent row holds at this point; that
				// value is what links the children to their parent in the data set passed to
				// InsertTotalSort.
				rowTotalSortSon["TotalID"] = rowTotalSort["ID"];
				rowTotalSortSon["FirmCode"] = strFirmData[i,0];
				rowTotalSortSon["FirmName"] = strFirmData[i,1];
				tableTotalSortSon.Rows.Add(rowTotalSortSon);
			}
			return totalSortData;
		}

		//获取session的FirmCode
		private String GetSessionFirmCode()
		{
			return  HBBBString.ToString(GetSessionStringValue(SESSION_FIRMCODE));		
		}
		#endregion
	}
}
