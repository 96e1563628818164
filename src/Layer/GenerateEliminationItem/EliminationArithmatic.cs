using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.BusinessFacade;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Util;

namespace SELSARO.HBBB.GenerateEliminationItem
{
	/// <summary>
	/// 抵销分录的计算。这里是等效持股比例：各单位在一期报表的附加表“投资”（表 Invest：OtherFirmCode 被投资单位、
	/// InvestValue 长期投资账面值、ShareProportion 直接持股比例，小数）给出合并范围内的直接持股，母公司对其他单位的
	/// 等效持股比例为经范围内各条持股路径的直接持股比例之积的和（交叉持股时反复计算直到稳定）。
	/// </summary>
	public class EliminationArithmatic
	{
		private string strConn;

		public EliminationArithmatic(string accConnStr)
		{
			strConn = accConnStr;
		}

		/// <summary>母公司对合并范围（sonTable 的 JoinFirmCode、JoinFirmName）中每个其他单位的等效持股比例</summary>
		public EquivalentShareProportionData ComputingEquivalentShareProportion(string sampleID, string period, string fatherFirmCode, string fatherFirmName, DataTable sonTable)
		{
			ArrayList codes = new ArrayList();
			foreach (DataRow son in sonTable.Rows)
			{
				codes.Add(HBBBString.ToString(son["JoinFirmCode"]));
			}
			if (!codes.Contains(fatherFirmCode))
			{
				codes.Add(fatherFirmCode);
			}
			int n = codes.Count;
			int father = codes.IndexOf(fatherFirmCode);
			double[,] direct = new double[n, n];
			ReportSystem report = new ReportSystem(strConn);
			for (int i = 0; i < n; i++)
			{
				DataSet invest = report.RetrieveInvestData(HBBBString.GetInt(sampleID), (string)codes[i], period);
				if (!invest.Tables.Contains("Invest") || !invest.Tables["Invest"].Columns.Contains("OtherFirmCode") || !invest.Tables["Invest"].Columns.Contains("ShareProportion"))
				{
					continue;
				}
				foreach (DataRow row in invest.Tables["Invest"].Rows)
				{
					int j = codes.IndexOf(HBBBString.ToString(row["OtherFirmCode"]));
					double share;
					if (j >= 0 && j != i && double.TryParse(HBBBString.ToString(row["ShareProportion"]), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out share))
					{
						direct[i, j] += share;
					}
				}
			}
			// 等效比例 E[j] = 直接[母,j] + Σ E[k]·直接[k,j]（k 不是母公司）
			double[] equivalent = new double[n];
			for (int round = 0; round < 100; round++)
			{
				double change = 0;
				for (int j = 0; j < n; j++)
				{
					if (j == father)
					{
						continue;
					}
					double value = direct[father, j];
					for (int k = 0; k < n; k++)
					{
						if (k != father && k != j)
						{
							value += equivalent[k] * direct[k, j];
						}
					}
					change = Math.Max(change, Math.Abs(value - equivalent[j]));
					equivalent[j] = value;
				}
				if (change < 1e-12)
				{
					break;
				}
			}
			EquivalentShareProportionData data = new EquivalentShareProportionData();
			foreach (DataRow son in sonTable.Rows)
			{
				string code = HBBBString.ToString(son["JoinFirmCode"]);
				if (code != fatherFirmCode)
				{
					data.Tables[EquivalentShareProportionData.RESTable].Rows.Add(new object[] { code, HBBBString.ToString(son["JoinFirmName"]), (decimal)Math.Round(equivalent[codes.IndexOf(code)], 10) });
				}
			}
			return data;
		}
	}
}
