using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides methods to place data on and retrieve data from the system
	/// clipboard.
	/// </summary>
	public static class Clipboard
	{

		/// <summary>
		/// The clipboard is kept per session under the IDataObject type name, so each user has
		/// their own copy and nothing is shared between sessions. Without a session, reads return
		/// null and writes are dropped.
		/// </summary>
		private static IDataObject DataObject
		{
			get
			{
				return ApplicationBase.Session != null
					? ApplicationBase.Session[typeof(IDataObject).FullName] as IDataObject
					: null;
			}
			set
			{
				if (ApplicationBase.Session != null)
					ApplicationBase.Session[typeof(IDataObject).FullName] = value;
			}
		}


		/// <summary>
		/// Clears the contents of the Clipboard.
		/// </summary>
		public static void Clear()
		{
			// Clearing stores null, so every Contains method then returns false and every Get
			// method returns its empty result.
			DataObject = null;
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains an audio data format.
		/// </summary>
		public static bool ContainsAudio()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetDataPresent(DataFormats.WaveAudio, false);

			return false;
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains data in the specified format.
		/// </summary>
		public static bool ContainsData(string format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetDataPresent(format, false);

			return false;
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains a list of files or contains OLE
		/// data that can be converted to a list of files.
		/// </summary>
		public static bool ContainsFileDropList()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetDataPresent(DataFormats.FileDrop, true);

			return false;
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains a bitmap.
		/// </summary>
		public static bool ContainsImage()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetDataPresent(DataFormats.Bitmap, true);

			return false;
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains text data in the
		/// unicode format.
		/// </summary>
		public static bool ContainsText()
		{
			return ContainsText(TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Retrieves whether the Clipboard contains text data 
		/// in one of the values of the TextDataFormat enumeration.
		/// </summary>
		public static bool ContainsText(TextDataFormat format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetDataPresent(ConvertToDataFormats(format), false);

			return false;
		}

		// convert from the TextDataFormat enum to the DataFormats name
		private static string ConvertToDataFormats(TextDataFormat format)
		{
			switch (format)
			{
				case TextDataFormat.Text:
					return DataFormats.Text;
				case TextDataFormat.UnicodeText:
					return DataFormats.UnicodeText;
				case TextDataFormat.Rtf:
					return DataFormats.Rtf;
				case TextDataFormat.Html:
					return DataFormats.Html;
				case TextDataFormat.CommaSeparatedValue:
					return DataFormats.CommaSeparatedValue;
			}
			// Values outside the listed cases fall back to unicode text.
			return DataFormats.UnicodeText;
		}

		/// <summary>
		/// Retrieves an audio stream from the Clipboard.
		/// </summary>
		public static Stream GetAudioStream()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetData(DataFormats.WaveAudio, false) as Stream;

			return null;
		}

		/// <summary>
		/// Retrieves data from the Clipboard in the specified format.
		/// </summary>
		public static object GetData(string format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetData(format);

			return null;
		}

		/// <summary>
		/// Retrieves the data that is currently on the Clipboard, and can be pasted.
		/// </summary>
		public static IDataObject GetDataObject()
		{
			return DataObject;
		}

		/// <summary>
		/// Retrieves a StringCollection of file names from the Clipboard.
		/// </summary>
		public static StringCollection GetFileDropList()
		{
			IDataObject dataObject = GetDataObject();
			// The result is never null; when there is no data or the stored value is not a string
			// array, an empty collection is returned.
			var col = new StringCollection();

			if (dataObject != null)
			{
				String[] strings = dataObject.GetData(DataFormats.FileDrop, true) as string[];
				if (strings != null)
					col.AddRange(strings);
			}

			return col;
		}

		/// <summary>
		/// Retrieves an image from the Clipboard.
		/// </summary>
		public static Image GetImage()
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
				return dataObject.GetData(DataFormats.Bitmap, true) as Image;

			return null;
		}

		/// <summary>
		/// Retrieves text data from the Clipboard in unicode format.
		/// </summary>
		public static string GetText()
		{
			return GetText(TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Retrieves text data from the Clipboard in the specified format.
		/// </summary>
		public static string GetText(TextDataFormat format)
		{
			IDataObject dataObject = GetDataObject();
			if (dataObject != null)
			{
				String text = dataObject.GetData(ConvertToDataFormats(format), false) as String;
				if (text != null)
					return text;
			}

			// GetText returns an empty string, never null, when nothing matching is stored.
			return string.Empty;
		}

		/// <summary>
		/// Places audio data on the Clipboard in the WaveAudio format.
		/// </summary>
		public static void SetAudio(byte[] audioBytes)
		{
			if (audioBytes == null)
				throw new ArgumentNullException("audioBytes");

			SetAudio(new MemoryStream(audioBytes));
		}

		/// <summary>
		/// Places audio data on the Clipboard in the WaveAudio format.
		/// </summary>
		public static void SetAudio(Stream audioStream)
		{
			if (audioStream == null)
				throw new ArgumentNullException("audioStream");

			// Each Set method builds a new DataObject holding one format, so it replaces whatever
			// was on the clipboard before.
			var output = new DataObject();
			((System.Windows.Forms.IDataObject)output).SetData(DataFormats.WaveAudio, false, audioStream);

			SetDataObject(output);
		}

		/// <summary>
		/// Places data on the Clipboard in the specified format.
		/// </summary>
		public static void SetData(string format, object data)
		{
			var output = new DataObject();
			((System.Windows.Forms.IDataObject)output).SetData(format, data);
			SetDataObject(output);
		}

		/// <summary>
		/// Places non-persistent data on the Clipboard.
		/// </summary>
		public static void SetDataObject(object data)
		{
			// An IDataObject is stored as given; any other value is wrapped in a new DataObject,
			// so the property always holds an IDataObject.
			if (data is IDataObject)
				DataObject = (IDataObject)data;
			else
				DataObject = new DataObject(data);
		}

		/// <summary>
		/// Places a list of files on the Clipboard.
		/// </summary>
		public static void SetFileDropList(StringCollection filePaths)
		{
			if (filePaths == null)
				throw new ArgumentNullException("filePaths");

			// An empty list is rejected, so the check on the count further down is always true.
			if (filePaths.Count == 0)
				throw new ArgumentException(SR.GetString("CollectionEmptyException"));

			foreach (string filePath in filePaths)
			{
				try
				{

					// The resolved path is discarded; the call only checks that each entry is a
					// well-formed path, and a bad entry fails the whole call before anything is
					// stored.
					Path.GetFullPath(filePath);
				}
				catch (Exception e)
				{
					// Critical exceptions are rethrown unchanged; any other failure becomes an
					// ArgumentException that names the offending path.
					if (ApplicationBase.IsCriticalException(e))
						throw;

					throw new ArgumentException(SR.GetString("Clipboard_InvalidPath", filePath, "filePaths"), e);
				}
			}

			if (filePaths.Count > 0)
			{
				var output = new DataObject();
				String[] strings = new string[filePaths.Count];
				filePaths.CopyTo(strings, 0);
				((System.Windows.Forms.IDataObject)output).SetData(DataFormats.FileDrop, true, strings);

				SetDataObject(output);
			}
		}

		/// <summary>
		/// Places an image on the Clipboard.
		/// </summary>
		public static void SetImage(Image image)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			var output = new DataObject();
			((System.Windows.Forms.IDataObject)output).SetData(DataFormats.Bitmap, true, image);

			SetDataObject(output);
		}

		/// <summary>
		/// Places text in unicode format on the Clipboard.
		/// </summary>
		public static void SetText(string text)
		{
			SetText(text, TextDataFormat.UnicodeText);
		}

		/// <summary>
		/// Places text on the Clipboard in the specified format.
		/// </summary>
		public static void SetText(string text, TextDataFormat format)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			var output = new DataObject();
			((System.Windows.Forms.IDataObject)output).SetData(ConvertToDataFormats(format), false, text);

			SetDataObject(output);

		}

		/// <summary>
		/// Place text on the client Clipboard.
		/// </summary>
		public static void SetClientText(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			// This runs the client-side "copy" function in the browser and leaves the server-side
			// session clipboard untouched, so GetText does not see this text.
			ComponentManager.RegisterClientFunction(Application.Current, "copy", new object[] { text }, false);
		}

	}
}
