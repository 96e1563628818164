/*
 * On first load, reads the ConsolidateSearchesParaInfo stored in session under
 * "ConsolidateSearchesParaInfo", fetches the result data set through IndexSearchesSystem, and
 * turns its first table into an XML string in the hidden field txtResultXmlData, with the totals
 * string in txtTotalDataString. The XML has a root whose first child, IndexData, lists the chosen
 * indicators, and whose second child, SampleData, holds one Data element per result row with an
 * Item for each indicator found among the table's columns. Time and VolveTime searches key each
 * Data by period from column 0; all other types key it by Version from column 1 and Sort from the
 * last column. Assistant-data entries tell the client whether there is a result and which
 * parameters were used.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

using Microsoft.Web.UI.WebControls;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Resources;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Web.common ;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.SystemFramework.UserException ;


using SELSARO.HBBB.Common.Interface.Index;


namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
	/// <summary>
	/// ConsolidateSearchesRpt 的摘要说明。
	/// </summary>
	public class ConsolidateSearchesRpt : SELSARO.HBBB.Web.common.PageBase
	{
		/// <summary>
		/// Error number passed to CommonException.FindErrorByNumber when the parameter block has no
		/// SampleID.
		/// </summary>
		const long ParaIsNullError = 1013;
		protected System.Web.UI.WebControls.Label lblFirmTitle;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList drpSearchesType;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtTotalDataString;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtResultXmlData;

		private String strConn;

		System.Resources.ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr ;

		private string YEAR_PERIOD = "";
		private string HALFYEAR_PERIOD = "";
		private string SEASON_PERIOD = "";
		private string MONTH_PERIOD = "";		
		private string DAY_PERIOD = "";

		/// <summary>
		/// Holds the data set only for this request; it is not kept across postbacks.
		/// </summary>
		private System.Data.DataSet resultData;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				strConn = (string)GetSessionStringValue(SESSION_ACCCONNSTR);
								
				YEAR_PERIOD = rm.GetString("Content.SampleTypeYear");
				HALFYEAR_PERIOD = rm.GetString("Content.SampleTypeHalfYear");
				SEASON_PERIOD = rm.GetString("Content.SampleTypeSeason");
				MONTH_PERIOD = rm.GetString("Content.SampleTypeMonth");
				DAY_PERIOD = rm.GetString("Content.SampleTypeDay");
				
                object resultPara = Session["ConsolidateSearchesParaInfo"] ;
				
				// The page depends on an earlier page having stored the parameter block in session
				// under this key before opening it.
				SearchesTypeEnum.ConsolidateSearchesParaInfo para = (SearchesTypeEnum.ConsolidateSearchesParaInfo)resultPara;
				string SampleID = HBBBString.ToString(para.SampleID);
				
				string SearchesTableName = para.SearchesTableName;
				string SearchesTypeName = para.SearchesTypeName;
				string FirmName = para.FirmName;

				// An empty SampleID stops the page with the error looked up by number 1013.
				if (SampleID == "" || SampleID.Equals(null))
				{
					CommonException e1 = new CommonException();
					e1.FindErrorByNumber(ParaIsNullError);
					throw e1;
				}
				
				lblFirmTitle.Text = SearchesTableName;
				//select the analyType item
				int analyTypeIndex = GetSearchesAnalyType(para.AnalyType);				
				this.drpSearchesType.Items[analyTypeIndex].Selected = true;
				//在Y对X的情况下,不允许改变分析类型
				if (para.ConsolidateSearchesType == SearchesTypeEnum.ConsolidateSearchesTypeEnum.Volve 
					|| para.ConsolidateSearchesType == SearchesTypeEnum.ConsolidateSearchesTypeEnum.VolveTime)
				{
					// Besides being disabled, the drop-down is greyed to RGB 213,213,213 so it
					// looks read-only.
					drpSearchesType.Enabled = false;
					drpSearchesType.BackColor = Color.FromArgb(213,213,213);
				}

				
				string strTotalData = "";

				//获取查询报表数据
				IndexSearchesSystem s = new IndexSearchesSystem(strConn) ;
				// strTotalData is filled by reference alongside the returned data set.
				resultData = s.GetConsolidateSearchesReslultData(SampleID,para, ref strTotalData);
				
				// A result counts only when there is at least one table and its first table has at
				// least one row. Otherwise HasResult is N, the hidden fields keep their empty
				// values and the analysis-type drop-down is disabled.
				if(resultData.Tables.Count > 0 && resultData.Tables[0].Rows.Count > 0)
				{
					//Xml String.
					string resultXmlData = GetResultXmlByDataAndPara(resultData, para);
				
					this.txtResultXmlData.Value = resultXmlData;

					//total datas string.
					this.txtTotalDataString.Value = strTotalData;
				
					//前台使用该值标志报表是否有数据
					SetAssistantData(("SearchesPara"),("HasResult"),("Y"));
				}
				else
				{
					SetAssistantData(("SearchesPara"),("HasResult"),("N"));						
					drpSearchesType.Enabled = false;
					drpSearchesType.BackColor = Color.FromArgb(213,213,213);
				}

				// These entries are written whether or not there was a result.
				SetAssistantData(("SearchesPara"),("XIsTotal"),para.XAxesIsTotal);
				SetAssistantData(("SearchesPara"),("YIsTotal"),para.YAxesIsTotal);

				SetAssistantData(("SearchesPara"),("SampleType"),para.SampleType);
				SetAssistantData(("SearchesPara"),("SearchesType"),SELSARO.HBBB.Common.Util.HBBBString.ToString(para.ConsolidateSearchesType));
				SetAssistantData(("SearchesPara"),("AnalyType"),SELSARO.HBBB.Common.Util.HBBBString.ToString(para.AnalyType));
				SetAssistantData(("SearchesPara"),("FormTitle"),SearchesTableName);
				SetAssistantData(("SearchesPara"),("SearchesTypeName"),SearchesTypeName);
				SetAssistantData(("SearchesPara"),("FirmName"),FirmName);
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
			this.drpSearchesType.SelectedIndexChanged += new System.EventHandler(this.drpSearchesType_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//获取查询分析类型
		private int GetSearchesAnalyType(SearchesTypeEnum.AnalyTypeEnum type)
		{
			if (type == SearchesTypeEnum.AnalyTypeEnum.Normal)
			{
				return 0;
			}
			else if(type == SearchesTypeEnum.AnalyTypeEnum.FixRate)
			{
				return 1;
			}
			else if (type == SearchesTypeEnum.AnalyTypeEnum.LoopRate)
			{
				return 2;
			}
			else
			{
				return 3;
			}
		}

		/// <summary>
		/// Time and VolveTime use the period-keyed builder; every other search type uses the
		/// version/sort builder. Each builder reloads the passed document from an empty root before
		/// filling it.
		/// </summary>
		private string GetResultXmlByDataAndPara(System.Data.DataSet data, SearchesTypeEnum.ConsolidateSearchesParaInfo para)
		{
			strConn = (string)GetSessionStringValue(SESSION_ACCCONNSTR);

			string resultXml = "";

			System.Xml.XmlDocument resultXmlDom = new XmlDocument();			

			if (para.ConsolidateSearchesType == SearchesTypeEnum.ConsolidateSearchesTypeEnum.VolveTime 
				|| para.ConsolidateSearchesType == SearchesTypeEnum.ConsolidateSearchesTypeEnum.Time)
			{
				resultXml = GetBySameSortSearchesResultXml(data,para,resultXmlDom);
			}
			else
			{	
				resultXml = GetBySpanSortSearchesResultXml(data, para, resultXmlDom);
				
			}
			return resultXml;
		}		

		private string GetBySameSortSearchesResultXml(System.Data.DataSet data, SearchesTypeEnum.ConsolidateSearchesParaInfo para, System.Xml.XmlDocument xmlDom)
		{
			strConn = (string)GetSessionStringValue(SESSION_ACCCONNSTR);

			string resultXml = "<root></root>";
			xmlDom.LoadXml(resultXml);

			string resultXmlStr = "<root></root>";
			xmlDom.LoadXml(resultXmlStr);

			// IndexData must be appended to the empty root before the data builder runs, because
			// that builder reads root.ChildNodes[0] as the indicator list.
			xmlDom = GetIndexDataXmlNodeString(para, xmlDom); 
						 
			xmlDom = GetBySampeSortSearchesResultDataXmlNode(data, xmlDom, para.SampleType);

			resultXml = xmlDom.InnerXml;
			
			return resultXml;
		}

		/// <summary>
		/// For each row, column 0 is the period, and HBBBDate.GetChinesePeriod turns it into a
		/// display name using the sample type. Each Index element's IndexValue is looked up in the
		/// alias-to-column dictionary. A match adds an Item with that name and the row's value, and
		/// an empty value is written as "0"; indicators with no matching column add no Item.
		/// Example: IndexValue "A" on column 3, in a row where that cell converts to "", gives Item
		/// Name="A" Value="0".
		/// </summary>
		private XmlDocument GetBySampeSortSearchesResultDataXmlNode(System.Data.DataSet data, System.Xml.XmlDocument xmlResultDom, string sampleType)
		{
			string period;
			string periodName;

					
			int columnIndex = 0;
			string columnName;
			string columnValue;	
		
			DataTable dataTable = data.Tables[0];

			System.Collections.Specialized.StringDictionary stringDictionary = GetAliasToColumnDictionary(dataTable);
			XmlNode root = xmlResultDom.DocumentElement;
			XmlNode dataNode = xmlResultDom.CreateElement("SampleData");
			// This is the IndexData element, because it was the first child appended to a fresh
			// root.
			XmlNode indexDataNode = root.ChildNodes[0];
			for (int i=0; i<dataTable.Rows.Count; i++)
			{
				DataRow row = dataTable.Rows[i];

				period = HBBBString.ToString(row[0]);
				periodName = HBBBDate.GetChinesePeriod(period, sampleType);
				XmlNode item = xmlResultDom.CreateElement("Data");
				
				XmlAttribute periodValue = xmlResultDom.CreateAttribute("Period");
				periodValue.Value = period ;

				XmlAttribute periodNameValue = xmlResultDom.CreateAttribute("Name");
				periodNameValue.Value = periodName ;

				item.Attributes.Append(periodValue);
				item.Attributes.Append(periodNameValue);

				for (int j=0; j<indexDataNode.ChildNodes.Count; j++)
				{
					// Attributes[0] is IndexValue because GetIndexDataXmlNodeString appends it
					// before IndexName.
					columnName = indexDataNode.ChildNodes[j].Attributes[0].Value;	
					
					
					// StringDictionary stores keys in lowercase, so this lookup ignores case.
					if (stringDictionary.ContainsKey(columnName))
					{
						columnIndex = HBBBString.ToInt(stringDictionary[columnName]);
						columnValue = HBBBString.ToString(row[columnIndex]);
						if (columnValue == "")
						{
							columnValue = "0";
						}
						XmlNode childItem = xmlResultDom.CreateElement("Item");
						XmlAttribute attributeName = xmlResultDom.CreateAttribute("Name");
						attributeName.Value = columnName ;
						XmlAttribute attributeValue = xmlResultDom.CreateAttribute("Value");
						attributeValue.Value = columnValue;

						childItem.Attributes.Append(attributeName);
						childItem.Attributes.Append(attributeValue);

						item.AppendChild(childItem);
					
					}
					
				}
				dataNode.AppendChild(item);				
			}
			
			// SampleData is appended after all rows are built, which makes it the root's second
			// child after IndexData.
			root.AppendChild(dataNode);
			
			return xmlResultDom;
		}

		private string GetBySpanSortSearchesResultXml(System.Data.DataSet data, SearchesTypeEnum.ConsolidateSearchesParaInfo para, System.Xml.XmlDocument xmlDom)
		{
			string resultXml = "<root></root>";
			xmlDom.LoadXml(resultXml);

			xmlDom.LoadXml (resultXml);

			xmlDom = GetIndexDataXmlNodeString(para, xmlDom); 
						 
			xmlDom = GetBySpanSortSearchesResultDataXmlNode(data, xmlDom, para.SampleType);

			resultXml = xmlDom.InnerXml;
			
			return resultXml;
			
		}

		/// <summary>
		/// Works like the period builder, but each Data takes Version from column 1 and Sort from
		/// the last column. Example: with 6 columns, Sort comes from column 5, and only columns 2
		/// to 4 can match indicators.
		/// </summary>
		private XmlDocument GetBySpanSortSearchesResultDataXmlNode(System.Data.DataSet data, System.Xml.XmlDocument xmlResultDom, string sampleType)
		{
			string sortValue;
			string sortName;			
			
			int columnIndex = 0;
			string columnName;
			string columnValue;	
		
			DataTable dataTable = data.Tables[0];
			int sortColumnIndex = dataTable.Columns.Count - 1;

			System.Collections.Specialized.StringDictionary stringDictionary = GetAliasToColumnDictionary(dataTable);
			XmlNode root = xmlResultDom.DocumentElement;
			XmlNode dataNode = xmlResultDom.CreateElement("SampleData");
			XmlNode indexDataNode = root.ChildNodes[0];
			for (int i=0; i<dataTable.Rows.Count; i++)
			{
				DataRow row = dataTable.Rows[i];
				sortValue = HBBBString.ToString(row[sortColumnIndex]);
				
				XmlNode item = xmlResultDom.CreateElement("Data");

				XmlAttribute periodValue = xmlResultDom.CreateAttribute("Version");
				periodValue.Value = HBBBString.ToString(row[1]) ;

				XmlAttribute sortNameValue = xmlResultDom.CreateAttribute("Sort");
				sortNameValue.Value = sortValue ;

				item.Attributes.Append(periodValue);
				item.Attributes.Append(sortNameValue);

				for (int j=0; j<indexDataNode.ChildNodes.Count; j++)
				{
					columnName = indexDataNode.ChildNodes[j].Attributes[0].Value;	
					
					
					if (stringDictionary.ContainsKey(columnName))
					{
						columnIndex = HBBBString.ToInt(stringDictionary[columnName]);
						columnValue = HBBBString.ToString(row[columnIndex]);
						if (columnValue == "")
						{
							columnValue = "0";
						}
						XmlNode childItem = xmlResultDom.CreateElement("Item");
						XmlAttribute attributeName = xmlResultDom.CreateAttribute("Name");
						attributeName.Value = columnName ;
						XmlAttribute attributeValue = xmlResultDom.CreateAttribute("Value");
						attributeValue.Value = columnValue;

						childItem.Attributes.Append(attributeName);
						childItem.Attributes.Append(attributeValue);

						item.AppendChild(childItem);
					
					}
					
				}
				dataNode.AppendChild(item);				
			}
			
			root.AppendChild(dataNode);
			
			return xmlResultDom;
		}
		
		/// <summary>
		/// Every row of para.IndexArray becomes an Index element with IndexValue from column 0 and
		/// IndexName from column 3; no other array columns are read here. The same document is
		/// returned, with IndexData appended under its root.
		/// </summary>
		private System.Xml.XmlDocument GetIndexDataXmlNodeString(SELSARO.HBBB.Common.Enum.SearchesTypeEnum.ConsolidateSearchesParaInfo para,
			System.Xml.XmlDocument xmlDom)
		{
			//得到可选指标结构XmlDom
			string[,] indexArray = para.IndexArray;
			System.Xml.XmlElement node = xmlDom.CreateElement("IndexData");
			System.Xml.XmlNode newNode = xmlDom.DocumentElement.AppendChild(node);

			for (int i = 0; i < indexArray.GetLength(0); i ++)
			{
				
				System.Xml.XmlNode newChild = xmlDom.CreateElement("Index");
				System.Xml.XmlAttribute newAttr = xmlDom.CreateAttribute("IndexValue");
				newAttr.Value = indexArray[i,0];
				newChild.Attributes.Append(newAttr);

				System.Xml.XmlAttribute newAttrName = xmlDom.CreateAttribute("IndexName");
				newAttrName.Value = indexArray[i,3];
				newChild.Attributes.Append(newAttrName);

				newNode.AppendChild(newChild);
				
			}

			return xmlDom;

		}


		#region Other Function

		/// <summary>
		/// Maps each column name to its position as a string, for columns 2 through Count-2, so the
		/// first two columns and the last column are never indicator columns. Example: columns P,
		/// V, a, b, S give a to "2" and b to "3". Because keys are case-insensitive, names
		/// differing only in case keep the later position.
		/// </summary>
		private System.Collections.Specialized.StringDictionary GetAliasToColumnDictionary(DataTable table)
		{
			string aliasName;
			System.Collections.Specialized.StringDictionary stringDictionary = new System.Collections.Specialized.StringDictionary();
			for (int i=2; i<table.Columns.Count-1; i++)
			{
				aliasName = HBBBString.ToString(table.Columns[i].ColumnName);
				if (stringDictionary.ContainsKey(aliasName))
				{
					stringDictionary[aliasName] = i.ToString();
				}
				else
				{
					stringDictionary.Add(aliasName, i.ToString());
				}
			}

			return stringDictionary;
		}

		
		#endregion

		/// <summary>
		/// Position 1 stores FixRate and position 2 stores LoopRate. Every other position,
		/// including 3, stores Normal, unlike GetSearchesAnalyType, which maps other types to
		/// position 3.
		/// </summary>
		private void drpSearchesType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.drpSearchesType.SelectedIndex == 1)
				SetAssistantData(("SearchesPara"),("AnalyType"),"FixRate") ;
			else if (this.drpSearchesType.SelectedIndex == 2)
				SetAssistantData(("SearchesPara"),("AnalyType"),"LoopRate") ;
			else
				SetAssistantData(("SearchesPara"),("AnalyType"),"Normal") ;
		}
	}
}
