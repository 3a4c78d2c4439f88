using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides methods to place data on and retrieve data from the system clipboard.
	/// </summary>
	[ApiCategory(ApiCategory.General)]
	public static class Clipboard
	{
		/// <summary>
		/// Each session keeps one clipboard, stored in session state under the IDataObject type's
		/// full name. Without a session, reads return null and writes are dropped.
		/// </summary>
		private static IDataObject DataObject
		{
			get
			{
				if (Application.Session != null)
					return Application.Session[typeof(IDataObject).FullName] as IDataObject;

				return null;
			}
			set
			{
				if (Application.Session != null)
					Application.Session[typeof(IDataObject).FullName] = value;
			}
		}

		/// <summary>
		/// Removes all data from the System.Windows.Forms.Clipboard.
		/// </summary>
		public static void Clear()
		{
			// After clearing, the Contains methods return false, GetText returns an empty string,
			// GetFileDropList returns an empty collection, and the other getters return null.
			DataObject = null;
		}

		/// <summary>
		/// Indicates if an audio stream is currently the data type on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static bool ContainsAudio()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return false;
			}

			// With autoconvert off, only data stored under the exact WaveAudio format counts.
			return dataObject.GetDataPresent(DataFormats.WaveAudio, false);
		}

		/// <summary>
		/// Indicates if data in the specified format is currently on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="format">The data format to evaluate.</param>
		/// <returns></returns>
		public static bool ContainsData(string format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return false;
			}

			return dataObject.GetDataPresent(format, false);
		}

		/// <summary>
		/// Indicates if a System.Collections.Specialized.StringCollection containing file drop list items is currently the data type on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static bool ContainsFileDropList()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return false;
			}
			// autoconvert==true so that extra file formats are recognized.
			return dataObject.GetDataPresent(DataFormats.FileDrop, true);
		}

		/// <summary>
		/// Indicates if an image is currently the data type on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static bool ContainsImage()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return false;
			}
			// autoconvert==true so that Tiff, Dib,.. images are recognized.
			return dataObject.GetDataPresent(DataFormats.Bitmap, true);
		}

		/// <summary>
		/// Indicates if text data is currently the data type on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static bool ContainsText()
		{
			return Clipboard.ContainsText(TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Returns a Boolean indicating whether data in the specified System.Windows.Forms.TextDataFormat is currently on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="format">The TextDataFormat of the data to validate on the Clipboard.</param>
		/// <returns></returns>
		public static bool ContainsText(TextDataFormat format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return false;
			}

			return dataObject.GetDataPresent(ConvertToDataFormats(format), false);
		}

		/// <summary>
		/// Any value not listed, including an undefined enum value, falls back to UnicodeText. This
		/// way the Contains, Get and Set methods always use a named format.
		/// </summary>
		private static string ConvertToDataFormats(TextDataFormat format)
		{
			switch (format)
			{
				case TextDataFormat.UnicodeText:
					return DataFormats.UnicodeText;
				case TextDataFormat.Rtf:
					return DataFormats.Rtf;
				case TextDataFormat.Html:
					return DataFormats.Html;
				case TextDataFormat.CommaSeparatedValue:
					return DataFormats.CommaSeparatedValue;
				default:
					return DataFormats.UnicodeText;
			}
		}

		/// <summary>
		/// Retrieves audio data from the System.Windows.Forms.Clipboard in the form of a System.IO.Stream.
		/// </summary>
		/// <returns></returns>
		public static Stream GetAudioStream()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return null;
			}

			// Data stored under WaveAudio that is not a Stream yields null.
			return dataObject.GetData(DataFormats.WaveAudio, false) as Stream;
		}

		/// <summary>
		/// Retrieves data in the specified format from the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="format">The data format. For predefined values, see System.Windows.Forms.DataFormats.</param>
		/// <returns></returns>
		public static object GetData(string format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return null;
			}

			return dataObject.GetData(format);
		}

		/// <summary>
		/// Retrieves the data that is currently on the Clipboard.
		/// </summary>
		/// <returns></returns>
		public static IDataObject GetDataObject()
		{
			return DataObject;
		}

		/// <summary>
		/// Retrieves a collection of file names representing files that have been copied to the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static StringCollection GetFileDropList()
		{
			IDataObject dataObject = GetDataObject();
			// A collection is always returned, never null. It is empty when there is no clipboard
			// or no string array under FileDrop.
			var stringCollection = new StringCollection();
			if (dataObject != null)
			{
				var strArray = dataObject.GetData(DataFormats.FileDrop, true) as string[];
				if (strArray != null)
				{
					stringCollection.AddRange(strArray);
				}
			}

			return stringCollection;
		}

		/// <summary>
		/// Retrieves an image from the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <returns></returns>
		public static Image GetImage()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject == null)
			{
				return null;
			}

			return dataObject.GetData(DataFormats.Bitmap, true) as Image;
		}

		/// <summary>
		/// Retrieves text data from the System.Windows.Forms.Clipboard in the specified format.
		/// </summary>
		/// <returns></returns>
		public static string GetText()
		{
			return GetText(TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Retrieves text data from the System.Windows.Forms.Clipboard in the specified format.
		/// </summary>
		/// <param name="format">One of the System.Windows.Forms.TextDataFormat values that specifies the format of the text in which to place the object.</param>
		/// <returns></returns>
		public static string GetText(TextDataFormat format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
			{
				var str = dataObject.GetData(ConvertToDataFormats(format), false) as string;
				if (str != null)
				{
					return str;
				}
			}

			// Missing or non-string data yields an empty string rather than null, unlike GetImage
			// and GetData.
			return string.Empty;
		}

		/// <summary>
		/// Places audio data on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="audioBytes">The audio data to place on the Clipboard, in the form of a System.Byte array.</param>
		public static void SetAudio(byte[] audioBytes)
		{
			if (audioBytes == null)
			{
				throw new ArgumentNullException("audioBytes");
			}
			// The MemoryStream wraps the caller's array rather than copying it. Later changes to
			// the array show through in the stored audio.
			SetAudio(new MemoryStream(audioBytes));
		}

		/// <summary>
		/// Places audio data on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="audioStream">The audio data to place on the Clipboard, in the form of a System.IO.Stream.</param>
		public static void SetAudio(Stream audioStream)
		{
			if (audioStream == null)
			{
				throw new ArgumentNullException("audioStream");
			}

			// Each Set method builds a fresh DataObject, so the new value replaces every format
			// previously on the clipboard.
			DataObject dataObject = new DataObject();
			dataObject.SetData(DataFormats.WaveAudio, false, audioStream);
			SetDataObject(dataObject);
		}

		/// <summary>
		/// Places data of a specified format on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="format">The format of the data. For predefined values, see System.Windows.Forms.DataFormats.</param>
		/// <param name="data">The data to place on the Clipboard.</param>
		public static void SetData(string format, object data)
		{
			DataObject dataObject = new DataObject();
			dataObject.SetData(format, data);
			SetDataObject(dataObject);
		}

		/// <summary>
		/// Places nonpersistent data on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="data">The data to place on the Clipboard.</param>
		public static void SetDataObject(object data)
		{
			if (data is IDataObject)
			{
				// The caller's object is stored as is. Later changes the caller makes to it appear
				// on the clipboard.
				DataObject = (IDataObject)data;
			}
			else
			{
				// Any other value, including null, is wrapped in a new DataObject.
				DataObject = new DataObject(data);
			}
		}

		/// <summary>
		/// Places a collection of file names on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="filePaths">A System.Collections.Specialized.StringCollection containing the file names of the files to be copied to the Clipboard.</param>
		public static void SetFileDropList(StringCollection filePaths)
		{
			if (filePaths == null)
			{
				throw new ArgumentNullException("filePaths");
			}
			if (filePaths.Count == 0)
			{
				throw new ArgumentException(SR.GetString("CollectionEmptyException"));
			}
			foreach (string str in filePaths)
			{
				try
				{
					// The result is discarded. The call only checks that each entry is a
					// well-formed path, so one bad entry rejects the whole list before anything is
					// stored.
					Path.GetFullPath(str);
				}
				catch (Exception exc)
				{
					// Critical exceptions propagate unchanged. Everything else becomes an
					// ArgumentException that names the offending path.
					if (Application.IsCriticalException(exc))
					{
						throw;
					}
					throw new ArgumentException(SR.GetString("Clipboard_InvalidPath", new object[] { str, "filePaths" }), exc);
				}
			}
			if (filePaths.Count > 0)
			{
				DataObject dataObject = new DataObject();
				var data = new string[filePaths.Count];
				filePaths.CopyTo(data, 0);
				dataObject.SetData(DataFormats.FileDrop, true, data);
				SetDataObject(dataObject);
			}
		}

		/// <summary>
		/// Places an image on the System.Windows.Forms.Clipboard.
		/// </summary>
		/// <param name="image">The image to place on the Clipboard.</param>
		public static void SetImage(Image image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}
			DataObject dataObject = new DataObject();
			dataObject.SetData(DataFormats.Bitmap, true, image);
			SetDataObject(dataObject);
		}

		/// <summary>
		/// Places text on the Clipboard using the UnicodeText format.
		/// </summary>
		/// <param name="text">The string to place on the Clipboard.</param>
		public static void SetText(string text)
		{
			SetText(text, TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Places text on the System.Windows.Forms.Clipboard in the specified System.Windows.Forms.TextDataFormat.
		/// </summary>
		/// <param name="text">The string to place on the Clipboard</param>
		/// <param name="format">One of the System.Windows.Forms.TextDataFormat values that specifies the format of the text in which to place the object</param>
		public static void SetText(string text, TextDataFormat format)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			DataObject dataObject = new DataObject();
			dataObject.SetData(ConvertToDataFormats(format), false, text);
			SetDataObject(dataObject);
		}

		/// <summary>
		/// Copies the specified <paramref name="text"/> to the client clipboard of the current user.
		/// </summary>
		/// <param name="text">The string to place on the client Clipboard.</param>
		public static void SetClientText(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			// Only the user's browser clipboard receives the text. The server-side clipboard is
			// unchanged, so GetText will not return this value.
			ComponentManager.RegisterClientFunction(Application.Current, "copy", new object[] { text }, false);
		}

	}
}
