using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Core
{
    /// <summary>
    /// Represent the collection of sessions running in the current application instance.
    /// </summary>
    /// <NoSubclasses/>
    [ApiCategory("General/Application")]
    public class ClientCollection : IList<Client>
    {
        /// <summary>
        /// The backing list is changed only through the internal Add and Remove, both under a lock
        /// on this instance. Public reads and enumeration take no lock.
        /// </summary>
        List<Client> list = new List<Client>();

        /// <summary>
        /// Indexer of the clients in this application instance.
        /// </summary>
        public Client this[int index]
        {
            get
            {
                return this.list[index];
            }
            set
            {
                // The collection is read-only to callers, so replacing an entry by index always
                // throws.
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets the number of clients in this application instance.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

        /// <summary>
        /// Adds a server session with the given session id to the clients collection.
        /// </summary>
        /// <param name="clientId">The client unique id.</param>
        /// <param name="browser">The ClientBrowser instance to associate to the client.</param>
        internal void Add(string clientId, ClientBrowser browser)
        {
            // A null or empty id, or a null browser, is ignored silently, so a failed registration
            // leaves no trace in the collection.
            if (string.IsNullOrEmpty(clientId))
                return;

            if (browser == null)
                return;

            lock (this)
            {
                // One Client entry is kept per id. Later browsers with the same id join the
                // existing entry and keep the IP address recorded by the first browser.
                var client = this.list.FirstOrDefault(c => c.ID == clientId);

                if (client == null)
                {
                    client = new Client(clientId, browser.IPAddress);
                    this.list.Add(client);
                }

                client.AddBrowser(browser);
            }
        }

        /// <summary>
        /// Removes a server session with the given session id from the clients collection.
        /// </summary>
        /// <param name="clientId">The client unique id.</param>
        /// <param name="browser">The ClientBrowser instance to disassociate from the client.</param>
        internal void Remove(string clientId, ClientBrowser browser)
        {
            lock (this)
            {
                // Removing an unknown id does nothing.
                var client = this.list.FirstOrDefault(s => s.ID == clientId);
                if (client != null)
                {
                    client.RemoveBrowser(browser);

                    // The client is dropped only when its last session is removed. With two
                    // browsers, the first removal leaves the entry in place and the second removes
                    // it.
                    if(client.SessionCount == 0)
                        this.list.Remove(client);
                }
            }
        }

        /// <summary>
        /// Clears the clients collection.
        /// </summary>
        internal void Clear()
        {
            // Clear runs without the lock that Add and Remove take.
            this.list.Clear();
        }

        #region IList<Client>        

        bool ICollection<Client>.Contains(Client item)
        {
            return this.list.Contains(item);
        }

        void ICollection<Client>.CopyTo(Client[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        IEnumerator<Client> IEnumerable<Client>.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        int IList<Client>.IndexOf(Client item)
        {
            return this.list.IndexOf(item);
        }

        bool ICollection<Client>.IsReadOnly
        {
            // Reports read-only, matching the mutating interface members below, which all throw.
            get { return true; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        void ICollection<Client>.Add(Client item)
        {
            throw new System.InvalidOperationException();
        }

        void ICollection<Client>.Clear()
        {
            throw new System.InvalidOperationException();
        }

        void IList<Client>.Insert(int index, Client item)
        {
            throw new System.InvalidOperationException();
        }

        bool ICollection<Client>.Remove(Client item)
        {
            throw new System.InvalidOperationException();
        }

        void IList<Client>.RemoveAt(int index)
        {
            throw new System.InvalidOperationException();
        }

        #endregion
    }
}
