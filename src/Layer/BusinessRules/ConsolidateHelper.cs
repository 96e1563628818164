/*
 * Runs one queued consolidation on a ConsolidateSystem built from the arguments' connection string
 * and returns its result.
 */
using System;
using SELSARO.HBBB.BusinessFacade;

namespace SELSARO.HBBB.BusinessRules
{
	/// <summary>排队执行的合并：任务队列以无参构造它，再以任务保存的参数（一个 ConsolidateArguments）调 ExecuteConsolidation。</summary>
	public class ConsolidateHelper
	{
		public bool ExecuteConsolidation(ConsolidateArguments arg)
		{
			return new ConsolidateSystem(arg.ConnString).Consolidate(arg);
		}
	}
}
