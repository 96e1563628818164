// The task queue's host, in place of the service TaskService: polls the queue of the system database and runs its
// tasks (SELSARO.HBBB.QueueSystem.TaskQueue in HBBB.dll). Arguments: the system database's connection string and
// the poll interval in seconds and the account database whose tasks it runs. scripts/start compiles it into the site's bin/ and starts it; scripts/stop stops it.
using System;
using System.Threading;

class TaskService
{
	static void Main(string[] args)
	{
		SELSARO.HBBB.QueueSystem.TaskQueue queue = new SELSARO.HBBB.QueueSystem.TaskQueue(args[0], args.Length > 2 ? args[2] : "");
		int seconds = args.Length > 1 ? int.Parse(args[1]) : 5;
		while (true)
		{
			try
			{
				string task = queue.RunNext(DateTime.Now);
				if (task != null)
				{
					Console.WriteLine(DateTime.Now + " ran task " + task);
					continue;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(DateTime.Now + " " + ex.Message);
			}
			Thread.Sleep(seconds * 1000);
		}
	}
}
