using System.Threading;

/// <summary>
/// A value of T kept for each thread (the engine's compiler frames): TryGet reads the calling
/// thread's value, false while it has none; Set stores it; Release drops every thread's value, so
/// that threads start again from the value given.
/// </summary>
internal sealed class ThreadSlot<T> where T : class
{
	private ThreadLocal<T> values;

	internal ThreadSlot(T initial)
	{
		values = Create(initial);
	}

	internal bool TryGet(out T value)
	{
		value = values.Value;
		return value != null;
	}

	internal void Set(T value)
	{
		values.Value = value;
	}

	internal void Release(T initial)
	{
		ThreadLocal<T> old = values;
		values = Create(initial);
		old.Dispose();
	}

	private static ThreadLocal<T> Create(T initial)
	{
		return new ThreadLocal<T>(() => initial);
	}
}
