namespace Wisej.Core {
	internal interface IWisejSynchronized {
    /// <summary>
    /// Object to lock on when accessing the implementer from several threads; check IsDisposed
    /// after taking the lock.
    /// </summary>
    object SyncLock { get; }

    bool IsDisposed { get; }

    /// <summary>
    /// Gets the lock timeout in milliseconds.
    /// </summary>
    int LockTimeout { get; }
  }
}
