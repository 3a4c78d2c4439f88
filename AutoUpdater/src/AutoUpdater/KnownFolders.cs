using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Wisej.AutoUpdater
{
	public enum KnownFolder
	{
		Downloads
	}

	/// <summary>
	/// The user's known folders: the shell's on Windows, a folder of the same name in the home
	/// folder elsewhere. The folder is created when missing.
	/// </summary>
	public static class KnownFolders
	{
		private const uint KF_FLAG_CREATE = 0x00008000;

		private static readonly Guid[] folderIDs =
		{
			new Guid("374DE290-123F-4565-9164-39C4925E467B") // Downloads
		};

		public static string GetPath(KnownFolder folder)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				IntPtr path;
				Marshal.ThrowExceptionForHR(SHGetKnownFolderPath(folderIDs[(int)folder], KF_FLAG_CREATE, IntPtr.Zero, out path));
				try
				{
					return Marshal.PtrToStringUni(path);
				}
				finally
				{
					Marshal.FreeCoTaskMem(path);
				}
			}

			var result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), folder.ToString());
			Directory.CreateDirectory(result);
			return result;
		}

		[DllImport("shell32.dll")]
		private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
	}
}
