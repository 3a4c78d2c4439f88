using System.IO;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// A change to one item of a <see cref="ListView"/> sent to the client in a single "updateItems" call.
	/// Serialized as { type, index, item } where item is the rendered item (absent for a deletion).
	/// </summary>
	internal class UpdateAction : IWisejSerializable
	{
		/// <summary>
		/// Kind of change.
		/// </summary>
		public enum ActionType
		{
			Insert,
			Update,
			Delete
		}

		/// <summary>
		/// The changed item; null for <see cref="ActionType.Delete"/>.
		/// </summary>
		public ListViewItem Item;

		/// <summary>
		/// The client index of the item.
		/// </summary>
		public int Index;

		/// <summary>
		/// Kind of change.
		/// </summary>
		public ActionType Type;

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			var data = new DynamicObject();
			dynamic action = data;
			action.type = this.Type;
			action.index = this.Index;
			if (this.Item != null)
				action.item = this.Item.Render();

			writer.Write(WisejSerializer.Serialize(data, options));
			return true;
		}
	}
}
