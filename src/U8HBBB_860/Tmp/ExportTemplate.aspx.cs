/*
 * Development helper page that writes a chosen sample's settings into one XML file. On each
 * request it loads the samples usable by the session firm; on first load it binds them to a
 * dropdown, preselects the sampleID from the query string and shows the sample's type name. The
 * export button gathers sample edit data, draft definitions, all consolidation items and
 * elimination relations, and wraps each DataSet's XML in its own element under one root. It saves
 * the result to the path named by the TemplateExportFile app setting and reports success or
 * failure in Label3.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

using SELSARO.HBBB.Common;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.SystemFramework;
using SELSARO.HBBB.WebControls;

namespace U8HBBB_860.Tmp
{
	/// <summary>
	/// 导出模板，用于辅助开发时生成初始模板设置文件
	/// </summary>
	public class ExportTemplate : SELSARO.HBBB.Web.common.PageBase
	{
		protected System.Web.UI.WebControls.DropDownList drpSample;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblSampleType;
		protected System.Web.UI.WebControls.Button Btn_Export;
		protected System.Web.UI.WebControls.Label Label3;
		private SampleAttribData sData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loaded on postbacks too, because the selection handler reads type codes from sData
			// by the dropdown's index.
			sData = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR)).GetCanUsedSampleByFirmID(GetSessionStringValue(SESSION_FIRMCODE));

			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				myInitialize();
			}
		}

		private void myInitialize()
		{
			// 初始化样式列表
			drpSample.Items.Clear();
			drpSample.DataSource = sData;
			drpSample.DataTextField = "SName";
			drpSample.DataValueField = "SampleAttribID";
			// Row positions in the SampleAttrib table are taken to match item positions in the
			// dropdown; both type lookups below depend on that alignment.
			drpSample.DataBind();
			
			// 如果存在QueryString的sampleID，则设置下拉列表为那个式样
			if(Request.QueryString["sampleID"] != null)
			{
				string sampleID = Request.QueryString["sampleID"] ;
				//因为作为选择项的样式列表中的sampleID也是按序generate的，所以与sortOrder并不完全一致
				for(int i=drpSample.Items.Count-1;i>=0;i--)
				{
					if(drpSample.Items[i].Value.Equals(sampleID))
					{
						drpSample.SelectedIndex = i;
					}
				}			
			}
			
			// 显示式样类型
			if( drpSample.SelectedIndex > -1 )
			{
				
				string type = sData.Tables["SampleAttrib"].Rows[drpSample.SelectedIndex]["SType"].ToString();
				//用SampleAttribEnum来获取实际的类型字符串
				lblSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(type));
			}
		}

		#region Web 窗体设计器生成的代码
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
			this.drpSample.SelectedIndexChanged += new System.EventHandler(this.drpSample_SelectedIndexChanged);
			this.Btn_Export.Click += new System.EventHandler(this.Btn_Export_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Btn_Export_Click(object sender, System.EventArgs e)
		{
			//获取选择项的ID
			string s_sampleID = drpSample.SelectedValue;
			int sampleID = HBBBString.GetInt(s_sampleID);
			string firmCode = HBBBString.ToString( GetSessionStringValue(SESSION_FIRMCODE) );

			SampleEditSystem  sampleEditSys = new SampleEditSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleEditData    wsampleEditData;
			
			SampleAttribSystem  sampleAttribSys = new SampleAttribSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			SampleAttribData    wsampleAttribData;
			
			DefineDraftSystem  defineDraftSys = new DefineDraftSystem(GetSessionStringValue(SESSION_ACCCONNSTR));
			DefineDraftData    wdefineDraftData;

			ConsolidateItemSystem  consolidateItemSys = new ConsolidateItemSystem(firmCode,GetSessionStringValue(SESSION_ACCCONNSTR));
			ConsolidateItemData    wconsolidateItemData;

			EliminationRelateSystem eliminationRelateSys = new EliminationRelateSystem(firmCode,GetSessionStringValue(SESSION_ACCCONNSTR));
			EliminationRelateData   weliminationRelateData;

			wsampleEditData   = sampleEditSys.GetSampleEditData(sampleID);
			wsampleAttribData = sampleAttribSys.GetSampleAttribByID(sampleID);
			wdefineDraftData  = defineDraftSys.GetSampleDefinedDraftDataBySampleID(sampleID);
			wconsolidateItemData = consolidateItemSys.RetrieveAllConsolidateItemList();
			weliminationRelateData = eliminationRelateSys.RetrieveERListForExport();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<root></root>");
			try
			{
				// FirstChild is the root element loaded above, since the document has no
				// declaration before it.
				XmlNode root = doc.FirstChild;
				XmlNode element;

				element = doc.CreateElement("SampleEditData");
				// GetXml yields the DataSet's own root element, so each section nests a complete
				// DataSet document.
				element.InnerXml = wsampleEditData.GetXml();
				root.AppendChild(element);

				element = doc.CreateElement("DraftDefineData");
				element.InnerXml = wdefineDraftData.GetXml();
				root.AppendChild(element);

				element = doc.CreateElement("ConsolidateItem");
				element.InnerXml = wconsolidateItemData.GetXml();
				root.AppendChild(element);

				element = doc.CreateElement("EliminationRelate");
				element.InnerXml = weliminationRelateData.GetXml();
				root.AppendChild(element);

				// The path is relative to the application root and an existing file there is
				// overwritten, written as UTF-8.
				XmlWriter w = new XmlTextWriter(Server.MapPath("~/" + System.Configuration.ConfigurationManager.AppSettings["TemplateExportFile"]),System.Text.Encoding.UTF8);
			
				doc.WriteTo(w);				
				w.Close();
			}
			catch(Exception)
			{
				// Only failures while building or writing the document land here; the data fetches
				// above run outside the try, so their exceptions propagate.
				Label3.Text = "导出失败，请重新进行相关操作";
				return;
			}

			Label3.Text = "导出成功";

		}

		private void drpSample_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			// SelectedIndex is used as the row index into SampleAttrib, relying on the same
			// alignment as the initial binding.
			string type = sData.Tables["SampleAttrib"].Rows[drpSample.SelectedIndex]["SType"].ToString();
			//用SampleAttribEnum来获取实际的类型字符串
			lblSampleType.Text = SampleAttribEnum.GetAttribTypeName(SampleAttribEnum.FindAttribTypeEnum(type));

		}

	}
}
