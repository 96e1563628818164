/*
 * Declares the firm operation kinds and a plain struct carrying private database code, firm code
 * and status.
 */
namespace SELSARO.HBBB.Web.aspx.AnalyseFirm
{
	/// <summary>
	/// 企业操作相关方式
	/// </summary>
	public enum FirmOperTypeEnum
	{
		FirmAdd,
		FirmTransfer,
		FirmDetails
	}

	/// <summary>
	/// 企业操作需要传递的参数
	/// </summary>
	public struct FirmParamerters
	{
		public string PrivateDbCode;
		public string FirmCode;
		public string status;
	}
}
