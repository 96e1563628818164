/*
 * Lists the report templates available to the logged-in company in a grid, switching by a dropdown
 * between templates the company assigned itself and templates handed down to it. OnInit builds the
 * grid's six columns on every request, before base.OnInit runs. GetInitializeData fills the grid
 * on the first load and again whenever the dropdown changes on a postback. The self-assigned list
 * comes ready-made from SampleAssignSystem, while devolved templates are copied row by row from a
 * SampleAttrib table into the same SampleAssignStat table. The session key "IsDevolve" records
 * which of the two sources is currently shown.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SELSARO.HBBB.Web.modules.component;

using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Web.common;

namespace SELSARO.HBBB.Web.aspx.Report
{
	/// <summary>
	/// SampleStateList 的摘要说明。
	/// </summary>
	public class SampleStateList : SELSARO.HBBB.Web.common.PageBase
    {
        #region 静态栏位
        /// <summary>
        /// 各栏位标题
        /// </summary>
        private const string SAMPLECLASS = "样表类别";
        /// <summary>
        /// Display texts for the period codes Y, H, S, M and D held in the SType field; the grid's
        /// category column maps each code to one of these.
        /// </summary>
        private const string YEAR = "年报";
        private const string HERFYEAR = "半年报";
        private const string SEASON = "季报";
        private const string MONTH = "月报";
        private const string DAY = "日报";
        /// <summary>
        /// Header texts for the name column and the owning-company column.
        /// </summary>
        private const string SAMPLENAME = "样表名";
        private const string CREATEFIRMNAME = "所属公司名";
        #endregion
        protected System.Web.UI.WebControls.Label Lab1;
        /// <summary>
        /// Grid whose columns are created in InitializeTable and whose rows come from the
        /// SampleAssignStat table.
        /// </summary>
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UC_FirmSelfSampleList;
        /// <summary>
        /// Source selector: the value "1" shows self-assigned templates, and any other value shows
        /// devolved ones.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList DDLSampleFrom;
        protected System.Web.UI.WebControls.Label Label1;

		/// <summary>
		/// On postbacks this does no loading; the dropdown's change handler rebinds instead.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Runs after OnInit, so for the rest of the request this value replaces the one set
            // there.
            FunctionCode="SampleList";
            if ( !IsPostBack )
			{
				GetInitializeData();
			}
		}

		
		/// <summary>
		/// 数据装载事件
		/// </summary>
		private void GetInitializeData()
		{
            //初始化数据对象
            SELSARO.HBBB.Common.Data.SampleAssignStatData data = new SELSARO.HBBB.Common.Data.SampleAssignStatData();

            //初始化数据对象取得公司Code
            string sFirmCode = GetSessionStringValue(SESSION_FIRMCODE);

            // Only the exact value "1" takes this branch, so an empty or unexpected selection is
            // treated as the devolved list.
            if( this.DDLSampleFrom.SelectedValue.Equals("1") )
            {
                // "0" marks that the grid holds self-assigned templates; the other branch stores
                // "1".
                Session.Add("IsDevolve","0");
                // 初始化样表分配系统
                SELSARO.HBBB.BusinessFacade.SampleAssignSystem system = 
                    new SELSARO.HBBB.BusinessFacade.SampleAssignSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                //取得公司自己制定的样表列表、即公司下发的样表
                data = system.RetrieveSampleStatList( sFirmCode );
                // Index 3 is the fourth column added in InitializeTable, the owning company name,
                // which is hidden for self-assigned templates (removing it would leave the grid's
                // saved column state shorter than the columns rebuilt on the next postback).
                UC_FirmSelfSampleList.Columns[3].Visible = false;
            }
            else
            {
                // The owner column is shown here because devolved templates come from other
                // companies.
                Session.Add("IsDevolve","1");
                UC_FirmSelfSampleList.Columns[3].Visible = true;
                SELSARO.HBBB.BusinessFacade.DevolveSystem DevolveSystemFacade=new SELSARO.HBBB.BusinessFacade.DevolveSystem(GetSessionStringValue(PageBase.SESSION_ACCCONNSTR));
                // The devolved list has a different shape (SampleAttrib), so its rows are copied
                // field by field into the empty SampleAssignStat table created above.
                SELSARO.HBBB.Common.Data.SampleAttribData workData=DevolveSystemFacade.GetDevolveSampleListByFirmCode( sFirmCode );
                DataTable dt=workData.Tables["SampleAttrib"];
                for(int i=0; i<dt.Rows.Count; i++)
                {
                    // NewRow gives a row with the SampleAssignStat schema, and the row is added
                    // only after all five fields are set.
                    DataRow row = data.Tables["SampleAssignStat"].NewRow();
                    // SampleAttribID becomes SampleID, which is the grid's identity column;
                    // Convert.ToInt32 throws if the source value is DBNull or not numeric.
                    row["SampleID"] = Convert.ToInt32(dt.Rows[i]["SampleAttribID"]);
                    row["SName"] = Convert.ToString(dt.Rows[i]["SName"]);
                    row["SType"] = Convert.ToString(dt.Rows[i]["SType"]);
                    // The creating company's name fills the owner column (index 3), and
                    // Convert.ToString turns DBNull into an empty string.
                    row["Hypo_FirmName"] = Convert.ToString(dt.Rows[i]["CreateFirmName"]);
                    // The firm code is kept so the link column can carry it together with
                    // SampleID.
                    row["Hypo_FirmCode"] = Convert.ToString(dt.Rows[i]["FirmCode"]);
                    data.Tables["SampleAssignStat"].Rows.Add(row);
                }
            }
            // The same binding serves both branches because both leave their rows in the
            // SampleAssignStat table.
            UC_FirmSelfSampleList.DataSource = data;
            UC_FirmSelfSampleList.DataMember = "SampleAssignStat";
            UC_FirmSelfSampleList.DataBind();
		}

		/// <summary>
		/// 初始化列表表格
		/// </summary>
		private void InitializeTable()
		{
			// 设置连结列
			TemplateColumn templateColum
				= UC_FirmSelfSampleList.AddHyperLinkColumn("../../aspx/Report/ReportStateList.aspx","../../../Image/hbbb/Table/manage.gif","管理状态");
			// The cast relies on AddHyperLinkColumn returning a column whose item template is a
			// HyperLinkColumnTemplate, and it throws otherwise.
			HyperLinkColumnTemplate linkTemplate
				= (HyperLinkColumnTemplate) templateColum.ItemTemplate;
			// Names the two row fields the link column is keyed on; both must exist in the bound
			// table, which is why both are filled in the devolved branch.
			linkTemplate.IdentityColumnCaptions = new string[] {"SampleID","Hypo_FirmCode"};

			// 设置文本列
			templateColum = UC_FirmSelfSampleList.AddDataColumn(SAMPLENAME);
			((DataColumnTemplate)templateColum.ItemTemplate).BindColumnCaption = "SName";

			// 设置下拉列表列
			templateColum = UC_FirmSelfSampleList.AddDataColumn(SAMPLECLASS, new string[] {"Y",YEAR, "H",HERFYEAR, "S",SEASON, "M",MONTH, "D",DAY});
			((DataColumnTemplate)templateColum.ItemTemplate).BindColumnCaption = "SType";

			// 设置文本列
			templateColum = UC_FirmSelfSampleList.AddDataColumn(CREATEFIRMNAME);
			((DataColumnTemplate)templateColum.ItemTemplate).BindColumnCaption = "Hypo_FirmName";
				
			// 设置文本列
			templateColum = UC_FirmSelfSampleList.AddDataColumn("");
			((DataColumnTemplate)templateColum.ItemTemplate).BindColumnCaption = "SampleID";
			// SampleID is bound but hidden so the row value is available without being displayed.
			templateColum.Visible = false;
			// 设置文本列 公司编码
			templateColum = UC_FirmSelfSampleList.AddDataColumn("");
			((DataColumnTemplate)templateColum.ItemTemplate).BindColumnCaption = "Hypo_FirmCode";
			// The firm code column is hidden as well; it is the sixth column, after the SampleID
			// column.
			templateColum.Visible = false;
			//Identity 设为 SampleID
			UC_FirmSelfSampleList.IdentityColumnCaption = "SampleID";
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// The columns are added here on every request, including postbacks, so the grid has the
        /// same column set each time, and the index 3 used in GetInitializeData stays valid.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //

            FunctionCode = "SampleStateList";

            // Handlers for Load and the dropdown are attached before base.OnInit, so they are in
            // place for this request.
            InitializeComponent();

            //初始化表格对象
            InitializeTable();

            base.OnInit(e);
        }
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DDLSampleFrom.SelectedIndexChanged += new EventHandler(this.DDLSampleFrom_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// On a postback Page_Load skips loading, so this handler is what rebinds the grid and
		/// resets the owner column's visibility for the new selection.
		/// </summary>
		private void DDLSampleFrom_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GetInitializeData();
		}

    }
}
