/*
 * Reads and changes HB_SampleTemplate rows through one connection string. Every read goes through
 * Select, which puts the fixed column list in front of a where fragment. The firm lists show the
 * firm's own rows together with every Type 'S' row. Rename, content save and delete match only
 * Type 'T' rows that still carry the caller's TemplateStamp. The two updates also write a fresh
 * stamp from SampleEditSystem.NewStamp, so a change based on an outdated read finds no row.
 */
using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表模板：单位自己的模板（T）可改名、改格式、删除；系统模板（S）各单位都能看到，不改不删。
	/// </summary>
	public class SampleTemplateSystem
	{
		/// <summary>
		/// CreateTime comes back as formatted text (year-month-day hour:minute:second), not as a
		/// date value.
		/// </summary>
		private const string SELECT_SQL = "select SampleTemplateID, FirmCode, TName, CellContent, Type, date_format(CreateTime, '%Y-%m-%d %H:%i:%s') as CreateTime, TemplateStamp from HB_SampleTemplate ";
		/// <summary>
		/// Type is compared as text, so 'S' rows sort before 'T' rows; callers may append a limit
		/// clause after this fragment.
		/// </summary>
		private const string FIRM_WHERE = "where FirmCode = @p0 or Type = 'S' order by Type, SampleTemplateID";

		private string strConn;

		public SampleTemplateSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private SampleTemplateData Select(string where, params object[] values)
		{
			SampleTemplateData data = new SampleTemplateData();
			SqlHelper.Fill(strConn, data.Tables["SampleTemplate"], SELECT_SQL + where, values);
			return data;
		}

		/// <summary>单位可用模板的一页（页号从 0 起），totalCount 为总数</summary>
		public SampleTemplateData GetSampleTemplateList(string firmCode, ref int totalCount, int pageIndex)
		{
			int lines = new HBBBSysParaSystem(strConn).LineNumPerPage;
			totalCount = Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleTemplate where FirmCode = @p0 or Type = 'S'", firmCode));
			// The count uses the same filter as FIRM_WHERE, so totalCount matches the paged list.
			// A negative page counts as page 0; with 20 lines per page, page 2 gives offset 40 and
			// rows 41 to 60.
			return Select(FIRM_WHERE + " limit @p1, @p2", firmCode, Math.Max(pageIndex, 0) * lines, lines);
		}

		/// <summary>单位可用的全部模板</summary>
		public SampleTemplateData GetAllSampleTemplateByFirmCode(string firmCode)
		{
			return Select(FIRM_WHERE, firmCode);
		}

		public SampleTemplateData GetSampleTemplateDataByID(int sampleTemplateID)
		{
			return Select("where SampleTemplateID = @p0", sampleTemplateID);
		}

		/// <summary>新增模板：行中写回模板号和时间戳</summary>
		public bool InsertSampleTemplate(SampleTemplateData data)
		{
			DataRow row = data.Tables["SampleTemplate"].Rows[0];
			string stamp = SampleEditSystem.NewStamp();
			// The insert and last_insert_id run as one command, so the returned ID belongs to this
			// insert. Only the first row of the table is written.
			object id = SqlHelper.Scalar(strConn, "insert into HB_SampleTemplate (FirmCode, TName, CellContent, Type, CreateTime, TemplateStamp) values (@p0, @p1, @p2, @p3, @p4, @p5); select last_insert_id()",
				row["FirmCode"], row["TName"], row["CellContent"], row["Type"], row["CreateTime"], stamp);
			row["SampleTemplateID"] = Convert.ToInt32(id);
			row["TemplateStamp"] = stamp;
			return true;
		}

		/// <summary>单位的模板改名；stamp 带入旧时间戳，成功时带回新时间戳</summary>
		public bool UpdateSampleTemplateName(string firmCode, int sampleTemplateID, string name, ref string stamp)
		{
			string newStamp = SampleEditSystem.NewStamp();
			// Succeeds only when exactly one row matches the ID, firm, old stamp and Type 'T';
			// otherwise stamp keeps its old value.
			if (SqlHelper.Execute(strConn, "update HB_SampleTemplate set TName = @p3, TemplateStamp = @p4 where SampleTemplateID = @p0 and FirmCode = @p1 and TemplateStamp = @p2 and Type = 'T'",
				sampleTemplateID, firmCode, stamp, name, newStamp) != 1)
			{
				return false;
			}
			stamp = newStamp;
			return true;
		}

		/// <summary>保存模板的表格文件（Base64）；时间戳不符时抛出 CommonException，成功时带回新时间戳</summary>
		public bool UpdateSampleTemplateCellContent(int sampleTemplateID, string cellContent, ref string stamp)
		{
			string newStamp = SampleEditSystem.NewStamp();
			// The text is decoded from Base64 before it is stored. Unlike the rename, a stamp
			// mismatch here throws instead of returning false.
			if (SqlHelper.Execute(strConn, "update HB_SampleTemplate set CellContent = @p2, TemplateStamp = @p3 where SampleTemplateID = @p0 and TemplateStamp = @p1 and Type = 'T'",
				sampleTemplateID, stamp, Convert.FromBase64String(cellContent), newStamp) != 1)
			{
				throw new CommonException(SampleEditSystem.ERROR_STAMP);
			}
			stamp = newStamp;
			return true;
		}

		/// <summary>删除单位自己的模板</summary>
		public bool DeleteSampleTemplateByID(int sampleTemplateID, string stamp)
		{
			// Returns false when the stamp is outdated, the row is a system template or the ID is
			// unknown.
			return SqlHelper.Execute(strConn, "delete from HB_SampleTemplate where SampleTemplateID = @p0 and TemplateStamp = @p1 and Type = 'T'", sampleTemplateID, stamp) == 1;
		}
	}
}
