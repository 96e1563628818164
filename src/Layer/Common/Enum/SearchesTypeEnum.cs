/*
 * Defines the query kinds and the parameter holders shared by the index query pages and the
 * consolidation category query pages. A selection page fills an IndexSearchesParaInfo or
 * ConsolidateSearchesParaInfo, and a result page reads it back and switches on these enum members.
 * Result-page names are aliases of selection-page members, so both pages compare equal values. The
 * static helpers turn a query kind into its resource display name and a string into an
 * AnalyTypeEnum.
 */
using System;
using SELSARO.HBBB.Common.Resources;

namespace SELSARO.HBBB.Common.Enum
{
	/// <summary>
	/// 指标查询和合并分类查询的类型与参数。选择页设置的类型和结果页判断的类型名字不同：结果页的名字是选择页的
	/// 名字的别名（值相同），见 IndexSearchesTypeEnum、FirmSpreadTypeEnum。
	/// </summary>
	public class SearchesTypeEnum
	{
		/// <summary>
		/// 指标查询的类型。按单位（一个单位或分类 × 期间范围 × 指标）：ByFirmTimeIndex、ByFirmSortTimeIndex、Firm、Tree；
		/// 按指标（一个指标 × 单位或分类 × 期间范围）：ByIndex*，结果页称作 *Contrast；
		/// 按期间（一期 × 单位或分类 × 指标）：Accross*，结果页称作 TimerSearches、Firm*Contrast（计算方法不可改）。
		/// </summary>
		public enum IndexSearchesTypeEnum
		{
			ByFirmTimeIndex,
			ByFirmSortTimeIndex,
			Firm,
			Tree,
			ByIndexFirmTime,
			ByIndexFirmSortTime,
			ByIndexTimeFirm,
			ByIndexTimeFirmSort,
			AccrossFirmAndIndexSearches,
			AccrossFirmSortAndIndexSearches,
			AccrossFirmAndIndexSortSearches,
			AccrossFirmSortAndIndexSortSearches,
			/// <summary>
			/// Aliases start here. Each one equals one of the eight ByIndex or Accross members
			/// above, e.g. TimerSearches == AccrossFirmAndIndexSearches == 8.
			/// </summary>
			FirmSelectedContrast = ByIndexFirmTime,
			IndexCountFirmContrast = ByIndexFirmSortTime,
			IndexTimerPeriodContrast = ByIndexTimeFirm,
			IndexRangeTimerContrast = ByIndexTimeFirmSort,
			TimerSearches = AccrossFirmAndIndexSearches,
			FirmCountContrast = AccrossFirmSortAndIndexSearches,
			FirmRangeContrast = AccrossFirmAndIndexSortSearches,
			FirmMulRangeContrast = AccrossFirmSortAndIndexSortSearches
		}

		/// <summary>查询的对象：单位（Firm 及其别名）或单位分类（FirmSort 及其别名，展开为分类中的单位后合计）</summary>
		public enum FirmSpreadTypeEnum
		{
			Firm,
			FirmSort,
			/// <summary>
			/// Every alias maps to 0 or 1, so code that tests for Firm also accepts FirmSelect,
			/// FirmSpread and AccrossFirm.
			/// </summary>
			FirmSelect = Firm,
			FirmSpread = Firm,
			AccrossFirm = Firm,
			SortSelect = FirmSort,
			TreeSpread = FirmSort,
			AccrossFirmSort = FirmSort
		}

		/// <summary>
		/// 合并分类查询：同一分类的期间范围（BySameSort*，结果页称作 Time、VolveTime）或多个分类的一期（BySpanSort*）；
		/// 坐标颠倒的两种（结果页称作 VolveTime、Volve）计算方法不可改。
		/// </summary>
		public enum ConsolidateSearchesTypeEnum
		{
			BySameSortXIndexYTime,
			BySameSortXTimeYIndex,
			BySpanSortXIndexYSort,
			BySpanSortXSortYIndex,
			/// <summary>
			/// BySpanSortXIndexYSort (2) has no alias.
			/// </summary>
			Time = BySameSortXIndexYTime,
			VolveTime = BySameSortXTimeYIndex,
			Volve = BySpanSortXSortYIndex
		}

		/// <summary>计算方法：数值、定基比（与第一期比）、环比（与上一期比）</summary>
		public enum AnalyTypeEnum
		{
			Normal,
			FixRate,
			LoopRate
		}

		/// <summary>指标查询的参数（选择页存入会话 IndexSearchesParaInfo，结果页读出）</summary>
		public class IndexSearchesParaInfo
		{
			public int SampleID;
			public string SampleType;
			public IndexSearchesTypeEnum IndexSearchesType;
			public FirmSpreadTypeEnum FirmSpreadType;
			public string SearchesTypeName;
			public string SearchesTableName;
			/// <summary>单位：[i,0] 编码，[i,1] 名称</summary>
			public string[,] FirmCodeArray;
			/// <summary>单位分类：[i,0] 节点号，[i,1] 名称</summary>
			public string[,] FirmSortArray;
			/// <summary>指标：[i,0] 编码（别名或复合指标的算式），[i,1] 类型 B/C，[i,3] 名称</summary>
			public string[,] IndexArray;
			public string[,] BasicIndexArray;
			public string[,] ComplexIndexArray;
			public string[] SheetIDArray;
			/// <summary>期间：[0,0] 起，[1,0] 止（按期间查询只有 [0,0]）</summary>
			public string[,] TimeArray;
			public AnalyTypeEnum AnalyType;
			public string XAxesIsTotal;
			public string YAxesIsTotal;
		}

		/// <summary>合并分类查询的参数（会话 ConsolidateSearchesParaInfo）</summary>
		public class ConsolidateSearchesParaInfo
		{
			public int SampleID;
			public string SampleType;
			public string FirmCode;
			public string FirmName;
			public ConsolidateSearchesTypeEnum ConsolidateSearchesType;
			public string SearchesTypeName;
			public string SearchesTableName;
			/// <summary>合并分类：[i,0] 编号，[i,1] 名称</summary>
			public string[,] SortIDArray;
			public string[,] IndexArray;
			/// <summary>期间：起、止</summary>
			public string[] TimeArray;
			public AnalyTypeEnum AnalyType;
			public string XAxesIsTotal;
			public string YAxesIsTotal;
		}

		private SearchesTypeEnum()
		{
		}

		/// <summary>查询类型的名称（资源 Content.IndexSearches.&lt;类型&gt;）</summary>
		public static string GetIndexSearchesTypeName(IndexSearchesTypeEnum type)
		{
			// One key per IndexSearchesTypeEnum position from 0 to 11, in firm / firm-sort pairs.
			// An alias uses its target's entry: FirmSelectedContrast = ByIndexFirmTime = 4 gives
			// Content.IndexSearches.ByIndexFirm. Firm (2) and Tree (3) reuse the ByFirm and
			// ByFirmSort names of positions 0 and 1.
			string[] keys = { "ByFirm", "ByFirmSort", "ByFirm", "ByFirmSort", "ByIndexFirm", "ByIndexFirmSort", "ByIndexFirm", "ByIndexFirmSort",
								"ByTimeFirm", "ByTimeFirmSort", "ByTimeFirm", "ByTimeFirmSort" };
			return HBBBResources.HBBBRes().HBBBResMgr.GetString("Content.IndexSearches." + keys[(int)type]);
		}

		/// <summary>由 Normal、FixRate、LoopRate 取计算方法，其他为 Normal</summary>
		public static AnalyTypeEnum GetAnalyTypeEnumByStringValue(string value)
		{
			// The comparison is exact and case-sensitive, so "fixrate", null and an empty string
			// all give Normal.
			if (value == "FixRate")
			{
				return AnalyTypeEnum.FixRate;
			}
			return value == "LoopRate" ? AnalyTypeEnum.LoopRate : AnalyTypeEnum.Normal;
		}
	}
}
