using System.Threading.Tasks;

internal class TaskGroup
{
	private 叡<Task> tasks;

	internal TaskGroup()
	{
		tasks.쎒();
	}

	internal void Add(Task task)
	{
		lock (this)
		{
			tasks.식(task);
		}
	}

	/// <summary>
	/// Tasks added while waiting are still waited on because the count is reread each pass; the
	/// lock is released before Wait so Add is not blocked.
	/// </summary>
	internal void WaitAll()
	{
		int index = 0;
		while (true)
		{
			Task task = null;
			lock (this)
			{
				// Index only moves forward, since completed tasks never become incomplete again.
				for (; index < tasks.얱(); index++)
				{
					if (!tasks.식(index).IsCompleted)
					{
						task = tasks.식(index);
						break;
					}
				}
			}
			if (task == null)
			{
				break;
			}
			task.Wait();
		}
	}
}
