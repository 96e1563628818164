/*
 * Creates, modifies, reads and deletes a sample's reports in HB_Report, and exchanges reports with
 * the offline client. CreateSampleData, ModifySampleData and DealClientData pull their arguments
 * out of XML and hand them to Save. Save asks IsUsefulReport whether the sample and firm may
 * report, then inserts or updates the row for that firm, period and version. It returns either the
 * report ID with a new stamp, or a negative code. GetReportDataForClient builds the fragment that
 * DealClientData reads back.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 报表：单位一个样表一期的报表（HB_Report，一行一张报表）及其单元数据。单元数据是 ReportService 收到的
	/// DataSet XML（表 CellData：SampleID、SheetID、CellCoor、SName、Value），原样保存；附加表（IncidentData）
	/// 为 DataSet XML，表 Invest、Sell、Trade、ReadyRate。保存的结果是“报表号,时间戳”，不能保存时是负数代码：
	/// -1 该期已有报表，-2 报表已上报不能修改，-3 数据不正确，-4 单位未收到样表或已封存，-5 样表停用，-6 样表已删除。
	/// </summary>
	public class ReportSystem
	{
		private const string SURFACE_SQL = "select r.SurfaceID, r.SampleID, r.ReportFirmCode, r.ReportFirmName, date_format(r.Period, '%Y-%m-%d') as Period, r.Version, " +
			"r.State, r.STimeStamp, r.ReportNote from HB_Report r ";

		private string strConn;

		public ReportSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表单元坐标与别名的对照：“坐标,别名”，各对以分号分隔</summary>
		public string RetrieveCoorAliasList(string sampleID)
		{
			DataTable table = new DataTable();
			// Gives an empty string when the sample has no aliases. For example, rows (A1,x) then
			// (B2,y) in AliasID order give "A1,x;B2,y".
			SqlHelper.Fill(strConn, table, "select CellCoor, SName from HB_SampleAlias where SampleAttribID = @p0 order by AliasID", Convert.ToInt32(sampleID));
			StringBuilder list = new StringBuilder();
			foreach (DataRow row in table.Rows)
			{
				// The separator goes before every pair except the first, so there is never a
				// trailing semicolon.
				list.Append(list.Length == 0 ? "" : ";").Append(row["CellCoor"]).Append(",").Append(row["SName"]);
			}
			return list.ToString();
		}

		/// <summary>
		/// 样表和单位能否填报：null 可以，"-6" 样表已删除，"-5" 样表未应用或停用，"-4" 单位（firmCode 不空时）
		/// 未收到样表或已封存。ownerFirmCode 为样表所属的单位。
		/// </summary>
		public string IsUsefulReport(string sampleID, string firmCode, out string ownerFirmCode)
		{
			// Set first so the out value is defined even when the sample is missing.
			ownerFirmCode = "";
			DataTable sample = new DataTable();
			SqlHelper.Fill(strConn, sample, "select FirmCode, Apply from HB_SampleAttrib where SampleAttribID = @p0", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			if (sample.Rows.Count == 0)
			{
				return "-6";
			}
			// Read before the Apply check, so a stopped sample still reports its owner.
			ownerFirmCode = Convert.ToString(sample.Rows[0]["FirmCode"]);
			if (Convert.ToString(sample.Rows[0]["Apply"]) != "T")
			{
				return "-5";
			}
			// An empty firmCode skips this check, and Save passes one for pageType M. The firm
			// must appear in an 'A' assignment of this sample with IsSealed '0', so a sealed firm
			// counts as not assigned.
			if (firmCode != null && firmCode != "" && Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleOperate o join HB_SampleOperateFirm s " +
				"on s.SampleOperateID = o.SampleOperateID join HB_Firm f on f.FirmCode = s.ReportFirmCode where o.SampleID = @p0 and o.OperateType = 'A' " +
				"and s.ReportFirmCode = @p1 and f.IsSealed = '0'", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), firmCode)) == 0)
			{
				return "-4";
			}
			return null;
		}

		/// <summary>同上，不要所属单位</summary>
		public string IsUsefulReport(string sampleID, string firmCode)
		{
			string ownerFirmCode;
			return IsUsefulReport(sampleID, firmCode, out ownerFirmCode);
		}

		/// <summary>样表是否是合并用的（定义了工作底稿）</summary>
		public bool IsCons(string sampleID)
		{
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_DraftDefine where SampleID = @p0", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID))) > 0;
		}

		/// <summary>报表的时间戳；报表已不在时为空串</summary>
		public string RetrieveProcessStamp(string sampleID, string surfaceID)
		{
			return Convert.ToString(SqlHelper.Scalar(strConn, "select STimeStamp from HB_Report where SurfaceID = @p1 and SampleID = @p0",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID)));
		}

		/// <summary>删除一张报表及其数据；时间戳不符时不删，返回 false</summary>
		public bool DeleteSampleData(string sampleID, string surfaceID, string stamp)
		{
			// Returns false when the report is gone or its stamp has changed since the caller read
			// it.
			return SqlHelper.Execute(strConn, "delete from HB_Report where SurfaceID = @p1 and SampleID = @p0 and STimeStamp = @p2",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID), stamp) == 1;
		}

		/// <summary>报表的封面（表 Surface）的 XML；surfaceID 为空时是样表的全部报表</summary>
		public string RetrieveSurfaceData(string sampleID, string surfaceID)
		{
			DataSet data = new DataSet("NewDataSet");
			// A null or empty surfaceID makes @p1 = '' true, which returns every report of the
			// sample.
			SqlHelper.Fill(strConn, data.Tables.Add("Surface"), SURFACE_SQL + "where r.SampleID = @p0 and (@p1 = '' or r.SurfaceID = @p1) order by r.Period, r.ReportFirmCode",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), surfaceID == null ? "" : surfaceID);
			return data.GetXml();
		}

		/// <summary>一张报表的单元数据（原样）；没有时为空的 DataSet</summary>
		public string RetrieveSampleData(string surfaceID, string sampleID)
		{
			object data = SqlHelper.Scalar(strConn, "select SampleData from HB_Report where SurfaceID = @p0 and SampleID = @p1",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID), SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			// A missing report and a null column both give an empty DataSet document, unlike
			// RetrieveSampleDataXML, which gives an empty string.
			return data == null || data == DBNull.Value ? "<NewDataSet />" : Convert.ToString(data);
		}

		/// <summary>单位一期一个版本的单元数据（原样）；没有报表时为空串</summary>
		public string RetrieveSampleDataXML(string sampleID, string firmCode, string period, string version)
		{
			object data = SqlHelper.Scalar(strConn, "select SampleData from HB_Report where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = @p3",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), firmCode, ReportStateSystem.PeriodDate(period), Version(version));
			return data == null || data == DBNull.Value ? "" : Convert.ToString(data);
		}

		private static string Version(string version)
		{
			// A null or blank version means the current version "0"; any other text is trimmed.
			return version == null || version.Trim() == "" ? "0" : version.Trim();
		}

		/// <summary>DataSet XML 的第一个表中第一行的一列；读不出时为 null</summary>
		private static string XmlValue(string xml, string column)
		{
			// Tables are tried in order, and the first one that has the column and at least one
			// row decides. A null value in that column gives an empty string, not null. Any parse
			// error is swallowed and gives null.
			try
			{
				DataSet data = new DataSet();
				data.ReadXml(new StringReader(xml));
				foreach (DataTable table in data.Tables)
				{
					if (table.Columns.Contains(column) && table.Rows.Count > 0)
					{
						return Convert.ToString(table.Rows[0][column]);
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// 新建一张报表：xmlSurfaceData 为封面（表 Surface：ReportFirmCode、Period，可有 Version、ReportFirmName、ReportNote、OperatorID）。
		/// </summary>
		public string CreateSampleData(string xmlDataSet, string sampleID, string xmlSurfaceData, string incidentXml)
		{
			string firmCode = XmlValue(xmlSurfaceData, "ReportFirmCode");
			string period = XmlValue(xmlSurfaceData, "Period");
			string dataSampleID = XmlValue(xmlDataSet, "SampleID");
			// The data's own SampleID may be absent, but when present it must equal sampleID. A
			// missing firm or period gives -3 without touching the database.
			if (firmCode == null || period == null || (dataSampleID != null && dataSampleID != sampleID))
			{
				return "-3";
			}
			// operationType "A" makes Save answer -1 instead of overwriting an existing report.
			// The empty pageType keeps the firm's assignment check.
			return Save(xmlDataSet, incidentXml, sampleID, firmCode, period, XmlValue(xmlSurfaceData, "ReportNote"), XmlValue(xmlSurfaceData, "Version"),
				"A", XmlValue(xmlSurfaceData, "ReportFirmName"), "", XmlValue(xmlSurfaceData, "OperatorID"));
		}

		/// <summary>
		/// 保存单位一期的报表（样表号取自数据）：没有时新建，有时修改单元数据和说明。operationType 为 A 时只新建；
		/// pageType 为 M（下发单位修改下级的报表）时不查单位是否收到样表，状态不变，否则改为已填报。
		/// </summary>
		public string ModifySampleData(string xmlDataSet, string incidentXml, string firmCode, string period, string reportNote, string version,
			string operationType, string reportFirmName, string pageType)
		{
			// The sample comes from the data, not from an argument, so data without a SampleID
			// column gives -3.
			string sampleID = XmlValue(xmlDataSet, "SampleID");
			if (sampleID == null)
			{
				return "-3";
			}
			return Save(xmlDataSet, incidentXml, sampleID, firmCode, period, reportNote, version, operationType, reportFirmName, pageType, null);
		}

		private string Save(string xmlDataSet, string incidentXml, string sampleID, string firmCode, string period, string reportNote, string version,
			string operationType, string reportFirmName, string pageType, string operatorID)
		{
			// The checks run in order: sample exists, sample applied, and unless pageType is M,
			// firm assigned and not sealed. The code of the first check that fails is returned
			// unchanged.
			string useful = IsUsefulReport(sampleID, pageType == "M" ? "" : firmCode);
			if (useful != null)
			{
				return useful;
			}
			DateTime periodDate = ReportStateSystem.PeriodDate(period);
			DataTable report = new DataTable();
			// A report is identified by sample, firm, period date and version. A period that
			// cannot be parsed is looked up under PeriodDate's fallback date.
			SqlHelper.Fill(strConn, report, "select SurfaceID, State from HB_Report where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = @p3",
				Convert.ToInt32(sampleID), firmCode, periodDate, Version(version));
			// One new stamp per save. It is stored on the row and returned to the caller, who
			// needs it for a later setState or DeleteSampleData.
			string stamp = SampleEditSystem.NewStamp();
			if (report.Rows.Count == 0)
			{
				// The insert and last_insert_id run in one command on the same connection, so the
				// ID is the one just created. A new report starts at State '1', and a null firm
				// name is filled from HB_Firm.
				object id = SqlHelper.Scalar(strConn, "insert into HB_Report (SampleID, ReportFirmCode, ReportFirmName, Period, Version, State, STimeStamp, ReportNote, SampleData, IncidentData, OperatorID, ModifyTime) " +
					"values (@p0, @p1, coalesce(@p2, (select FirmName from HB_Firm where FirmCode = @p1)), @p3, @p4, '1', @p5, @p6, @p7, @p8, @p9, now()); select last_insert_id()",
					Convert.ToInt32(sampleID), firmCode, reportFirmName, periodDate, Version(version), stamp, reportNote, xmlDataSet, incidentXml, operatorID);
				// For example, ID 57 gives "57," followed by the stamp.
				return Convert.ToString(id) + "," + stamp;
			}
			string state = Convert.ToString(report.Rows[0]["State"]);
			// A create request never overwrites and answers -1, even when the existing report
			// could be edited.
			if (operationType == "A")
			{
				return "-1";
			}
			// Only states 0, 1, 2 and 4 can be edited. States 3, 5, 6 and 7, and any other value,
			// give -2.
			if (state != "0" && state != "1" && state != "2" && state != "4")
			{
				return "-2";
			}
			// An empty or null firm name keeps the stored one. From a normal page a rejected (2)
			// or withdrawn (4) report goes back to 1, while pageType M keeps the old state. The
			// stamp is replaced, so stamps that other callers still hold stop matching.
			SqlHelper.Execute(strConn, "update HB_Report set ReportFirmName = coalesce(@p1, ReportFirmName), State = @p2, STimeStamp = @p3, ReportNote = @p4, SampleData = @p5, " +
				"IncidentData = @p6, ModifyTime = now() where SurfaceID = @p0", report.Rows[0]["SurfaceID"], reportFirmName == "" ? null : reportFirmName,
				pageType == "M" ? state : "1", stamp, reportNote, xmlDataSet, incidentXml);
			return Convert.ToString(report.Rows[0]["SurfaceID"]) + "," + stamp;
		}

		/// <summary>期间的名称：2024年、2024年上半年、2024年第1季度、2024年03月，日报和一次性报表为日期</summary>
		public static string PeriodName(string sampleType, string period)
		{
			// A period that cannot be parsed is named from PeriodDate's fallback date.
			DateTime date = ReportStateSystem.PeriodDate(period);
			switch (sampleType)
			{
				case "Y":
					return date.Year + "年";
				case "H":
					// Months 1 to 6 are the first half and months 7 to 12 the second.
					return date.Year + (date.Month < 7 ? "年上半年" : "年下半年");
				case "S":
					// The quarter uses integer division: month 8 gives (8 − 1) / 3 + 1 = 3, and
					// month 12 gives 4.
					return date.Year + "年第" + ((date.Month - 1) / 3 + 1) + "季度";
				case "M":
					return date.ToString("yyyy年MM月");
				default:
					return date.ToString("yyyy-MM-dd");
			}
		}

		/// <summary>
		/// 单位（firmCode）下发样表的报告单位（表 ReportFirmList）；state 不小于 0 时只取报表（与 surfaceID 同期）为此状态的单位
		/// </summary>
		public ReportFirmListData RetrieveFirmList(string sampleID, string surfaceID, string firmCode, int state)
		{
			ReportFirmListData data = new ReportFirmListData();
			// Only assignments made by firmCode (AssignFirmCode) count, and distinct removes firms
			// assigned more than once. The report compared is the version-0 one in the same period
			// as surfaceID's report, and a firm without such a report counts as state 0. If
			// surfaceID matches no report, the period subquery is null and no report joins. Every
			// firm then has state 0, so only a state of 0 or below returns rows.
			SqlHelper.Fill(strConn, data.Tables["ReportFirmList"], "select distinct s.ReportFirmCode, f.FirmName as ReportFirmName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID left join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"left join HB_Report r on r.SampleID = o.SampleID and r.ReportFirmCode = s.ReportFirmCode and r.Version = '0' " +
				"and r.Period = (select Period from HB_Report where SurfaceID = @p2) where o.SampleID = @p0 and o.OperateType = 'A' and o.AssignFirmCode = @p1 " +
				"and (@p3 < 0 or coalesce(r.State, '0') = @p3) order by s.ReportFirmCode",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), firmCode, SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID), state);
			return data;
		}

		/// <summary>
		/// 样表的合并项目：样表所属单位已应用的抵销关系（含替代关系）用到的合并科目，即报告单位在附加表“内部往来”中要报的科目
		/// （表 ConsolidateItem）
		/// </summary>
		public ConsolidateItemData RetrieveConsolidateItemList(string sampleID, string surfaceID, int state)
		{
			ConsolidateItemData data = new ConsolidateItemData();
			// Items belong to the firm that owns the sample. An item qualifies when it is the
			// debtor or lender item of any elimination relation of that firm whose effective state
			// is '1'. A relation with a parent takes the parent's state, so a child relation
			// follows its parent.
			SqlHelper.Fill(strConn, data.Tables["ConsolidateItem"], "select i.ConsolidateItemID, i.ConsolidateItemCode, i.ConsolidateItemName, i.FatherCode, i.ConsolidateItemType, " +
				"i.TypeName, i.SystemName, coalesce(i.RateName, '') as RateName, i.IsInclude, i.Status, i.Stamp from HB_ConsolidateItem i join HB_SampleAttrib a on a.FirmCode = i.FirmCode " +
				"where a.SampleAttribID = @p0 and exists (select 1 from HB_EliminationRelate r left join HB_EliminationRelate p on p.EliminationRelateID = r.ParentID " +
				"where r.FirmCode = i.FirmCode and i.ConsolidateItemCode in (r.DebtorItemCode, r.LenderItemCode) and coalesce(p.State, r.State) = '1') order by i.ConsolidateItemCode",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			return data;
		}

		/// <summary>报表附加表中的一个表（DataSet 名为表名）；没有时为空</summary>
		private DataSet Incident(int sampleID, string firmCode, string period, string tableName)
		{
			DataSet result = new DataSet(tableName);
			object xml = SqlHelper.Scalar(strConn, "select IncidentData from HB_Report where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = '0'",
				sampleID, firmCode, ReportStateSystem.PeriodDate(period));
			// Only version 0 is read. Malformed stored XML throws from ReadXml and is not caught
			// here.
			if (xml != null && xml != DBNull.Value && Convert.ToString(xml) != "")
			{
				DataSet data = new DataSet();
				data.ReadXml(new StringReader(Convert.ToString(xml)));
				if (data.Tables.Contains(tableName))
				{
					// The table is copied because a DataTable can belong to only one DataSet, so
					// adding the original to result would throw.
					result.Tables.Add(data.Tables[tableName].Copy());
				}
			}
			return result;
		}

		/// <summary>附加表：投资</summary>
		public DataSet RetrieveInvestData(int sampleID, string firmCode, string period)
		{
			return Incident(sampleID, firmCode, period, "Invest");
		}

		/// <summary>附加表：内部销售</summary>
		public DataSet RetrieveSellData(int sampleID, string firmCode, string period)
		{
			return Incident(sampleID, firmCode, period, "Sell");
		}

		/// <summary>附加表：内部往来</summary>
		public DataSet RetrieveTradeData(int sampleID, string firmCode, string period)
		{
			return Incident(sampleID, firmCode, period, "Trade");
		}

		/// <summary>附加表：计提比例</summary>
		public DataSet RetrieveReadyRateData(int sampleID, string firmCode, string period)
		{
			return Incident(sampleID, firmCode, period, "ReadyRate");
		}

		/// <summary>从预算、分析软件取得的数据：这里没有连接这样的软件，为空的 DataSet</summary>
		public string GetReportUserFuncData(string sampleID, string period, string firmCode)
		{
			return new DataSet("NewDataSet").GetXml();
		}

		/// <summary>样表已下发的全部报告单位（表 ReportFirmList）</summary>
		public ReportFirmListData GetAllReportFirmList(string sampleID)
		{
			ReportFirmListData data = new ReportFirmListData();
			// distinct is needed because a firm may appear in several 'A' assignments of the
			// sample.
			SqlHelper.Fill(strConn, data.Tables["ReportFirmList"], "select distinct s.ReportFirmCode, f.FirmName as ReportFirmName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID left join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and o.OperateType = 'A' order by s.ReportFirmCode", SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			return data;
		}

		/// <summary>
		/// 离线客户端的关联方数据：已应用样表的每个报告单位一个 FirmSampleTable（FirmCode、FirmName、SampleGuid、SampleID、
		/// SampleType、SampleName、AsignFirmCode、AsignFirmName），客户端加上 StartPeriod、EndPeriod 后交回取格式和数据。
		/// firmCode 不空时只要这个报告单位的。
		/// </summary>
		public string GetRelationData(string firmCode)
		{
			DataSet data = new DataSet("RelationData");
			// Samples whose Apply is not 'T' are left out. A null firmCode is sent as '', so the
			// filter keeps every firm.
			SqlHelper.Fill(strConn, data.Tables.Add("FirmSampleTable"), "select s.ReportFirmCode as FirmCode, f.FirmName, a.SampleGuid, a.SampleAttribID as SampleID, " +
				"a.SType as SampleType, a.SName as SampleName, o.AssignFirmCode as AsignFirmCode, af.FirmName as AsignFirmName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_SampleAttrib a on a.SampleAttribID = o.SampleID " +
				"left join HB_Firm f on f.FirmCode = s.ReportFirmCode left join HB_Firm af on af.FirmCode = o.AssignFirmCode " +
				"where o.OperateType = 'A' and a.Apply = 'T' and (@p0 = '' or s.ReportFirmCode = @p0) order by s.ReportFirmCode, a.SampleAttribID",
				firmCode == null ? "" : firmCode);
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(data.GetXml());
			// Reloading the XML and taking InnerXml drops the RelationData root, so the caller
			// gets only the FirmSampleTable elements.
			return document.DocumentElement.InnerXml;
		}

		/// <summary>
		/// 给离线客户端的一张报表（单位一期，版本 0）：SampleID、FirmCode、FirmName、Period、State、ReportNote，
		/// SampleData（单元数据的 DataSet XML）和 IncidentData（附加表）原样放在元素中；没有报表时为空串。
		/// </summary>
		public string GetReportDataForClient(string sampleID, string firmCode, string period)
		{
			DataTable report = new DataTable();
			SqlHelper.Fill(strConn, report, "select ReportFirmName, State, ReportNote, SampleData, IncidentData from HB_Report " +
				"where SampleID = @p0 and ReportFirmCode = @p1 and Period = @p2 and Version = '0'",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), firmCode, ReportStateSystem.PeriodDate(period));
			if (report.Rows.Count == 0)
			{
				return "";
			}
			DataRow row = report.Rows[0];
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// root is never added to document. It only serves as a container, and the InnerXml
			// returned at the end holds its child elements without a ReportData wrapper.
			System.Xml.XmlElement root = document.CreateElement("ReportData");
			string[,] values = { { "SampleID", sampleID }, { "FirmCode", firmCode }, { "FirmName", Convert.ToString(row["ReportFirmName"]) },
				{ "Period", ReportStateSystem.PeriodDate(period).ToString("yyyy-MM-dd") }, { "State", Convert.ToString(row["State"]) }, { "ReportNote", Convert.ToString(row["ReportNote"]) } };
			for (int i = 0; i < values.GetLength(0); i++)
			{
				root.AppendChild(document.CreateElement(values[i, 0])).InnerText = values[i, 1];
			}
			foreach (string column in new string[] { "SampleData", "IncidentData" })
			{
				System.Xml.XmlElement element = (System.Xml.XmlElement)root.AppendChild(document.CreateElement(column));
				// Stored XML is parsed and imported as child elements rather than escaped text.
				// Stored text that is not well-formed makes LoadXml throw. An empty or null column
				// leaves an empty element.
				if (Convert.ToString(row[column]) != "")
				{
					System.Xml.XmlDocument data = new System.Xml.XmlDocument();
					data.LoadXml(Convert.ToString(row[column]));
					element.AppendChild(document.ImportNode(data.DocumentElement, true));
				}
			}
			return root.InnerXml;
		}

		/// <summary>
		/// 保存离线客户端上传的报表（UFReport 中的各 ReportData，格式同 GetReportDataForClient）：有则修改，没有则新建，
		/// 与在线填报一样查单位是否收到样表、报表是否已上报。返回每张报表一行的结果说明。
		/// </summary>
		public string DealClientData(string xmlData)
		{
			System.Resources.ResourceManager resMgr = SELSARO.HBBB.Common.Resources.HBBBResources.HBBBRes().HBBBResMgr;
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// Without a resolver the parser does not fetch external DTDs or entities named in the
			// upload.
			document.XmlResolver = null;
			try
			{
				document.LoadXml(xmlData);
			}
			catch (System.Xml.XmlException)
			{
				return resMgr.GetString("Client.DataError");
			}
			StringBuilder result = new StringBuilder();
			// GetElementsByTagName finds ReportData elements at any depth below the root, not only
			// direct children.
			foreach (System.Xml.XmlElement report in document.DocumentElement.GetElementsByTagName("ReportData"))
			{
				string sampleID = ChildText(report, "SampleID");
				string firmCode = ChildText(report, "FirmCode");
				string period = ChildText(report, "Period");
				// The first child element is the root of the DataSet XML. A missing SampleData
				// element, or one with no child element, leaves the code at -3.
				System.Xml.XmlNode sampleData = report.SelectSingleNode("SampleData/*");
				System.Xml.XmlNode incident = report.SelectSingleNode("IncidentData/*");
				string firmName = ChildText(report, "FirmName");
				string dataSampleID = sampleData == null ? null : XmlValue(sampleData.OuterXml, "SampleID");
				string code = "-3";
				// The period must parse to a year after 1900, which also rejects PeriodDate's
				// fallback date. The data's SampleID, when present, must match the SampleID
				// element.
				if (sampleData != null && firmCode != "" && ReportStateSystem.PeriodDate(period).Year > 1900 && (dataSampleID == null || dataSampleID == sampleID))
				{
					// Version "0" with an empty operationType lets Save either create or
					// overwrite, and the empty pageType keeps the assignment check and sets the
					// state to 1. A blank FirmName is passed as null, so the stored name or the
					// HB_Firm name is used instead.
					code = Save(sampleData.OuterXml, incident == null ? null : incident.OuterXml, sampleID, firmCode, period, ChildText(report, "ReportNote"), "0", "",
						firmName == "" ? null : firmName, "", null);
				}
				// Each failure code has its own resource key; for example, -2 reads
				// Client.Upload-2. A result of the form "ID,stamp" reads Client.UploadOK.
				string reason = code.StartsWith("-") ? resMgr.GetString("Client.Upload" + code) : resMgr.GetString("Client.UploadOK");
				result.Append(String.Format(resMgr.GetString("Client.UploadResult"), firmName, firmCode, sampleID, period, reason)).Append("\r\n");
			}
			// A well-formed document with no ReportData element is reported as a data error.
			return result.Length == 0 ? resMgr.GetString("Client.DataError") : result.ToString();
		}

		private static string ChildText(System.Xml.XmlElement element, string name)
		{
			System.Xml.XmlNode child = element.SelectSingleNode(name);
			// A missing child gives an empty string, and the text is trimmed.
			return child == null ? "" : child.InnerText.Trim();
		}

		/// <summary>报表的期间（yyyy-MM-dd）；报表已不在时为空串</summary>
		public string RetrievePeriod(string sampleID, string surfaceID)
		{
			return Convert.ToString(SqlHelper.Scalar(strConn, "select date_format(Period, '%Y-%m-%d') from HB_Report where SurfaceID = @p1 and SampleID = @p0",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), SELSARO.HBBB.Common.Util.HBBBString.GetInt(surfaceID)));
		}

		/// <summary>报了样表该期报表（版本 0）的单位（表 Company：cComCode、cComAbbName）</summary>
		public FirmData GetAllHaveDataForPeriodFirmData(string sampleID, string period)
		{
			FirmData data = new FirmData();
			// Columns are renamed to cComCode and cComAbbName to fill the Company table. The
			// HB_Firm name is preferred over the name saved on the report.
			SqlHelper.Fill(strConn, data.Tables["Company"], "select r.ReportFirmCode as cComCode, coalesce(f.FirmName, r.ReportFirmName) as cComAbbName from HB_Report r " +
				"left join HB_Firm f on f.FirmCode = r.ReportFirmCode where r.SampleID = @p0 and r.Period = @p1 and r.Version = '0' order by r.ReportFirmCode",
				SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID), ReportStateSystem.PeriodDate(period));
			return data;
		}

	}
}
