/*
 * Declares user32 and gdi32 entry points together with the Win32 constants, flags and structures
 * they exchange, plus helpers that split and build the packed coordinates carried in a message's
 * lParam. The structures use sequential layout so their fields are marshaled in the declared order
 * the native calls expect.
 */
using System;
using System.Runtime.InteropServices;

namespace Wisej.Base
{
	/// <summary>
	/// Windows API calls, messages and structures used by the designers.
	/// </summary>
	internal static class WinSDK
	{
		public const int GWL_EXSTYLE = -20;

		public const int WM_PAINT = 0x000F;
		public const int WM_ERASEBKGND = 0x0014;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCHITTEST = 0x0084;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_LBUTTONDOWN = 0x0201;

		/// <summary>
		/// Values returned for WM_NCHITTEST when the point lies on the horizontal or vertical
		/// scroll bar.
		/// </summary>
		public const int HTHSCROLL = 6;
		public const int HTVSCROLL = 7;

		/// <summary>
		/// The Flags attribute lets the options be combined with bitwise OR into the single
		/// RedrawWindow argument.
		/// </summary>
		[Flags]
		public enum RedrawWindowOptions : uint
		{
			RDW_INVALIDATE = 0x0001,
			RDW_NOERASE = 0x0020,
			RDW_NOCHILDREN = 0x0040,
			RDW_UPDATENOW = 0x0100,
			RDW_FRAME = 0x0400,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NCCALCSIZE_PARAMS
		{
			public RECT rcNewWindow;
			public RECT rcOldWindow;
			public RECT rcClient;
			public IntPtr lppos;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			/// <summary>
			/// Bool fields in a marshaled struct default to the four-byte Win32 BOOL, matching the
			/// native layout.
			/// </summary>
			public bool fErase;
			public RECT rcPaint;
			public bool fRestore;
			public bool fIncUpdate;
			/// <summary>
			/// Fixed 32-byte reserved block, so the managed struct has the native size.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] rgbReserved;
		}

		/// <summary>
		/// The Unicode char set marshals the char fields as two-byte WCHARs, matching the wide
		/// TEXTMETRICW that GetTextMetricsW fills.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct TEXTMETRIC
		{
			public int tmHeight;
			public int tmAscent;
			public int tmDescent;
			public int tmInternalLeading;
			public int tmExternalLeading;
			public int tmAveCharWidth;
			public int tmMaxCharWidth;
			public int tmWeight;
			public int tmOverhang;
			public int tmDigitizedAspectX;
			public int tmDigitizedAspectY;
			public char tmFirstChar;
			public char tmLastChar;
			public char tmDefaultChar;
			public char tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}

		public static int GET_X_LPARAM(IntPtr lParam)
		{
			// The low word is cast to short, so points left of the origin come back negative:
			// lParam 0x0005FFFE gives x = -2.
			return (short)((long)lParam & 0xFFFF);
		}

		public static int GET_Y_LPARAM(IntPtr lParam)
		{
			// Shifts out the low word and sign-extends the high one: for 0x0005FFFE, y = 5.
			return (short)(((long)lParam >> 16) & 0xFFFF);
		}

		public static int MAKELPARAM(int low, int high)
		{
			// Inverse of the two readers; low is masked to 16 bits so a negative value cannot
			// spill into the high word, so MAKELPARAM(-2, 5) gives 0x0005FFFE.
			return (high << 16) | (low & 0xFFFF);
		}

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool LockWindowUpdate(IntPtr hWndLock);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowOptions flags);

		/// <summary>
		/// Each BeginPaint must be paired with EndPaint on the same PAINTSTRUCT, passed back by
		/// ref.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr BeginPaint(IntPtr hWnd, out PAINTSTRUCT lpPaint);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

		/// <summary>
		/// This DC covers the whole window, nonclient area included, and must be released with
		/// ReleaseDC.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetTextMetricsW(IntPtr hdc, out TEXTMETRIC lptm);
	}
}
