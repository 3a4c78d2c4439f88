using System.Reflection;

namespace Wisej.Web
{
	/// <summary>
	/// The <see cref="Cursors"/> class provides <see cref="Cursor"/> objects for common mouse cursors.
	/// </summary>
	[ApiCategory("General")]
	public sealed class Cursors
	{
		static Cursors()
		{
			// The values are CSS cursor keywords. Several names share a keyword: IBeam and Text
			// use "text", No and NotAllowed use "not-allowed", and SizeAll and Move use "move". A
			// comparison of Css values therefore cannot tell these pairs apart.
			Arrow = new Cursor(nameof(Arrow), "arrow");
			Alias = new Cursor(nameof(Alias), "alias");
			Cross = new Cursor(nameof(Cross), "crosshair");
			Copy = new Cursor(nameof(Copy), "copy");
			Cell = new Cursor(nameof(Cell), "cell");
			Default = new Cursor(nameof(Default), "default");
			Hand = new Cursor(nameof(Hand), "pointer");
			Grab = new Cursor(nameof(Grab), "grab");
			Help = new Cursor(nameof(Help), "help");
			HSplit = new Cursor(nameof(HSplit), "row-resize");
			IBeam = new Cursor(nameof(IBeam), "text");
			Text = new Cursor(nameof(Text), "text");
			No = new Cursor(nameof(No), "not-allowed");
			NotAllowed = new Cursor(nameof(NotAllowed), "not-allowed");
			None = new Cursor(nameof(None), "none");
			SizeAll = new Cursor(nameof(SizeAll), "move");
			SizeNESW = new Cursor(nameof(SizeNESW), "nesw-resize");
			// SizeNS and SizeWE use the single-direction keywords n-resize and w-resize. They do
			// not use ns-resize and ew-resize.
			SizeNS = new Cursor(nameof(SizeNS), "n-resize");
			SizeNWSE = new Cursor(nameof(SizeNWSE), "nwse-resize");
			SizeWE = new Cursor(nameof(SizeWE), "w-resize");
			VSplit = new Cursor(nameof(VSplit), "col-resize");
			WaitCursor = new Cursor(nameof(WaitCursor), "wait");
			Move = new Cursor(nameof(Move), "move");
			SizeNE = new Cursor(nameof(SizeNE), "ne-resize");
			SizeSE = new Cursor(nameof(SizeSE), "se-resize");
			SizeSW = new Cursor(nameof(SizeSW), "sw-resize");
			SizeNW = new Cursor(nameof(SizeNW), "nw-resize");
			ZoomIn = new Cursor(nameof(ZoomIn), "zoom-in");
			ZoomOut = new Cursor(nameof(ZoomOut), "zoom-out");

			// This must run after every property above has been assigned. It lists all public
			// static properties, so it covers all 29 cursors. The internal Names property is not
			// public and is excluded. Reflection does not guarantee any particular order, so Names
			// follows property order, not the order of the assignments above.
			PropertyInfo[] properties = typeof(Cursors).GetProperties(BindingFlags.Public | BindingFlags.Static);
			Names = new string[properties.Length];

			for (int i = 0; i < Names.Length; i++)
			{
				Names[i] = properties[i].Name;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursors"/> class.
		/// </summary>
		private Cursors()
		{
		}

		/// <summary>
		/// Holds the public property names such as "Arrow" and "SizeAll", not their CSS keywords.
		/// </summary>
		internal static string[] Names { get; private set; }

		/// <summary>
		/// Specifies an arrow cursor.
		/// </summary>
		public static Cursor Arrow { get; private set; }

		/// <summary>
		/// Specifies a cross-hair cursor.
		/// </summary>
		public static Cursor Cross { get; private set; }

		/// <summary>
		/// Specifies the default cursor.
		/// </summary>
		public static Cursor Default { get; private set; }

		/// <summary>
		/// Specifies a hand cursor.
		/// </summary>
		public static Cursor Hand { get; private set; }

		/// <summary>
		/// Specifies a help cursor.
		/// </summary>
		public static Cursor Help { get; private set; }

		/// <summary>
		/// Specifies a cursor indicating that the splitter can be split horizontally.
		/// </summary>
		public static Cursor HSplit { get; private set; }

		/// <summary>
		/// Specifies an I-beam cursor, which is used to show where the text cursor appears when
		/// the mouse is clicked.
		/// </summary>
		public static Cursor IBeam { get; private set; }

		/// <summary>
		/// Specifies a symbol that indicates that an item cannot be dropped at the current location.
		/// </summary>
		public static Cursor No { get; private set; }

		/// <summary>
		/// Specifies a 4-headed sizing cursor, which consists of four joined arrows that point north,
		/// south, east, and west.
		/// </summary>
		public static Cursor SizeAll { get; private set; }

		/// <summary>
		/// Specifies a double-pointed arrow cursor pointing northeast and southwest.
		/// </summary>
		public static Cursor SizeNESW { get; private set; }

		/// <summary>
		/// Specifies a double-pointed arrow pointing north and south.
		/// </summary>
		public static Cursor SizeNS { get; private set; }

		/// <summary>
		/// Specifies a double-pointed arrow cursor pointing northwest and southeast.
		/// </summary>
		public static Cursor SizeNWSE { get; private set; }

		/// <summary>
		/// Specifies a double-pointed arrow cursor pointing west and east.
		/// </summary>
		public static Cursor SizeWE { get; private set; }

		/// <summary>
		/// Specifies a cursor indicating that the splitter can be split vertically.
		/// </summary>
		public static Cursor VSplit { get; private set; }

		/// <summary>
		/// Specifies an hour-glass cursor that indicates that an operation is ongoing and that
		/// the user should wait before repeating an action.
		/// </summary>
		public static Cursor WaitCursor { get; private set; }

		/// <summary>
		/// These additional pointers map directly onto CSS keywords that have no classic Windows
		/// Forms equivalent.
		/// </summary>
		public static Cursor Move { get; private set; }
		public static Cursor SizeNE { get; private set; }
		public static Cursor SizeSE { get; private set; }
		public static Cursor SizeSW { get; private set; }
		public static Cursor SizeNW { get; private set; }
		public static Cursor Alias { get; private set; }
		public static Cursor Copy { get; private set; }
		public static Cursor Cell { get; private set; }
		public static Cursor Grab { get; private set; }
		public static Cursor Text { get; private set; }
		public static Cursor NotAllowed { get; private set; }
		public static Cursor None { get; private set; }
		public static Cursor ZoomIn { get; private set; }
		public static Cursor ZoomOut { get; private set; }
	}
}
