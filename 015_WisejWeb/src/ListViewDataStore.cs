using System;
using System.IO;
using System.Collections.Generic;

using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// List view data content.
    /// </summary>
    internal class ListViewDataStore : IWisejSerializable
    {
        /// <summary>
        /// The owner list view instance.
        /// </summary>
        private ListView listView;

        /// <summary>
        /// The starting from item index to render.
        /// </summary>
        private int firstIndex = 0;

        /// <summary>
        /// The last item index to render.
        /// </summary>
        private int lastIndex = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewDataStore"/> class. 
        /// </summary>
        /// <param name="listView"></param>
        internal ListViewDataStore(ListView listView, int firstIndex, int lastIndex)
        {
            this.listView = listView;
            this.lastIndex = lastIndex;
            this.firstIndex = firstIndex;
        }

        /// <summary>
        /// Serializes the items that are visible in the list view to the client.
        /// </summary>
        /// <returns>
        /// true when the object has serialized itself or false to let the serializer serialize the properties automatically.
        /// </returns>
        bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
        {
            // InDataRead stays true for the whole write and is reset in the finally block, even
            // when an item fails or the list view is disposed partway through.
            listView.InDataRead = true;

            ListView.ListViewItemCollection items = this.listView.Items;
            lock (items) // protect the iteration from another thread that may be adding items.
            {
                try
                {
                    writer.Write('[');
                    var first = true;
                    var dynamicObject = new DynamicObject();
                    // The upper bound is clamped to Count - 1, so lastIndex may exceed the item
                    // count. For example, 3 items with firstIndex 0 and lastIndex 10 write items 0
                    // to 2. If firstIndex is past the end, an empty array "[]" is written.
                    for (int last = Math.Min(items.Count - 1, this.lastIndex), i = this.firstIndex; i <= last; i++)
                    {
                        if (listView.IsDisposed)
                            break;

                        // Count is read again on each pass because the bound computed above can go
                        // stale if the collection shrinks during rendering.
                        if (i >= items.Count)
                            break;

                        var item = items[i];
                        // A comma goes before every item except the first, so the output never has
                        // a leading or trailing comma.
                        if (!first)
                            writer.Write(',');
                        first = false;

                        // render the ListView item to a DynamicObject preserving 
                        // all the rendering logic in the ListViewItem class.
                        item.Render(dynamicObject);

                        // serialize the DynamicObject to JSON client compatible format.
                        writer.Write(WisejSerializer.Serialize(dynamicObject, WisejSerializerOptions.ClientCompatible));

                        // reset the DynamicObject and reuse it for the next item.
                        dynamicObject.Clear();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is only logged, and the array written so far is still closed
                    // by the finally block. The client then receives a shorter list rather than a
                    // broken one.
                    LogManager.Log(ex);
                }
                finally
                {
                    writer.Write(']');
                    listView.InDataRead = false;
                }
            }

            // Returning true always tells the serializer this object wrote itself, including when
            // an error was logged.
            return true;
        }
    }
}
