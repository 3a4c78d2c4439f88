using System;

namespace Wisej.Core
{
	/// <summary>
	/// Implements the Lock and Unlock extensions for objects that implement IWisejSynchronized.
	/// </summary>
	internal static class IWisejSynchronizedImplementation
	{
		/// <summary>
		/// Locks the object's SyncLock for read/write operations.
		/// </summary>
		public static void Lock(this IWisejSynchronized target)
		{
			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				// A QueuedLocker uses its own enter and exit; any other object falls back to
				// Monitor.
				if (syncLock is QueuedLocker)
					(syncLock as QueuedLocker).Enter();
				else
					System.Threading.Monitor.Enter(syncLock);
			}
		}

		/// <summary>
		/// Removes the lock on the object's SyncLock.
		/// </summary>
		public static void Unlock(this IWisejSynchronized target)
		{
			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				if (syncLock is QueuedLocker)
					(syncLock as QueuedLocker).Exit();
				else
					System.Threading.Monitor.Exit(syncLock);
			}
		}

		/// <summary>
		/// Tries to lock the object's SyncLock for read/write operations.
		/// </summary>
		public static bool TryLock(this IWisejSynchronized target)
		{
			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				if (syncLock is QueuedLocker)
					return (syncLock as QueuedLocker).TryEnter();
				return System.Threading.Monitor.TryEnter(syncLock);
			}
			// With no lock object there is nothing to wait for, so the attempt counts as success.
			return true;
		}

		/// <summary>
		/// Checks whether a thread has lock on the target object.
		/// </summary>
		public static bool IsLocked(this IWisejSynchronized target)
		{
			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				if (syncLock is QueuedLocker)
					return (syncLock as QueuedLocker).IsEntered();
				return System.Threading.Monitor.IsEntered(syncLock);
			}
			return false;
		}

		/// <summary>
		/// Executes a delegate while holding a lock on the object.
		/// </summary>
		public static void Lock(this IWisejSynchronized target, Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				if (syncLock is QueuedLocker)
					(syncLock as QueuedLocker).Enter();
				else
					System.Threading.Monitor.Enter(syncLock);

				try
				{
					// Checked after taking the lock; a disposed target skips the action silently,
					// but the lock is still released.
					if (target.IsDisposed)
						return;

					action();
				}
				finally
				{
					// Releases only if this thread still holds the lock, so an action that already
					// unlocked does not cause a second exit.
					if (syncLock is QueuedLocker)
					{
						if ((syncLock as QueuedLocker).IsEntered())
							(syncLock as QueuedLocker).Exit();
					}
					else if (System.Threading.Monitor.IsEntered(syncLock))
						System.Threading.Monitor.Exit(syncLock);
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
		/// Tries to execute a delegate while holding a lock on the object.
		/// </summary>
		public static bool TryLock(this IWisejSynchronized target, Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			var syncLock = target.SyncLock;
			if (syncLock != null)
			{
				if (syncLock is QueuedLocker)
				{
					if ((syncLock as QueuedLocker).TryEnter() == false)
						return false;
				}
				else
				{
					if (System.Threading.Monitor.TryEnter(syncLock) == false)
						return false;
				}

				try
				{
					// Returns false for a disposed target, which callers cannot tell apart from a
					// busy lock.
					if (target.IsDisposed)
						return false;

					action();
				}
				finally
				{
					if (syncLock is QueuedLocker)
					{
						if ((syncLock as QueuedLocker).IsEntered())
							(syncLock as QueuedLocker).Exit();
					}
					else if (System.Threading.Monitor.IsEntered(syncLock))
						System.Threading.Monitor.Exit(syncLock);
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
