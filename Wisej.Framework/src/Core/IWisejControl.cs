using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.ComponentModel;

namespace Wisej.Core {
	/// <summary>
	/// Interface implemented by all Wisej user controls registering properties that are common to all.
	/// </summary>
	public interface IWisejControl: System.ComponentModel.IComponent, System.IDisposable, IWisejComponent {
		/// <summary>
		/// Client-side position and size of the control; Size covers the same width and height.
		/// </summary>
		Rectangle Bounds { get; set; }
		string Name { get; }
		bool Visible { get; set; }
		bool Created { get; }
		IWisejControl Parent { get; set; }
		Size Size { get; set; }
		/// <summary>
		/// Untyped collection of the child components hosted by this control.
		/// </summary>
		ICollection Children { get;  }
		bool Focus();
		void SetDesignMetrics(object metrics);
		/// <summary>
		/// Time allowed for design-time rendering of this control.
		/// </summary>
		int DesignerTimeout { get; }
		string AppearanceKey { get; }
		ClientTheme Theme { get; }
		ClientPlatform Platform { get; }
	}
}
