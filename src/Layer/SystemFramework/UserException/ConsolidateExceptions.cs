/*
 * Three consolidation exceptions: two carry fixed messages, and one takes its texts from error
 * number 7001 through CommonException's lookup.
 */
using System;

namespace SELSARO.HBBB.SystemFramework.UserException
{
	/// <summary>用户没有定义合并工作参数</summary>
	public class NoWorkParamsException : Exception
	{
		public NoWorkParamsException() : base("合并参数未定义！")
		{
		}
	}
}

namespace SELSARO.HBBB.SystemFramework.ExceptionProcess
{
	/// <summary>样表没有定义合并属性（工作底稿）</summary>
	public class ConsolidateAttribNotDefined : UserException.CommonException
	{
		public ConsolidateAttribNotDefined() : base(7001)
		{
		}
	}

	/// <summary>合并实例还没有执行合并</summary>
	public class NotDoneConsolidation : Exception
	{
		public NotDoneConsolidation() : base("此合并实例还没有执行合并计算！")
		{
		}
	}
}
