/*
 * A holder for the elimination options. Its string fields start empty rather than null, and Sell
 * starts false.
 */
using System;

namespace SELSARO.HBBB.Common.Implement.EliminationItem
{
	/// <summary>
	/// 生成抵销分录的参数（GenerateEliminationVoucher 页给出，排队时随任务保存）。QyType 权益抵销的方式（空为不做），Sell 是否做内部销售抵销，
	/// CASet 内部往来所选的抵销关系：每个关系“号,优先单位,差额处理规则,包含本级”，以分号分隔（空为不做）。Cnn 为账套库连接串。
	/// </summary>
	public class EliminationArgs
	{
		public string QyType = "";
		public bool Sell;
		public string CASet = "";
		public string UserCode = "";
		public string FirmCode = "";
		public string FirmName = "";
		public string Cnn = "";
	}
}
