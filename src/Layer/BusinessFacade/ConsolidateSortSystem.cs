using System;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 合并分类（表 HB_ConsolidateSort，由合并分类部分建立）：审核部分只读单位一个样表的合并分类；表还不在时为空。
	/// </summary>
	public class ConsolidateSortSystem
	{
		private string strConn;

		public ConsolidateSortSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>单位一个样表的合并分类</summary>
		public ConsolidateSortData GetConsolidateSortListBySampleID(string firmCode, string sampleID)
		{
			ConsolidateSortData data = new ConsolidateSortData();
			if (AuditResultSystem.TableExists(strConn, "HB_ConsolidateSort"))
			{
				SqlHelper.Fill(strConn, data.Tables[ConsolidateSortData.CONSOLIDATESORT], "select ID, FirmCode, SampleID, SortName from HB_ConsolidateSort " +
					"where FirmCode = @p0 and SampleID = @p1 order by ID", firmCode, SELSARO.HBBB.Common.Util.HBBBString.GetInt(sampleID));
			}
			return data;
		}
	}
}
