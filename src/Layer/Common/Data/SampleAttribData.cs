/*
 * Defines one SampleAttrib table with twelve columns, a typed accessor for it, and constants for
 * two of its column names.
 */
using System;
using System.Data;

namespace SELSARO.HBBB.Common.Data
{
	/// <summary>
	/// 样表属性（表 HB_SampleAttrib）：表 SampleAttrib。SType 期间类型 O/Y/H/S/M/D，
	/// Apply 应用状态 F 未应用 / T 应用 / U 停用；SampleAttribStamp 每次修改都会更新。
	/// </summary>
	public class SampleAttribData : DataSet
	{
		public SampleAttribData()
		{
			DataSetName = "SampleAttribData";
			DataTable table = Tables.Add("SampleAttrib");
			table.Columns.Add("SampleAttribID", typeof(int));
			table.Columns.Add("FirmCode", typeof(string));
			table.Columns.Add("FirmName", typeof(string));
			table.Columns.Add("SName", typeof(string));
			// SType and Apply hold one-letter string codes, so filters compare text, for example
			// Apply = 'T'.
			table.Columns.Add("SType", typeof(string));
			table.Columns.Add("SException", typeof(string));
			table.Columns.Add("CreateFirmName", typeof(string));
			table.Columns.Add("CreateTime", typeof(string));
			table.Columns.Add("Memo", typeof(string));
			table.Columns.Add("Apply", typeof(string));
			table.Columns.Add("SampleGuid", typeof(string));
			table.Columns.Add("SampleAttribStamp", typeof(string));
		}

		/// <summary>
		/// These constants are declared after the constructor, but they are compile-time strings,
		/// so their position has no effect. They cover only the SampleAttribID and SName columns.
		/// </summary>
		public const string C_SampleAttribID = "SampleAttribID";
		public const string C_SName = "SName";

		public DataTable SampleAttrib
		{
			get { return Tables["SampleAttrib"]; }
		}
	}
}
