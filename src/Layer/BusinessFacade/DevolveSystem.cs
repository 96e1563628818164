/*
 * Manages devolutions of a sample and answers how a firm relates to a sample. Eligible firms are
 * the report firms on the sample's 'A' operations, and each devolution is a 'D' operation row plus
 * firm rows in HB_SampleOperateFirm. Delete and Update change both tables in one transaction, and
 * Update is guarded by a TableStamp check. IsChangeWorkPara uses GetFirmSampleRelation and
 * GetDevolveFirmList to test a devolved scope.
 */
using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Enum;
using MySqlConnector;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样本的下放：样表所属单位把其中一些报告单位的管理交给另一单位（网点）。一次下放是 HB_SampleOperate 中
	/// OperateType 为 D 的一行，AssignFirmCode 为下放到的单位，每个样表每个网点一行；其单位（HB_SampleOperateFirm）
	/// 都是样表已下发到的单位。网点只能查看这些单位的报表。
	/// </summary>
	public class DevolveSystem
	{
		private string strConn;

		public DevolveSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表已下发到、可以下放的报告单位</summary>
		public SampleAssignData GetAvailableDevolveFirmListBySampleID(string sampleID)
		{
			SampleAssignData data = new SampleAssignData();
			// distinct collapses a firm listed under several 'A' operations of the sample into one
			// row.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"],
				"select distinct f.FirmCode as reportFirmCode, f.FirmName as reportFirmName from HB_SampleOperate o " +
				"join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID join HB_Firm f on f.FirmCode = s.ReportFirmCode " +
				"where o.SampleID = @p0 and o.OperateType = 'A' order by f.FirmCode", sampleID);
			return data;
		}

		/// <summary>样表的下放，每个网点一行</summary>
		public SampleAssignData GetDevolveListBySampleID(string sampleID)
		{
			SampleAssignData data = new SampleAssignData();
			// The left join keeps a devolution whose target firm is missing from HB_Firm, with
			// AssignFirmName null.
			SqlHelper.Fill(strConn, data.Tables["SampleOperate"],
				"select o.SampleOperateID, o.SampleID, o.AssignFirmCode, f.FirmName as AssignFirmName, o.OperatorID, " +
				"date_format(o.AssignTime, '%Y-%m-%d %H:%i:%s') as AssignTime, o.TableStamp from HB_SampleOperate o left join HB_Firm f on f.FirmCode = o.AssignFirmCode " +
				"where o.SampleID = @p0 and o.OperateType = 'D' order by o.SampleOperateID", sampleID);
			return data;
		}

		/// <summary>取消样表对一个网点的下放</summary>
		public void Delete(string sampleID, string assignFirmCode)
		{
			SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Firm rows are removed first, because this join needs the operate rows that the
				// next statement deletes.
				SqlHelper.Execute(transaction, "delete s from HB_SampleOperateFirm s join HB_SampleOperate o on o.SampleOperateID = s.SampleOperateID " +
					"where o.SampleID = @p0 and o.OperateType = 'D' and o.AssignFirmCode = @p1", sampleID, assignFirmCode);
				SqlHelper.Execute(transaction, "delete from HB_SampleOperate where SampleID = @p0 and OperateType = 'D' and AssignFirmCode = @p1", sampleID, assignFirmCode);
			});
		}

		/// <summary>样表下放给网点管理的报告单位（表 Company）</summary>
		public FirmData GetDevolveFirmList(string sampleID, string assignFirmCode)
		{
			FirmData data = new FirmData();
			// The aliases cComCode and cComAbbName fill the Company table; IsChangeWorkPara
			// filters on cComCode.
			SqlHelper.Fill(strConn, data.Tables["Company"],
				"select s.ReportFirmCode as cComCode, f.FirmName as cComAbbName from HB_SampleOperate o join HB_SampleOperateFirm s on s.SampleOperateID = o.SampleOperateID " +
				"left join HB_Firm f on f.FirmCode = s.ReportFirmCode where o.SampleID = @p0 and o.OperateType = 'D' and o.AssignFirmCode = @p1 order by s.ReportFirmCode",
				sampleID, assignFirmCode);
			return data;
		}

		/// <summary>
		/// 把一次下放的单位换成 reportFirmCodes（delFirmCodes 为去掉的单位）。返回下放的编号；时间戳已变时不改，返回空串。
		/// </summary>
		public string Update(string sampleID, string operatorID, string sampleOperateID, string reportFirmNames, string reportFirmCodes,
			string extinct, string arcFlag, string tableStamp, string assignFirmCode, string delFirmCodes)
		{
			int id = SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleOperateID);
			bool done = SqlHelper.Transaction(strConn, delegate(MySqlTransaction transaction)
			{
				// Optimistic check: the row changes only while the caller's tableStamp is still
				// stored, and a fresh stamp is written. A count other than 1, such as 0 after
				// another save, returns false before the firm list is touched.
				if (SqlHelper.Execute(transaction, "update HB_SampleOperate set OperatorID = @p2, TableStamp = @p3 where SampleOperateID = @p0 and TableStamp = @p1 and OperateType = 'D'",
					id, tableStamp, operatorID, SampleEditSystem.NewStamp()) != 1)
				{
					return false;
				}
				// The firm list is replaced wholesale by the codes that follow.
				SqlHelper.Execute(transaction, "delete from HB_SampleOperateFirm where SampleOperateID = @p0", id);
				// Entries are trimmed and blanks skipped; for example "A01, ,B02" inserts A01 and
				// B02.
				foreach (string code in reportFirmCodes.Split(','))
				{
					if (code.Trim() != "")
					{
						SqlHelper.Execute(transaction, "insert ignore into HB_SampleOperateFirm (SampleOperateID, ReportFirmCode) values (@p0, @p1)", id, code.Trim());
					}
				}
				return true;
			});
			// An empty string tells the caller the stamp was stale and nothing changed.
			return done ? id.ToString() : "";
		}

		/// <summary>下放给单位管理的已应用样表；FirmCode、CreateFirmName 为样表所属单位</summary>
		public SampleAttribData GetDevolveSampleListByFirmCode(string firmCode)
		{
			SampleAttribData data = new SampleAttribData();
			// Only applied samples (Apply 'T') are listed. coalesce falls back to the stored
			// CreateFirmName when the owner is missing from HB_Firm.
			SqlHelper.Fill(strConn, data.Tables["SampleAttrib"],
				"select a.SampleAttribID, a.FirmCode, f.FirmName, a.SName, a.SType, coalesce(f.FirmName, a.CreateFirmName) as CreateFirmName, a.Apply, a.SampleGuid, a.SampleAttribStamp " +
				"from HB_SampleAttrib a left join HB_Firm f on f.FirmCode = a.FirmCode where a.Apply = 'T' and exists (select 1 from HB_SampleOperate o " +
				"where o.SampleID = a.SampleAttribID and o.OperateType = 'D' and o.AssignFirmCode = @p0) order by a.SampleAttribID", firmCode);
			return data;
		}

		/// <summary>单位与样表的关系：自己的、下放给它的或其他</summary>
		public FirmSampleRelationEnum GetFirmSampleRelation(string sampleID, string firmCode)
		{
			// Ownership is tested first, so an owner that is also a devolution target gets
			// OWNREPORT.
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleAttrib where SampleAttribID = @p0 and FirmCode = @p1", sampleID, firmCode)) > 0)
			{
				return FirmSampleRelationEnum.OWNREPORT;
			}
			if (Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_SampleOperate where SampleID = @p0 and OperateType = 'D' and AssignFirmCode = @p1", sampleID, firmCode)) > 0)
			{
				return FirmSampleRelationEnum.DEVOLVEREPORT;
			}
			return FirmSampleRelationEnum.NONE;
		}

		/// <summary>下放给单位管理的、可合并的（已应用的）样表</summary>
		public SampleAttribData GetDevolveConsolidateSampleListByFirmCode(string firmCode)
		{
			// Returns the same list, because GetDevolveSampleListByFirmCode already restricts to
			// applied samples.
			return GetDevolveSampleListByFirmCode(firmCode);
		}
	}
}
