/*
 * Stores purchase records per firm in HB_Purchase, with paged listing, a count, lookup, a
 * same-date check, insert, modify, delete and apply. A new record starts at State 0 and
 * ApplyPurchase sets State 1. Each insert, modify and apply writes a fresh TimeStamp from
 * SampleEditSystem.NewStamp. The page size comes from HBBBSysParaSystem.LineNumPerPage, and
 * GetPurchaseCount gives the total for the same firm filter.
 */
using System;
using System.Collections;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 采购记录：每个单位每个采购日期一条，应用后锁定。
	/// </summary>
	public class PurchaseSystem
	{
		private const string SELECT_SQL = "select PurchaseID, FirmCode, PurchaseDate, mCapitalization, mCapital, mSurplus, mAllot, State, TimeStamp from HB_Purchase ";

		private string strConn;

		public PurchaseSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>单位的一页采购记录（页号从 0 起），按采购日期排列</summary>
		public PurchaseData GetPurchases(string firmCode, int pageIndex)
		{
			int lines = new HBBBSysParaSystem(strConn).LineNumPerPage;
			PurchaseData data = new PurchaseData();
			// The offset is page times page size, with a negative page treated as 0. For example,
			// 20 lines and pageIndex 2 give limit 40, 20, which is rows 41 to 60. PurchaseID
			// breaks ties between records on the same date so the row order is fixed from page to
			// page.
			SqlHelper.Fill(strConn, data.Tables["PurchaseInfo"], SELECT_SQL + "where FirmCode = @p0 order by PurchaseDate, PurchaseID limit @p1, @p2",
				firmCode, Math.Max(pageIndex, 0) * lines, lines);
			return data;
		}

		public int GetPurchaseCount(string firmCode)
		{
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_Purchase where FirmCode = @p0", firmCode));
		}

		public PurchaseData GetPurchaseByPurchaseID(int purchaseID)
		{
			PurchaseData data = new PurchaseData();
			SqlHelper.Fill(strConn, data.Tables["PurchaseInfo"], SELECT_SQL + "where PurchaseID = @p0", purchaseID);
			return data;
		}

		/// <summary>单位在这一天是否已有采购记录</summary>
		public bool GetSameDate(string firmCode, DateTime purchaseDate)
		{
			// Only the date part is compared, so any time of day in purchaseDate is ignored.
			// AddPurchase does not run this check itself.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_Purchase where FirmCode = @p0 and PurchaseDate = @p1", firmCode, purchaseDate.Date)) > 0;
		}

		/// <summary>data：单位编码、采购日期、注册资本、实收资本、盈余公积、利润分配</summary>
		public bool AddPurchase(ArrayList data)
		{
			// Positions in data are fixed. The Convert calls throw on values that are not dates or
			// decimals, before anything is written.
			return SqlHelper.Execute(strConn,
				"insert into HB_Purchase (FirmCode, PurchaseDate, mCapitalization, mCapital, mSurplus, mAllot, State, TimeStamp) values (@p0, @p1, @p2, @p3, @p4, @p5, 0, @p6)",
				data[0], Convert.ToDateTime(data[1]), Convert.ToDecimal(data[2]), Convert.ToDecimal(data[3]), Convert.ToDecimal(data[4]), Convert.ToDecimal(data[5]), SampleEditSystem.NewStamp()) == 1;
		}

		/// <summary>data：采购记录号、采购日期、注册资本、实收资本、盈余公积、利润分配</summary>
		public bool ModifyPurchase(ArrayList data)
		{
			// Here data[0] is the PurchaseID, not a firm code, and State is left as it is.
			return SqlHelper.Execute(strConn,
				"update HB_Purchase set PurchaseDate = @p1, mCapitalization = @p2, mCapital = @p3, mSurplus = @p4, mAllot = @p5, TimeStamp = @p6 where PurchaseID = @p0",
				data[0], Convert.ToDateTime(data[1]), Convert.ToDecimal(data[2]), Convert.ToDecimal(data[3]), Convert.ToDecimal(data[4]), Convert.ToDecimal(data[5]), SampleEditSystem.NewStamp()) == 1;
		}

		public void Delete(int purchaseID)
		{
			SqlHelper.Execute(strConn, "delete from HB_Purchase where PurchaseID = @p0", purchaseID);
		}

		/// <summary>应用采购记录</summary>
		public bool ApplyPurchase(int purchaseID)
		{
			// Returns false when no row has this ID.
			return SqlHelper.Execute(strConn, "update HB_Purchase set State = 1, TimeStamp = @p1 where PurchaseID = @p0", purchaseID, SampleEditSystem.NewStamp()) == 1;
		}
	}
}
