using System;
using Wisej.Core;
using System.Data.Common;
using System.IO;

namespace Wisej.Web
{
	/// <summary>
	/// Writes the visible items from firstIndex to lastIndex, both inclusive, as a JSON array.
	/// </summary>
	internal class ListViewDataStore : IWisejSerializable
	{
		// item state flag of the items that are not serialized.
		private const uint SkippedItemState = 32;

		ListView listView;
		int firstIndex;
		int lastIndex;

		internal ListViewDataStore(ListView listView, int firstIndex, int lastIndex)
		{
			this.listView = listView;
			this.lastIndex = lastIndex;
			this.firstIndex = firstIndex;
		}

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			// Flags the read so other code can tell that items are being serialized.
			listView.InDataRead = true;

			var items = listView.Items;

			lock (items)
			{
				int count = 0;
				try
				{
					writer.Write("[");
					var obj = new DynamicObject();

					bool first = true;
					count = items.Count;
					// Inclusive count: firstIndex 10 and lastIndex 19 give 10 items.
					int total = lastIndex - firstIndex + 1;
					for (int index = listView.ToRealIndex(firstIndex); index < count && total > 0 && !listView.IsDisposed; index++)
					{
						// we might have to resync and get less items in the meantime, so
						// we need to break if we get to the end of the collection.
						// it's better than just throwing an exception.
						if (index >= items.Count)
							break;

						var item = items[index];

						// Skipped items do not count toward total, so later items take their place
						// in the range.
						if (listView.GetItemState(item.Index)[SkippedItemState])
							continue;

						try
						{
							obj.Clear();
							item.Render(obj);
						}
						catch (Exception ex)
						{
							// A failing Render still emits the partially filled object, which
							// keeps the array in step.
							LogManager.Log(ex);
						}

						if (!first)
							writer.Write(",");

						total--;
						first = false;

						writer.Write(WisejSerializer.Serialize(obj, WisejSerializerOptions.CamelCase));
					}
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
				}
				finally
				{
					// Closing the array in finally keeps the JSON well formed even after an
					// exception.
					writer.Write("]");
					listView.InDataRead = false;
				}
			}

			return true;
		}
	}
}
