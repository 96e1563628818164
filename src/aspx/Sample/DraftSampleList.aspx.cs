/*
 * Lists the samples the session's firm can consolidate and gives each row a button that opens the
 * draft definition page for that sample in a new window. OnInit sets the function code, wires
 * Page_Load and builds the grid columns on every request. Page_Load fetches and binds the list
 * only on the first request. The button works through client script alone, so no command handler
 * is attached here.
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
using SELSARO.HBBB.Web.modules.component ;
using System.Resources;
using SELSARO.HBBB.Common.Resources ;

namespace SELSARO.HBBB.Web.aspx.Sample
{
	/// <summary>
	/// DraftSampleList 的摘要说明。
	/// </summary>
	public class DraftSampleList : SELSARO.HBBB.Web.common.PageBase
	{
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi DraftSampleTable;

        private SampleAttribData sampleAttribData;

        private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.WebControls.Label Label2;
        private string strConn;

        private void Page_Load(object sender, System.EventArgs e)
        {
			if(!IsPostBack)
            {
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
                // The connection string is fetched only on the first request, the one place where
                // it is used.
                strConn =  this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
                SampleEditSystem sampleEditSys = new SampleEditSystem(strConn);
                sampleAttribData = sampleEditSys.GetCanConsolidationSampleList(firmCode);
                this.DraftSampleTable.DataSource = sampleAttribData;
                this.DraftSampleTable.DataMember	= "SampleAttrib";
                this.DraftSampleTable.DataBind();
            }			
        }
        private void InitializeTable()
         {
            // Hidden column that keeps each row's sample ID, which is also the grid's identity
            // column.
            TemplateColumn dataColumn =  DraftSampleTable.AddDataColumn("");
            dataColumn.Visible = false;
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SampleAttribID";

            dataColumn = DraftSampleTable.AddImageButtonColumn("../../../image/hbbb/table/DefineDraft.gif",
                                                                resMgr.GetString("Content.DefineSampleDraft"),
                                                                "DefineDraft");
            ImageButtonColumnTemplate iBColumn = ((ImageButtonColumnTemplate)dataColumn.ItemTemplate);
            iBColumn.EventName = "OnClick";
            // The %SampleAttribID%, %SName% and %SampleGuid% tokens name row columns and are sent
            // as the SampleAttribID, SampleName and SampleGUID parameters that
            // DefineSampleDraft.aspx reads, so renaming either side breaks the link. Returning
            // false keeps the click from posting the page back.
            iBColumn.ScriptBlock = "javascript:window.open('../../aspx/Sample/DefineSampleDraft.aspx?SampleAttribID=%SampleAttribID%&SampleName=%SName%&SampleGUID=%SampleGuid%','_blank','fullscreen=0,location=no,menubar=no,toolbar=no,resizable=yes');return false;";
            dataColumn = DraftSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderName")); 
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SName";

            // Code and label pairs alternate: 12 entries form 6 pairs that map SType codes to
            // display text.
            String[] sampleTypes = new string[12] { "O", resMgr.GetString("Content.SampleTypeOnce"),
                                                      "Y", resMgr.GetString("Content.SampleTypeYear"),
                                                      "H", resMgr.GetString("Content.SampleTypeHalfYear"),
                                                      "S", resMgr.GetString("Content.SampleTypeSeason"), 
                                                      "M", resMgr.GetString("Content.SampleTypeMonth"),
                                                      "D", resMgr.GetString("Content.SampleTypeDay")};
            dataColumn = DraftSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderType"), sampleTypes);
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SType";

             dataColumn = DraftSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "CreateTime";

            //添加 IdentityColumn
            DraftSampleTable.IdentityColumnCaption = "SampleAttribID";
         }



		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this.FunctionCode = "DraftSampleList";
			InitializeComponent();
            InitializeTable();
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
