using System;
using System.Runtime.InteropServices;

namespace Wisej.Base
{
	/// <summary>
	/// Calls into the Windows API, used by the design-time rendering.
	/// </summary>
	internal static class WinSDK
	{
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);
	}
}
