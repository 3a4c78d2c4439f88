using System;

namespace Wisej.Core
{
	/// <summary>
	/// Used to synchronize objects that get disposed before they are finalized.
	/// </summary>
	internal static class IWisejSynchronizedImplementation
	{
		/// <summary>
		/// Locks the synchronization object or does nothing if the object is null.
		/// </summary>
		public static void Lock(this IWisejSynchronized target)
		{
			// SyncLock may be a QueuedLocker, any other object used with Monitor, or null for no
			// locking. Every method here branches the same three ways.
			var sync = target.SyncLock;
			if (sync != null)
			{
				if (sync is QueuedLocker locker)
					locker.Enter();
				else
					System.Threading.Monitor.Enter(sync);
			}
		}

		/// <summary>
		/// Unlocks the synchronization object or does nothing if the object is null.
		/// </summary>
		public static void Unlock(this IWisejSynchronized target)
		{
			// Exit failures, such as releasing a Monitor the current thread does not hold, are
			// swallowed so Unlock never throws.
			try
			{
				var sync = target.SyncLock;
				if (sync != null)
				{
					if (sync is QueuedLocker locker)
						locker.Exit();
					else
						System.Threading.Monitor.Exit(sync);
				}
			}
			catch { } // nothing to do.
		}

		/// <summary>
		/// Unlock the target repeatedly until the IsLocked is false.
		/// </summary>
		public static void ForceUnlock(this IWisejSynchronized target)
		{
			try
			{
				int count = 0;
				// Each pass releases one nested acquisition until IsLocked reports false.
				while (IsLocked(target))
				{
					var sync = target.SyncLock;
					if (sync != null)
					{
						if (sync is QueuedLocker locker)
							locker.Exit();
						else
							System.Threading.Monitor.Exit(sync);
					}

					// safety catch.
					count++;
					// The loop stops after 100 releases so a lock that keeps reporting entered
					// cannot spin forever. Hitting the cap is logged.
					if (count >= 100)
					{
						LogManager.Log($"Exceeded {count} unlocks in ForceUnlocks");
						break;
					}
				}
			}
			catch { } // nothing to do.
		}

		/// <summary>
		/// Tries to lock the synchronization object or does nothing if object is null.
		/// Returns true if the lock is obtained, false otherwise.
		/// </summary>
		public static bool TryLock(this IWisejSynchronized target)
		{
			var sync = target.SyncLock;
			if (sync != null)
			{
				if (sync is QueuedLocker locker)
					return locker.TryEnter();
				else
					return System.Threading.Monitor.TryEnter(sync);
			}

			// With no sync object the lock counts as obtained, so callers proceed without locking.
			return true;
		}

		/// <summary>
		/// Returns true if the synchronization object is already locked.
		/// Returns false if the synchronization object is null.
		/// </summary>
		public static bool IsLocked(this IWisejSynchronized target)
		{
			var sync = target.SyncLock;
			if (sync != null)
			{
				if (sync is QueuedLocker locker)
					return locker.IsEntered();
				else
					return System.Threading.Monitor.IsEntered(sync);
			}

			return false;
		}

		/// <summary>
		/// Executes the specific action in a thread safe lock.
		/// </summary>
		public static void Lock(this IWisejSynchronized target, Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			var sync = target.SyncLock;
			if (sync != null)
			{
				if (sync is QueuedLocker locker)
					locker.Enter();
				else
					System.Threading.Monitor.Enter(sync);

				try
				{
					// The disposed check runs after the lock is acquired, so a target disposed
					// while waiting skips the action.
					if (target.IsDisposed)
						return;
					action();
				}
				finally
				{
					// The lock is exited only when still held, so an action that already released
					// it does not cause an unbalanced exit.
					if (sync is QueuedLocker queueLocker)
					{
						if (queueLocker.IsEntered())
							queueLocker.Exit();
					}
					else if (System.Threading.Monitor.IsEntered(sync))
						System.Threading.Monitor.Exit(sync);
				}
			}
			else
			{
				if (target.IsDisposed)
					return;
				action();
			}
		}

		/// <summary>
		/// Executes the specific action if it can acquire the lock on the target.
		/// </summary>
		public static bool TryLock(this IWisejSynchronized target, Action action)
		{
			// A timeout of 0 means a single attempt with no waiting.
			return TryLock(target, action, 0);
		}

		/// <summary>
		/// Executes the specific action if it can acquire the lock on the target in within the timeout.
		/// </summary>
		public static bool TryLock(this IWisejSynchronized target, Action action, int timeout)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			var sync = target.SyncLock;
			if (sync != null)
			{
				if (sync is QueuedLocker locker)
				{
					if (!locker.TryEnter(timeout))
						return false;
				}
				else
				{
					if (!System.Threading.Monitor.TryEnter(sync, timeout))
						return false;
				}

				try
				{
					// A disposed target returns false, the same result as failing to get the lock,
					// and the action does not run.
					if (target.IsDisposed)
						return false;
					action();
				}
				finally
				{
					if (sync is QueuedLocker queueLocker)
					{
						if (queueLocker.IsEntered())
							queueLocker.Exit();
					}
					else if (System.Threading.Monitor.IsEntered(sync))
						System.Threading.Monitor.Exit(sync);
				}
			}
			else
			{
				if (target.IsDisposed)
					return false;
				action();
			}

			return true;
		}
	}
}
