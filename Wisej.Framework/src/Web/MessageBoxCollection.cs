/*
 * Keeps one list of message boxes per session, stored in the session under the class's full name
 * and created on first access. Register and Unregister clear the read-only flag around each
 * change, so the list reports itself read-only through ICollection at other times. TopMost returns
 * the newest registered box.
 */
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Class representing a collection of MessageBoxes registered for the current session.
	/// </summary>
	class MessageBoxCollection : SynchronizedList<MessageBox>, System.Collections.Generic.ICollection<MessageBox>
	{
		internal static void Register(MessageBox box)
		{
			var collection = Instance;
			collection.readOnly = false;
			collection.Add(box);
			collection.readOnly = true;
		}

		internal static void Unregister(MessageBox box)
		{
			var collection = Instance;
			collection.readOnly = false;
			collection.Remove(box);
			collection.readOnly = true;
		}

		private static readonly string SESSION_KEY = typeof(MessageBoxCollection).FullName;

		internal static MessageBoxCollection Instance
		{
			get
			{
				object session = Application.Session;
				// Locking the session stops two threads from each creating and storing a separate
				// collection.
				lock (session)
				{
					var collection = ((dynamic)session)[SESSION_KEY] as MessageBoxCollection;
					if (collection == null)
					{
						collection = new MessageBoxCollection();
						((dynamic)session)[SESSION_KEY] = collection;
					}
					return collection;
				}
			}
		}

		internal bool readOnly = true;

		public MessageBoxCollection()
			: base()
		{
		}

		internal static MessageBox TopMost
		{
			get
			{
				// This lock differs from the session lock taken inside Instance.
				lock (typeof(MessageBox))
				{
					var collection = Instance;
					// The most recently added box counts as topmost: with three boxes, index 2 is
					// returned; with none, null.
					return collection.Count == 0 ? null : collection[collection.Count - 1];
				}
			}
		}

		bool System.Collections.Generic.ICollection<MessageBox>.IsReadOnly => this.readOnly;
	}
}
