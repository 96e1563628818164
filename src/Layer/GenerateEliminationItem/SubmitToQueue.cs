/*
 * Runs a queued elimination task: the saved argument is cast to EliminationArgs when constructed,
 * and Execute passes it with its connection to EliminationArithmatic.
 */
using System;
using SELSARO.HBBB.Common.Implement.EliminationItem;

namespace SELSARO.HBBB.GenerateEliminationItem
{
	/// <summary>
	/// 排队生成抵销分录：任务队列以任务保存的参数（一个 EliminationArgs）构造它，再调 Execute。
	/// </summary>
	public class SubmitToQueue
	{
		private EliminationArgs args;

		public SubmitToQueue(object arg)
		{
			args = (EliminationArgs)arg;
		}

		public void Execute()
		{
			new EliminationArithmatic(args, args.Cnn).Execute();
		}
	}
}
