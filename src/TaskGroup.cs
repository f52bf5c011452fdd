/*
 * Tasks are added under a lock on the group from any thread. WaitAll waits until every added task
 * has completed.
 */
using System.Threading.Tasks;

internal class TaskGroup
{
	private StructList<Task> tasks;

	internal TaskGroup()
	{
		tasks.Initialize();
	}

	internal void Add(Task task)
	{
		lock (this)
		{
			tasks.Add(task);
		}
	}

	internal void WaitAll()
	{
		int index = 0;
		while (true)
		{
			Task task = null;
			lock (this)
			{
				for (; index < tasks.GetCount(); index++)
				{
					if (!tasks.GetItem(index).IsCompleted)
					{
						task = tasks.GetItem(index);
						break;
					}
				}
			}
			if (task == null)
			{
				break;
			}
			// Waiting outside the lock lets Add proceed. The scan then resumes at index, so tasks
			// added meanwhile are also awaited.
			task.Wait();
		}
	}
}
