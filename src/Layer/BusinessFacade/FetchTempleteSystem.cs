/*
 * Reads and saves one fetch template per sample in HB_FetchTemplete, keyed by the integer form of
 * the sample ID. A save stores the client's text as given, together with a fresh stamp from
 * SampleEditSystem.NewStamp, and returns that stamp to the caller.
 */
using System;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 样表的取数模板（HB_FetchTemplete）：从账务取数到样表单元的公式，客户端送来的原样保存，每个样表一份。
	/// </summary>
	public class FetchTempleteSystem
	{
		private string strConn;

		public FetchTempleteSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>样表的取数模板；没有时表 FetchTemplete 为空</summary>
		public FetchTempleteData GetFetchTempleteData(string sampleID)
		{
			FetchTempleteData data = new FetchTempleteData();
			// The sample ID is converted with Convert.ToInt32 before the query runs, so a
			// non-numeric string throws instead of returning an empty table.
			SqlHelper.Fill(strConn, data.Tables["FetchTemplete"], "select SampleID, TempleteData, TempleteStamp from HB_FetchTemplete where SampleID = @p0",
				Convert.ToInt32(sampleID));
			return data;
		}

		/// <summary>保存样表的取数模板，返回新的时间戳</summary>
		public string SaveFetchTemplete(string sampleID, string templeteData)
		{
			string stamp = SampleEditSystem.NewStamp();
			// The upsert depends on SampleID being a unique key in HB_FetchTemplete: the first
			// save inserts a row, and later saves overwrite the text and stamp in place.
			SqlHelper.Execute(strConn, "insert into HB_FetchTemplete (SampleID, TempleteData, TempleteStamp) values (@p0, @p1, @p2) " +
				"on duplicate key update TempleteData = @p1, TempleteStamp = @p2", Convert.ToInt32(sampleID), templeteData, stamp);
			return stamp;
		}
	}
}
