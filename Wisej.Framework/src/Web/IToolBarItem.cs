using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the interface for objects that represent an item in a <see cref="ToolBar"/> class.
	/// </summary>
	public interface IToolBarItem : System.ComponentModel.IComponent, IDisposable, Wisej.Core.IWisejComponent, Wisej.Core.IWisejSerializable {

		/// <summary>
		/// Gets or sets the component name.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the item is visible.
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the item is enabled.
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// Gets or sets the sizing mode of the item.
		/// </summary>
		ToolBarButtonSizeMode SizeMode { get; set; }

		/// <summary>
		/// Gets the owner ToolBar that contains this item.
		/// </summary>
		ToolBar Parent { get; }
	} //interface
} //namespace
