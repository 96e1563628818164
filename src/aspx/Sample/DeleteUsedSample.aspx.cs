/*
 * Lists the samples in use for the session's firm and lets the user delete one through an
 * image-button column of a TableCtlNoNavi grid. OnInit builds the grid columns on every request
 * and hooks ItemCommand. Page_Load refreshes the connection string each time but binds the list
 * only on the first request. ItemCommand reads the clicked row's hidden ID and stamp, deletes on
 * the Delete command and rebinds. Because the columns are added in OnInit, they are in place
 * before postback events are raised.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common;
using System.Resources;
using SELSARO.HBBB.Common.Resources ;
using SELSARO.HBBB.Web.modules.component ;

namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// DeleteUsedSample 的摘要说明。
	/// </summary>
	public class DeleteUsedSample : SELSARO.HBBB.Web.common.PageBase
	{

        protected System.Web.UI.WebControls.Label Label1;
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi UsedSampleList;
        /// <summary>
        /// Holds the loaded list only for binding within one request.
        /// </summary>
        private SampleAttribData sampleAttribData;

        private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
        /// <summary>
        /// Set in Page_Load on every request, postbacks included, because ItemCommand needs it
        /// after the page is posted back.
        /// </summary>
        private string strCnn = "";
	
        protected System.Web.UI.WebControls.Label lblMessage;

        private void Page_Load(object sender, System.EventArgs e)
        {
            strCnn = this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
            
			if(!IsPostBack)
            {
                SampleAttribSystem system = new SampleAttribSystem(strCnn);
                string firmID = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
                sampleAttribData = system.GetUsedSampleByFirmID(firmID);

                this.UsedSampleList.DataSource = sampleAttribData;
                this.UsedSampleList.DataMember	= "SampleAttrib";
                this.UsedSampleList.DataBind();
            
            }			

        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
            InitializeTable();
			this.FunctionCode = "DeleteUsedSample";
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

        private void InitializeTable()
        {
            // Routes clicks on the grid's row buttons to ItemCommand.
            this.UsedSampleList.OnItemCommandHandler += new TableCtlNoNavi.ItemCommandHandler(ItemCommand);

            TemplateColumn dataColumn;

            // The hidden columns keep each row's sample ID and stamp so that ItemCommand can read
            // them back by control ID.
            dataColumn = UsedSampleList.AddDataColumn("");
            dataColumn.Visible = false;
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SampleAttribID";

            dataColumn = UsedSampleList.AddDataColumn("");
            dataColumn.Visible = false;
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SampleAttribStamp";

            // The command name 'Delete' is the value ItemCommand compares against. The third
            // argument is warning text saying that the sample's data in all years is deleted and
            // cannot be recovered.
            dataColumn = UsedSampleList.AddImageButtonColumn(
                "../../../image/hbbb/table/delete.gif",
                resMgr.GetString("Content.UnapplySampleDelete"),
                "严重警告，此操作会删除所有年度中该样表的相关数据，且无法恢复！",
                "Delete");

            dataColumn = UsedSampleList.AddDataColumn(resMgr.GetString("Content.SampleHeaderName"));
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SName";

            // Code and label pairs alternate: the 12 entries form 6 pairs that map SType codes
            // such as Y to display text.
            String[] sampleTypes = new string[12] { "O", resMgr.GetString("Content.SampleTypeOnce"),
                                                      "Y", resMgr.GetString("Content.SampleTypeYear"),
                                                      "H", resMgr.GetString("Content.SampleTypeHalfYear"),
                                                      "S", resMgr.GetString("Content.SampleTypeSeason"), 
                                                      "M", resMgr.GetString("Content.SampleTypeMonth"),
                                                      "D", resMgr.GetString("Content.SampleTypeDay")};
            dataColumn = UsedSampleList.AddDataColumn(resMgr.GetString("Content.SampleHeaderType"), sampleTypes);
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SType";


            dataColumn = UsedSampleList.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "CreateTime";
            // Three pairs map the Apply codes F, T and U to the unused, used and ceased labels.
            String[] sampleApplyStates = new string[6] {"F", resMgr.GetString("Content.SampleStateUnUsed"), 
                                                           "T", resMgr.GetString("Content.SampleStateUsed"),
                                                           "U", resMgr.GetString("Content.SampleStateCease")};
            dataColumn = UsedSampleList.AddDataColumn(resMgr.GetString("Content.SampleHeaderApplyState"), sampleApplyStates);
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "Apply";

            //添加 IdentityColumn
            UsedSampleList.IdentityColumnCaption = "SampleAttribID";

        }

        /// <summary>
        /// Handles any row command: it reads the row's ID and stamp from the hidden labels, deletes
        /// only when the command is 'Delete', then reloads and rebinds the firm's used samples so
        /// the grid shows the result.
        /// </summary>
        private void ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            System.Web.UI.Control control = e.Item.FindControl("SampleAttribID");
            // GetInt converts the label text, and the stamp text is passed to DeleteUsedSample
            // together with the ID.
            int iSampleAttribID = HBBBString.GetInt(((Label)control).Text);

            control = e.Item.FindControl("SampleAttribStamp");
            String SampleAttribStamp = ((Label)control).Text;

            SampleAttribSystem system = new SampleAttribSystem(strCnn);
            //删除
            if (e.CommandName == "Delete" )
            {
                system.DeleteUsedSample(iSampleAttribID, SampleAttribStamp);
            }

            string firmID = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
            sampleAttribData = system.GetUsedSampleByFirmID(firmID);

            this.UsedSampleList.DataSource = sampleAttribData;
            this.UsedSampleList.DataMember	= "SampleAttrib";
            this.UsedSampleList.DataBind();
        }
	}
}
