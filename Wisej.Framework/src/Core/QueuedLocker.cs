using System;
using System.Collections.Generic;
using System.Threading;

namespace Wisej.Core
{
	/// <summary>
	/// Re-entrant lock that grants the threads waiting for it in the order they arrived,
	/// so a request cannot be overtaken by the requests queued after it.
	/// </summary>
	internal class QueuedLocker
	{
		private readonly object sync = new object();
		private readonly LinkedList<Thread> queue = new LinkedList<Thread>();
		private Thread owner;
		private int count;

		/// <summary>
		/// Waits in line until the lock is acquired.
		/// </summary>
		public void Enter()
		{
			TryEnter(Timeout.Infinite);
		}

		/// <summary>
		/// Acquires the lock only if it is free and nobody is waiting for it.
		/// </summary>
		public bool TryEnter()
		{
			return TryEnter(0);
		}

		/// <summary>
		/// Waits in line up to <paramref name="timeout"/> milliseconds (-1 waits forever).
		/// Returns false when the lock was not acquired.
		/// </summary>
		public bool TryEnter(int timeout)
		{
			var current = Thread.CurrentThread;

			lock (this.sync)
			{
				if (this.owner == current)
				{
					this.count++;
					return true;
				}

				if (this.owner == null && this.queue.Count == 0)
				{
					Acquire(current);
					return true;
				}

				if (timeout == 0)
					return false;

				var node = this.queue.AddLast(current);
				var start = Environment.TickCount;
				try
				{
					while (this.owner != null || this.queue.First != node)
					{
						var wait = Timeout.Infinite;
						if (timeout != Timeout.Infinite)
						{
							wait = timeout - unchecked(Environment.TickCount - start);
							if (wait <= 0)
								return false;
						}

						Monitor.Wait(this.sync, wait);
					}

					Acquire(current);
					return true;
				}
				finally
				{
					// leave the line whether the lock was acquired or the wait timed out,
					// and let the next in line check whether it's its turn.
					this.queue.Remove(node);
					Monitor.PulseAll(this.sync);
				}
			}
		}

		/// <summary>
		/// Releases the lock once; the lock is free when every Enter has been matched by an Exit.
		/// </summary>
		/// <exception cref="SynchronizationLockException">The current thread doesn't own the lock.</exception>
		public void Exit()
		{
			lock (this.sync)
			{
				if (this.owner != Thread.CurrentThread)
					throw new SynchronizationLockException();

				if (--this.count == 0)
				{
					this.owner = null;
					Monitor.PulseAll(this.sync);
				}
			}
		}

		/// <summary>
		/// Returns true when the current thread owns the lock.
		/// </summary>
		public bool IsEntered()
		{
			return this.owner == Thread.CurrentThread;
		}

		private void Acquire(Thread thread)
		{
			this.owner = thread;
			this.count = 1;
		}
	}
}
