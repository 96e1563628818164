/*
 * Holds the SampleOperate table name as a constant; the private constructor stops instances from
 * being created.
 */
using System;

namespace SELSARO.HBBB.Common.Data.Tables
{
	/// <summary>
	/// SampleAssignData 中表的名称。
	/// </summary>
	public class SampleOperateTable
	{
		public const string TABLE_NAME = "SampleOperate";

		private SampleOperateTable()
		{
		}
	}
}
