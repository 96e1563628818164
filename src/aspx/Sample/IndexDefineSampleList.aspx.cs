/*
 * Lists the samples the session's firm can use and gives each row two buttons, which open the
 * basic-index and complex-index definition pages in new windows. OnInit sets the DefineIndex
 * function code, wires Page_Load and builds the columns on every request. Page_Load loads and
 * binds the list only on the first request. Both buttons act through client script alone, so the
 * grid has no server command handler.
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
	/// IndexDefineSampleList 的摘要说明。
	/// </summary>
	public class IndexDefineSampleList : SELSARO.HBBB.Web.common.PageBase
	{
        protected SELSARO.HBBB.Web.modules.component.TableCtlNoNavi IndexDefineSampleTable;

        private SampleAttribData sampleAttribData;

        private ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
        protected System.Web.UI.WebControls.Label Label2;
        private string strConn;
        private void Page_Load(object sender, System.EventArgs e)
        {
			if(!IsPostBack)
            {
                string firmCode = GetSessionStringValue(PageBase.SESSION_FIRMCODE);
                strConn	=	this.GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
                SampleAttribSystem sampleAttribSys = new SampleAttribSystem(strConn);
                // GetCanUsedSampleByFirmID decides which samples appear here, unlike the
                // used-sample and consolidation queries of the other list pages.
                sampleAttribData = sampleAttribSys.GetCanUsedSampleByFirmID(firmCode);
                this.IndexDefineSampleTable.DataSource = sampleAttribData;
                this.IndexDefineSampleTable.DataMember	= "SampleAttrib";
                this.IndexDefineSampleTable.DataBind();
            }			
        }
        private void InitializeTable()
         {
            TemplateColumn dataColumn =  IndexDefineSampleTable.AddDataColumn("");
            dataColumn.Visible = false;
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SampleAttribID";

            dataColumn = IndexDefineSampleTable.AddImageButtonColumn("../../../image/hbbb/control/BasicIndex.gif",
                resMgr.GetString("Content.DefineBasicIndex"),
                "IndexDefine");
            ImageButtonColumnTemplate iBColumn = ((ImageButtonColumnTemplate)dataColumn.ItemTemplate);
            iBColumn.EventName = "OnClick";
            // This page passes the ID as SampleID rather than SampleAttribID; the tokens name row
            // columns, and returning false stops the postback.
            iBColumn.ScriptBlock = "javascript:window.open('DefineBasicIndex.aspx?SampleID=%SampleAttribID%&SampleName=%SName%&SampleGUID=%SampleGuid%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;";

            // The complex-index button shares the command name and query keys with the basic-index
            // one, but its path goes through ../../aspx/Sample, while the basic-index path is
            // relative to this page.
            dataColumn = IndexDefineSampleTable.AddImageButtonColumn("../../../image/hbbb/control/ComplexIndex.gif",
                resMgr.GetString("Content.DefineComplexIndex"),
                "IndexDefine");
            ImageButtonColumnTemplate iBColumn2 = ((ImageButtonColumnTemplate)dataColumn.ItemTemplate);
            iBColumn2.EventName = "OnClick";
            iBColumn2.ScriptBlock = "javascript:window.open('../../aspx/Sample/DefineComplexIndex.aspx?SampleID=%SampleAttribID%&SampleName=%SName%&SampleGUID=%SampleGuid%','_blank','location=no,menubar=no,toolbar=no,resizable=yes');return false;";

            dataColumn = IndexDefineSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderName")); 
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SName";

            // Code and label pairs alternate: 12 entries form 6 pairs that map SType codes to
            // display text.
            String[] sampleTypes = new string[12] { "O", resMgr.GetString("Content.SampleTypeOnce"),
                                                      "Y", resMgr.GetString("Content.SampleTypeYear"),
                                                      "H", resMgr.GetString("Content.SampleTypeHalfYear"),
                                                      "S", resMgr.GetString("Content.SampleTypeSeason"), 
                                                      "M", resMgr.GetString("Content.SampleTypeMonth"),
                                                      "D", resMgr.GetString("Content.SampleTypeDay")};
            dataColumn = IndexDefineSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderType"), sampleTypes);
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "SType";

             dataColumn = IndexDefineSampleTable.AddDataColumn(resMgr.GetString("Content.SampleHeaderCreateDate"));
            ((DataColumnTemplate)dataColumn.ItemTemplate).BindColumnCaption = "CreateTime";

            //添加 IdentityColumn
            IndexDefineSampleTable.IdentityColumnCaption = "SampleAttribID";
         }



		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
            this.FunctionCode = "DefineIndex";
			// Here InitializeComponent only wires the Load handler; unlike the other list pages,
			// it sets no page ID.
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

            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
