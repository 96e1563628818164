/*
 * Builds the chart data for a statistics page from search parameters held in session. On the first
 * request only, Page_Load hands the parameters to IndexSearchesSystem, and the returned DataSet is
 * turned into an XML string kept in a hidden field. Summary text goes into a second hidden field,
 * and parameter flags are stored through SetAssistantData. GetResultXmlByDataAndPara picks one of
 * three builders by IndexSearchesType. Each builder loads a root element, appends lists of
 * periods, indexes and/or firms, and then appends a SampleData section that finds its labels in
 * those lists by child position. A later change of the dropdown only rewrites the stored AnalyType
 * entry.
 */
namespace SELSARO.HBBB.Web.aspx.IndexSearches {
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Resources;
	using SELSARO.HBBB.Common.Resources;
	using SELSARO.HBBB.Common.Util;
	using SELSARO.HBBB.Web.common;
	using SELSARO.HBBB.Common.DS;
	using System.Xml;
	using System.Collections.Specialized;
	using SELSARO.HBBB.Common.Enum;
	using SELSARO.HBBB.BusinessFacade;
	using System.Text;
	using SELSARO.HBBB.Common;
	using SELSARO.HBBB.SystemFramework.UserException;

	/// <summary>
	///	矩阵统计
	/// </summary>
	public class IndexSearchesRpt : PageBase {

		#region 声明变量


		#region 资源文件


		///<summary>
		///资源文件
		///</summary>
		ResourceManager rm = HBBBResources.HBBBRes().HBBBResMgr;

		#endregion

		#region Web 窗体设计器生成的代码

		/// <summary>
		/// Sets FunctionCode before InitializeComponent and base.OnInit, so the value is already
		/// set when the base page's OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			FunctionCode = "IndexSearches";
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() {
			this.drpSearchesType.SelectedIndexChanged += new System.EventHandler(this.drpSearchesType_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		protected System.Web.UI.WebControls.Label lblFirmTitle;
		///<summary>
		///"计算方法"IBUT标记
		///</summary>
		protected System.Web.UI.WebControls.DropDownList drpSearchesType;
		protected System.Web.UI.WebControls.Label Label1;
		///<summary>
		///表单
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtTotalDataString;
		///<summary>
		///表单
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtResultXmlData;

		/// <summary>
		/// Connection string read from session in Page_Load and reassigned by each XML builder.
		/// </summary>
		string strConn;

		//显示提示
		private string YEAR_PERIOD  = "";

		private string HALFYEAR_PERIOD  = "";

		private string SEASON_PERIOD  = "";

		private string MONTH_PERIOD  = "";

		private string DAY_PERIOD  ="";

		/// <summary>
		/// Result set of the business call, filled only on the first, non-postback request.
		/// </summary>
		DataSet resultData;
		
		//统计结果
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// All work runs on the first request only. On a postback the hidden fields are posted
			// back with their values and the rendered XML is not rebuilt.
			if (!IsPostBack)
			{
				strConn=GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
					
				YEAR_PERIOD   =rm.GetString ("Content.SampleTypeYear");
				HALFYEAR_PERIOD  =rm.GetString ("Content.SampleTypeHalfYear");
				SEASON_PERIOD =rm.GetString ("Content.SampleTypeSeason");
				MONTH_PERIOD =rm.GetString ("Content.SampleTypeMonth");
				DAY_PERIOD =rm.GetString ("Content.SampleTypeDay");

				//获取统计参数
				Object ds=Session["IndexSearchesParaInfo"];

					
				// The new instance is replaced at once by the session value. A session value of
				// any other type makes the cast throw InvalidCastException.
				SearchesTypeEnum.IndexSearchesParaInfo para=new SearchesTypeEnum.IndexSearchesParaInfo();
				para=(SearchesTypeEnum.IndexSearchesParaInfo)ds;

				string strCatalog=HBBBString.ToString(para.SampleID);
				string strTableName=para.SearchesTableName;
				string strTitle=para.SearchesTypeName;

				//参数校验
				if(strCatalog.Equals("") || strCatalog.Equals(null))
				{
					// Raised when SampleID converts to an empty string, with the message text
					// taken from the resource file.
					CommonException testException=new CommonException();
					testException.ErrorCause=rm.GetString("Error.ParaIsNull");
					throw testException;
				}

				lblFirmTitle.Text=strTableName;

				//设置计算方法显示
				int index=GetSearchesAnalyType(para.AnalyType);
				// Selects the item at the index from GetSearchesAnalyType. For any analysis type
				// other than the three named there, Items[3] must exist.
				drpSearchesType.Items[index].Selected=true;

					#region 设置计算方法不可用
					// These four search types are also the ones GetResultXmlByDataAndPara sends to
					// the time-comparison layout. For them the calculation method is fixed, so the
					// dropdown is disabled and greyed.
					if(para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.TimerSearches
						|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmCountContrast
						|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmMulRangeContrast
						|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmRangeContrast)
					{
						this.drpSearchesType.Enabled=false;
						this.drpSearchesType.BackColor=Color.FromArgb (213,213,213);
					}
						
					#endregion

				string resultInfo="";

				// resultInfo is filled by reference with the summary text that ends up in
				// txtTotalDataString.
				resultData=new IndexSearchesSystem(strConn).GetIndexSearchesReslultData(strCatalog,para,ref resultInfo);
					
				// XML is built only when the first table has rows. Otherwise HasResult is "N" and
				// the dropdown is locked as well.
				if(resultData.Tables.Count>0 && resultData.Tables[0].Rows.Count>0)
				{
					//获取统计XML
					string strXmlData=GetResultXmlByDataAndPara(resultData,para);
					txtResultXmlData.Value=strXmlData;
					txtTotalDataString.Value=resultInfo;

					//设置数据存在
					SetAssistantData("SearchesPara","HasResult","Y");
				}
				else
				{
					SetAssistantData("SearchesPara","HasResult","N");
					this.drpSearchesType.Enabled=false;
					this.drpSearchesType.BackColor=Color.FromArgb (213,213,213);
				}

				//数据存到助手
				SetAssistantData("SearchesPara","XIsTotal",para.XAxesIsTotal);
				SetAssistantData("SearchesPara","YIsTotal",para.YAxesIsTotal);
				SetAssistantData("SearchesPara","SampleType",para.SampleType);
				SetAssistantData("SearchesPara","SearchesType",HBBBString.ToString(para.IndexSearchesType));//查找类型
				SetAssistantData("SearchesPara","AnalyType",HBBBString.ToString(para.AnalyType));
				SetAssistantData("SearchesPara","FormTitle",strTableName);
				SetAssistantData("SearchesPara","SearchesTypeName",strTitle);

			}
		}


		/// <summary>
		/// Maps the analysis type to a dropdown position: Normal 0, FixRate 1, LoopRate 2, and
		/// every other value 3.
		/// </summary>
		private int GetSearchesAnalyType(SearchesTypeEnum.AnalyTypeEnum type)
		{
			if(type==SearchesTypeEnum.AnalyTypeEnum.Normal)
			{
				return 0;
			}

			if(type==SearchesTypeEnum.AnalyTypeEnum.FixRate)
			{
				return 1;
			}

			if(type==SearchesTypeEnum.AnalyTypeEnum.LoopRate)
			{
				return 2;
			}

			return 3;
		}

		/// <summary>
		/// Gives the same strings that drpSearchesType_SelectedIndexChanged stores for AnalyType,
		/// and an empty string for other values.
		/// </summary>
		private string GetSearchesAnalyTypeName(SearchesTypeEnum.AnalyTypeEnum type)
		{
			if(type==SearchesTypeEnum.AnalyTypeEnum.Normal)
			{
				return "Normal";
			}

			if(type==SearchesTypeEnum.AnalyTypeEnum.FixRate)
			{
				return "FixRate";
			}

			if(type==SearchesTypeEnum.AnalyTypeEnum.LoopRate)
			{
				return "LoopRate";
			}

			return "";
		}

		#region 根据数据和参数集获取统计结果
		/// <summary>
		/// 根据统计类型获取统计结果XML
		/// </summary>
		private string GetResultXmlByDataAndPara(DataSet data,SearchesTypeEnum.IndexSearchesParaInfo para)
		{
			#region 获取统计业务类

			strConn=GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			string strXmlResult="";

			// One document is passed to the chosen builder, which loads its own root into it and
			// adds every section.
			XmlDocument xmlDom=new XmlDocument();

			#region 比较统计XML
			//比较统计
			if(para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmMulRangeContrast
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmRangeContrast
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.TimerSearches
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmCountContrast)
			{
				// Layout: root holds IndexData, then FirmData, then SampleData.
				strXmlResult=GetByTimeSearchesResultXml(data,para,xmlDom);
			}
			#endregion

			#region 指标比较统计XML
			//指标比较统计
			else if(para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.FirmSelectedContrast
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.IndexCountFirmContrast
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.IndexTimerPeriodContrast
				|| para.IndexSearchesType==SearchesTypeEnum.IndexSearchesTypeEnum.IndexRangeTimerContrast)
			{
				// Layout: root holds TimeData, then FirmData, then SampleData.
				strXmlResult=GetByIndexSearchesResultXml(data,para,xmlDom);
			}
			#endregion

			#region 企业时期比较统计XML
			//企业时期比较统计
			else
			{
				// Every remaining search type gets root with TimeData, then IndexData, then
				// SampleData.
				strXmlResult=GetByFirmSearchesResultXml(data,para,xmlDom);
			}
			#endregion

			#endregion

			#region 返回统计XML
			//返回统计XML
			return strXmlResult;
			#endregion
		}
		#endregion

		#region 指标比较统计XML
		//指标比较统计
		private string GetByIndexSearchesResultXml(DataSet data,SearchesTypeEnum.IndexSearchesParaInfo para,XmlDocument xmlDom)
		{
			#region 公共XML
			strConn=GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			string xmlString="";

			// Start and end only decide whether GetTimeDataXmlNodeString lists periods ascending
			// or descending.
			string startTime=para.TimeArray[0,0];
			string endTime=para.TimeArray[1,0];

			//时间XML
			xmlString="<root>"+GetTimeDataXmlNodeString(para.SampleType,startTime,endTime,data)+"</root>";
			
			// After loading, TimeData is the first child of root, which
			// GetByIndexSearchesResultDataXmlNode expects at ChildNodes[0].
			xmlDom.LoadXml(xmlString);

			//企业
			if(para.FirmSpreadType==SearchesTypeEnum.FirmSpreadTypeEnum.FirmSelect)
			{
				// FirmData becomes the second child only for FirmSelect or SortSelect.
				// GetByIndexSearchesResultDataXmlNode reads ChildNodes[1] as the firm list, so one
				// of these cases must apply.
				xmlDom=GetFirmDataXmlNode(xmlDom,para.FirmCodeArray);
			}
			else if(para.FirmSpreadType==SearchesTypeEnum.FirmSpreadTypeEnum.SortSelect)
			{
				xmlDom=GetFirmDataXmlNode(xmlDom,para.FirmSortArray);
			}

			//数据
			xmlDom=GetByIndexSearchesResultDataXmlNode(data,xmlDom);

			#endregion

			#region 返回字符串
			//返回结果
			xmlString=xmlDom.InnerXml;
			return xmlString;

			#endregion
		}

		/// <summary>
		/// Walks the FirmData list in order and emits one Data element per firm that has rows, with
		/// one Item per row.
		/// </summary>
		private XmlDocument GetByIndexSearchesResultDataXmlNode(DataSet data,XmlDocument xmlResultDom)
		{

			string firmCode,firmName;

			XmlNode rootNode=xmlResultDom.DocumentElement;

			XmlNode dataNode=xmlResultDom.CreateElement("SampleData");

			XmlNode timeNode=(XmlNode)rootNode.ChildNodes[0];

			XmlNode firmNode=(XmlNode)rootNode.ChildNodes[1];

			// Sorting by FirmCode is what lets FindRows look rows up by firm code. This replaces
			// the Period sort set earlier on the same DefaultView.
			DataView defView=data.Tables[0].DefaultView;
			defView.Sort="FirmCode";

			for(int i=0;i<firmNode.ChildNodes.Count;i++)
			{
				// Attributes[0] and [1] are FirmCode and FirmName, in the order GetFirmDataXmlNode
				// appends them.
				firmCode=firmNode.ChildNodes[i].Attributes[0].Value;
				firmName=firmNode.ChildNodes[i].Attributes[1].Value;

				//找企业OpValueInfo 数据节点
				DataRowView[] rows=defView.FindRows(firmCode);

				// A firm with no matching rows produces no Data element, so Data elements can be
				// fewer than Firm elements.
				if(rows.Length>0)
				{
					//找到数据
					XmlNode firmDataNode=xmlResultDom.CreateElement("Data");

					XmlAttribute firmCodeSoruceNode=xmlResultDom.CreateAttribute("Code");
					firmCodeSoruceNode.Value=firmCode;

					XmlAttribute firmNameSoruceNode=xmlResultDom.CreateAttribute("Name");
					firmNameSoruceNode.Value=firmName;

					firmDataNode.Attributes.Append(firmCodeSoruceNode);
					firmDataNode.Attributes.Append(firmNameSoruceNode);

					for(int j=0;j<rows.Length;j++)
					{
						XmlNode indexDataNode=xmlResultDom.CreateElement("Item");

						XmlAttribute dataNameNode=xmlResultDom.CreateAttribute("Name");
						// Item name is column 2, which GetTimeDataXmlNodeString also reads as the
						// period. Value is column 3. A firm with three rows gets three Items.
						dataNameNode.Value=HBBBString.ToString(rows[j].Row[2]);

						XmlAttribute valueNode=xmlResultDom.CreateAttribute("Value");
						valueNode.Value=HBBBString.ToString(rows[j].Row[3]);

						indexDataNode.Attributes.Append(dataNameNode);
						indexDataNode.Attributes.Append(valueNode);

						firmDataNode.AppendChild(indexDataNode);
					}

					dataNode.AppendChild(firmDataNode);
				}
			}

			rootNode.AppendChild(dataNode);

			return xmlResultDom;
		}
		#endregion
		
		#region 企业时期比较统计XML
		//企业时期比较统计
		private string GetByFirmSearchesResultXml(DataSet data,SearchesTypeEnum.IndexSearchesParaInfo para,XmlDocument xmlDom)
		{
			#region 公共XML
			strConn=GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			string xmlString="";

			// Start and end only set the sort direction of the period list.
			string startTime=para.TimeArray[0,0];
			string endTime=para.TimeArray[1,0];

			//时间XML
			xmlString="<root>"+GetTimeDataXmlNodeString(para.SampleType,startTime,endTime,data)+"</root>";

			//转换
			xmlDom.LoadXml(xmlString);

			//指标XML
			xmlDom=GetIndexDataXmlNodeString(para,xmlDom);

			//数据XML
			xmlDom=GetByFirmSearchesResultDataXmlNode(data,xmlDom,para.SampleType);

			//返回结果
			xmlString=xmlDom.InnerXml;
			
			#endregion

			#region 返回字符串
			//返回结果
			return xmlString;
			#endregion
		}

		/// <summary>
		/// 获取统计结果XML
		/// </summary>
		private XmlDocument GetByFirmSearchesResultDataXmlNode(DataSet data,XmlDocument xmlResultDom,string sampleType)
		{

			// Emits one Data element per data column from index 3 on, each with one Item per table
			// row.
			string firmName,alias,dataname;

			XmlNode rootNode=xmlResultDom.DocumentElement;

			XmlNode dataNode=xmlResultDom.CreateElement("SampleData");

			// In this layout the second child of root is IndexData, so firmNode holds the Index
			// elements, not firms.
			XmlNode firmNode=(XmlNode)rootNode.ChildNodes[1];

			//从第四列开始
			for(int j=3;j<data.Tables[0].Columns.Count;j++)
			{
				alias=HBBBString.ToString(data.Tables[0].Columns[j].ColumnName);

				// Columns pair with Index elements by position: column j uses Index j-3. For
				// example, column 5 takes the third index's IndexName, so the indexes must be at
				// least Columns.Count-3.
				dataname=((XmlNode)firmNode.ChildNodes[j-3].Attributes[1]).Value;

				XmlNode firmDataNode=xmlResultDom.CreateElement("Data");

				XmlAttribute aliasNode=xmlResultDom.CreateAttribute("Alias");
				aliasNode.Value=alias;

				XmlAttribute nameNode=xmlResultDom.CreateAttribute("Name");
				nameNode.Value=dataname;

				firmDataNode.Attributes.Append(aliasNode);
				firmDataNode.Attributes.Append(nameNode);

				for(int i=0;i<data.Tables[0].Rows.Count;i++)
				{
					DataRow rowItem=data.Tables[0].Rows[i];

					// Column 2 of each row names the Item, and the cell in column j gives its
					// value.
					firmName=HBBBString.ToString(rowItem[2]);
					dataname=HBBBString.ToString(rowItem[j]);
					// An empty cell is written as "0", so every row yields an Item with a value.
					if(dataname=="")
					{
						dataname="0";
					}

					XmlNode indexDataNode=xmlResultDom.CreateElement("Item");

					XmlAttribute nameNode1=xmlResultDom.CreateAttribute("Name");
					nameNode1.Value=firmName;

					XmlAttribute dataNameNode=xmlResultDom.CreateAttribute("Value");
					dataNameNode.Value=dataname;
	
					indexDataNode.Attributes.Append(nameNode1);
					indexDataNode.Attributes.Append(dataNameNode);

					firmDataNode.AppendChild(indexDataNode);
				}

				dataNode.AppendChild(firmDataNode);
			}

			rootNode.AppendChild(dataNode);

			return xmlResultDom;

		}
		#endregion


		#region 时间比较XML

		//时间比较
		private string GetByTimeSearchesResultXml(DataSet data,SearchesTypeEnum.IndexSearchesParaInfo para,XmlDocument xmlDom)
		{
			#region 公共XML

			strConn=GetSessionStringValue(PageBase.SESSION_ACCCONNSTR);
			string xmlString="";

			// This layout has no TimeData, so root starts empty and IndexData becomes its first
			// child.
			xmlString="<root></root>";

			//时间XML
			xmlDom.LoadXml(xmlString);

			//指标XML
			xmlDom=GetIndexDataXmlNodeString(para,xmlDom);

			//企业
			if(para.FirmSpreadType==SearchesTypeEnum.FirmSpreadTypeEnum.FirmSelect)
			{
				// FirmData is the second child only for FirmSelect or SortSelect, and
				// GetByTimeSearchesResultDataXmlNode reads it at ChildNodes[1].
				xmlDom=GetFirmDataXmlNode(xmlDom,para.FirmCodeArray);
			}
			else if(para.FirmSpreadType==SearchesTypeEnum.FirmSpreadTypeEnum.SortSelect)
			{
				xmlDom=GetFirmDataXmlNode(xmlDom,para.FirmSortArray);
			}

			//数据
			xmlDom=GetByTimeSearchesResultDataXmlNode(data,xmlDom);

			//返回结果
			xmlString=xmlDom.InnerXml;

			#endregion

			#region 返回字符串
			//返回结果
			return xmlString;
			#endregion
		}

		//时间比较统计数据
		private XmlDocument GetByTimeSearchesResultDataXmlNode(DataSet data,XmlDocument xmlResultDom)
		{

			string firmCode,firmName,alias,dataValue;

			XmlNode rootNode=xmlResultDom.DocumentElement;

			XmlNode dataNode=xmlResultDom.CreateElement("SampleData");

			XmlNode timeNode=(XmlNode)rootNode.ChildNodes[0];

			// Here ChildNodes[1] is FirmData, and ChildNodes[0] above is IndexData, not a time
			// list.
			XmlNode firmNode=(XmlNode)rootNode.ChildNodes[1];

			DataView defView=data.Tables[0].DefaultView;
			// FindRows needs the view sorted on the key it searches, FirmCode.
			defView.Sort="FirmCode";

			for(int i=0;i<firmNode.ChildNodes.Count;i++)
			{
				firmCode=firmNode.ChildNodes[i].Attributes[0].Value;
				firmName=firmNode.ChildNodes[i].Attributes[1].Value;

				//找企业OpValueInfo 数据节点
				DataRowView[] rows=defView.FindRows(firmCode);

				// Firms without rows are left out of SampleData.
				if(rows.Length>0)
				{
					//找到数据
					XmlNode firmDataNode=xmlResultDom.CreateElement("Data");

					XmlAttribute firmCodeSoruceNode=xmlResultDom.CreateAttribute("Code");
					firmCodeSoruceNode.Value=firmCode;

					XmlAttribute firmNameSoruceNode=xmlResultDom.CreateAttribute("Name");
					firmNameSoruceNode.Value=firmName;

					firmDataNode.Attributes.Append(firmCodeSoruceNode);
					firmDataNode.Attributes.Append(firmNameSoruceNode);

			
					//从第4列开始
					for(int j=3;j<data.Tables[0].Columns.Count;j++)
					{
						alias=HBBBString.ToString(data.Tables[0].Columns[j].ColumnName);
						// Only the first row found for a firm is read. Each column from index 3 on
						// becomes one Item named by the column name.
						dataValue=HBBBString.ToString(rows[0].Row[j]);

						XmlNode indexDataNode=xmlResultDom.CreateElement("Item");

						XmlAttribute aliasNode=xmlResultDom.CreateAttribute("Name");
						aliasNode.Value=alias;

						XmlAttribute dataVNode=xmlResultDom.CreateAttribute("Value");
						dataVNode.Value=dataValue;

						indexDataNode.Attributes.Append(aliasNode);
						indexDataNode.Attributes.Append(dataVNode);

						firmDataNode.AppendChild(indexDataNode);
					}

					dataNode.AppendChild(firmDataNode);
				}
			}

			rootNode.AppendChild(dataNode);

			return xmlResultDom;

		}
		#endregion
		
		#region  获取指标XML
		/// <summary>
		/// Appends an IndexData list to root with one Index per row of IndexArray. Column 0 gives
		/// IndexValue and column 3 gives IndexName.
		/// </summary>
		private XmlDocument GetIndexDataXmlNodeString(SearchesTypeEnum.IndexSearchesParaInfo para,XmlDocument xmlDom)
		{
			string[,] indexDataArray=para.IndexArray;			

			//指标XML
			XmlElement indexDataNode = (XmlElement)xmlDom.CreateElement("IndexData");
			XmlNode elementNode = xmlDom.DocumentElement.AppendChild(indexDataNode);
			int i = 0;
			// GetLength(0) is the number of index rows. An array with no rows leaves IndexData
			// empty.
			for( ; i < indexDataArray.GetLength(0); i++)
			{
				XmlNode indexNode = (XmlNode)xmlDom.CreateElement("Index");

				// Create attribute.
				XmlAttribute indexValue = xmlDom.CreateAttribute("IndexValue");
				indexValue.Value = indexDataArray[i,0];
				indexNode.Attributes.Append(indexValue);
				XmlAttribute indexName = xmlDom.CreateAttribute("IndexName");
				indexName.Value = indexDataArray[i,3];
				indexNode.Attributes.Append(indexName);
				elementNode.AppendChild(indexNode);
			}
			return xmlDom;
		}
		#endregion

		#region  获取企业XML
		private XmlDocument GetFirmDataXmlNode(XmlDocument xmlDom,string[,] firmDataArray)
		{
			string firmCode,firmName;
				
			XmlElement indexDataNode = (XmlElement)xmlDom.CreateElement("FirmData");
			XmlNode elementNode = xmlDom.DocumentElement.AppendChild(indexDataNode);
			// Length/2 equals the row count only when the array has exactly two columns. For
			// example, a 3×2 array has Length 6 and yields 3 firms.
			for(int j = 0; j < firmDataArray.Length/2; j++)
			{
				XmlNode indexNode = (XmlNode)xmlDom.CreateElement("Firm");
				firmCode = firmDataArray[j,0];
				firmName = firmDataArray[j,1];
				// Create attribute.
				XmlAttribute FirmCode = xmlDom.CreateAttribute("FirmCode");
				FirmCode.Value = firmCode;
				indexNode.Attributes.Append(FirmCode);
				XmlAttribute firmName1 = xmlDom.CreateAttribute("FirmName");
				firmName1.Value = firmName;
				indexNode.Attributes.Append(firmName1);

				elementNode.AppendChild(indexNode);
			}
			
			return xmlDom;
		}
		#endregion
		
		#region  获取时间时间序列XML
		/// <summary>
		/// Returns a "&lt;TimeData&gt;…&lt;/TimeData&gt;" fragment with one Time element per
		/// distinct value in column 2, which callers wrap in "&lt;root&gt;".
		/// </summary>
		private string GetTimeDataXmlNodeString(string sampleType,string startTime,string endTime,DataSet data)
		{
			string timeCodeString="";

			XmlDocument xmlDom=new XmlDocument();
			xmlDom.LoadXml("<TimeData></TimeData>");
			XmlNode elementNode = xmlDom.DocumentElement;

			DataTable table=data.Tables[0];
			
			// DefaultView is shared with the table, so later builders that set Sort to FirmCode
			// replace this ordering.
			DataView view = table.DefaultView;
			// Periods run descending when start is later than end, and ascending otherwise.
			if(HBBBDate.GetDateTime(startTime) > HBBBDate.GetDateTime(endTime))
			{
				view.Sort = "Period DESC";
			}
			else
			{
				view.Sort="Period";
			}
			// StringDictionary keeps the first occurrence of each period. Rows with periods 2003,
			// 2003, 2004 give two Time elements. Its keys compare without regard to case.
			StringDictionary distinctCol = new StringDictionary();
			string value = "";
			for(int j=0;j<view.Count;j++)
			{
				value = HBBBString.ToString(view[j][2]);
				if (!distinctCol.ContainsKey(value)) {
					XmlNode timeNode = xmlDom.CreateElement("Time");

					// create attribute
					XmlAttribute timeValueNode = xmlDom.CreateAttribute("TimeValue");
					XmlAttribute timeNameNode = xmlDom.CreateAttribute("TimeName");

					timeValueNode.Value = value;
					// TimeName is the display label GetChinesePeriod builds from the period value
					// and the sample type.
					timeNameNode.Value = HBBBDate.GetChinesePeriod(value,sampleType);

					timeNode.Attributes.Append(timeValueNode);
					timeNode.Attributes.Append(timeNameNode);
					elementNode.AppendChild(timeNode);
					
					distinctCol.Add(value,HBBBDate.GetChinesePeriod(value,sampleType));
				}
				
			}

			timeCodeString = xmlDom.InnerXml;

			return timeCodeString;

		}
		#endregion

		#region 计算模式变化
		/// <summary>
		/// Stores FixRate for position 1 and LoopRate for position 2. Positions 0 and 3 both store
		/// Normal, replacing the AnalyType entry written at first load.
		/// </summary>
		private void drpSearchesType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.drpSearchesType.SelectedIndex==1)
			{
				SetAssistantData("SearchesPara","AnalyType","FixRate");
			}
			else if(this.drpSearchesType.SelectedIndex==2)
			{
				SetAssistantData("SearchesPara","AnalyType","LoopRate");
			}
			else
			{
				SetAssistantData("SearchesPara","AnalyType","Normal");
			}
		}

		#endregion
	}
}
