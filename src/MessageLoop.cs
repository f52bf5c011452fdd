/*
 * Provides a message pump so that a thread that blocks on a task can still run the callbacks
 * posted to its synchronization context. RunInMessageLoop installs a MessageLoopContext as the
 * current SynchronizationContext and also stores it in a thread-local slot. WaitWithMessageLoop
 * reads that slot: if a context is stored, the context drains its queue on the waiting thread
 * until the task finishes; otherwise the thread simply blocks. Post only enqueues a callback. Send
 * posts a wrapper and then waits on the context's monitor until the loop has run it.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Xml.Serialization;

	internal class MessageLoopRunner
	{
		private sealed class MessageLoopContext : SynchronizationContext
		{
			/// <summary>
			/// Queue of callbacks with their state. Post adds to it, and Run takes items out and
			/// invokes them in the order they were added.
			/// </summary>
			private BlockingCollection<KeyValuePair<SendOrPostCallback, object>> m_messagesBlockingCollection;

			/// <summary>
			/// m_waiting and sendCompleted form the handshake between Send and the wrapper that the
			/// loop runs. Both are touched only under lock(this).
			/// </summary>
			private bool m_waiting;

			private bool sendCompleted;

			private bool running;

			private int threadId;

			internal MessageLoopContext()
			{
				m_messagesBlockingCollection = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
				// Records the thread that created the context, so IsOwnThread can tell whether a
				// stored context belongs to the calling thread.
				threadId = MessageLoopRunner.GetCurrentThreadId();
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				m_messagesBlockingCollection.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				Exception error = null;
				Post(delegate(object A_0)
				{
					try
					{
						d.Invoke(state);
					}
					catch (Exception ex)
					{
						error = ex;
					}
					// The flag is set under the lock, and Pulse is called only if Send is already
					// waiting. If the wrapper finishes before Send takes the lock, Send sees
					// sendCompleted and skips Wait, so the wakeup is not lost.
					lock (this)
					{
						sendCompleted = true;
						if (m_waiting)
						{
							Monitor.Pulse(this);
						}
					}
				}, null);
				lock (this)
				{
					if (!sendCompleted)
					{
						m_waiting = true;
						Monitor.Wait(this);
						m_waiting = false;
					}
					// Resets the handshake so the next Send starts fresh.
					sendCompleted = false;
				}
				if (error != null)
				{
					// Rethrows the callback's exception on the sending thread and keeps its
					// original stack trace.
					ExceptionDispatchInfo.Capture(error).Throw();
				}
			}

			internal void Run(Task task)
			{
				// An already finished task needs no loop. Callbacks already queued are run without
				// blocking, and then Run returns.
				if (task.IsCompleted)
				{
					while (m_messagesBlockingCollection.TryTake(out var value))
					{
						value.Key.Invoke(value.Value);
					}
					return;
				}
				running = true;
				// The continuation posts the stop request through the queue. This wakes the
				// blocking Take, and callbacks queued before the request still run first.
				task.ContinueWith(delegate
				{
					Post(delegate
					{
						running = false;
					}, null);
				});
				while (running)
				{
					// Take blocks until a callback arrives, so the loop waits instead of spinning.
					KeyValuePair<SendOrPostCallback, object> keyValuePair = m_messagesBlockingCollection.Take();
					keyValuePair.Key.Invoke(keyValuePair.Value);
				}
			}

			internal bool IsOwnThread()
			{
				return threadId == MessageLoopRunner.GetCurrentThreadId();
			}
		}

		/// <summary>
		/// Per-thread slot for the context installed by RunInMessageLoop. WaitWithMessageLoop reads
		/// it.
		/// </summary>
		private static ThreadLocal<MessageLoopContext> currentContext = new ThreadLocal<MessageLoopContext>();

		internal static void MemoryBarrier()
		{
			Interlocked.MemoryBarrier();
		}

		[SpecialName]
		internal static int GetCurrentThreadId()
		{
			return Environment.CurrentManagedThreadId;
		}

		/// <summary>
		/// Runs action under a fresh message-loop context when another context is current, so
		/// continuations queue here instead of going back to it; the previous context is restored
		/// afterwards, even if action throws.
		/// </summary>
		internal static void RunInMessageLoop(Action action)
		{
			SynchronizationContext current = null;
			MessageLoopContext value = currentContext.Value;
			// If this thread already owns a context, that context is reused, current stays null,
			// and nothing is restored afterwards.
			if (value == null || !value.IsOwnThread())
			{
				current = SynchronizationContext.Current;
				if (current != null)
				{
					SynchronizationContext.SetSynchronizationContext(currentContext.Value = new MessageLoopContext());
				}
			}
			try
			{
				action();
			}
			finally
			{
				if (current != null)
				{
					currentContext.Value = value;
					SynchronizationContext.SetSynchronizationContext(current);
				}
			}
		}

		internal static void WaitWithMessageLoop(Task task)
		{
			MessageLoopContext value = currentContext.Value;
			if (value != null)
			{
				value.Run(task);
			}
			else
			{
				task.Wait();
			}
			// Rethrows a task fault directly rather than wrapped in an AggregateException.
			task.GetAwaiter().GetResult();
		}
	}
