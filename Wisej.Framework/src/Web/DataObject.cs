using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a container class that stores data in one or more formats.
	/// </summary>
	[ApiCategory("General")]
	public class DataObject : IDataObject
	{
		#region Fields

		private Dictionary<string, DataItem> dataItems = new Dictionary<string, DataItem>();

		#endregion

		#region Constructors, Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObject"/> class.
		/// </summary>
		public DataObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObject"/> class.
		/// </summary>
		/// <param name="data">The <see cref="Object"/> to store in the <see cref="DataObject"/>.</param>
		public DataObject(object data)
			: this()
		{
			SetData(data);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObject"/> class
		/// containing the specified data and its associated format.
		/// </summary>
		/// <param name="format">A string that represents the format of the data
		/// contained in <paramref name="data"/>. See <see cref="DataFormats"/> for
		/// a list of predefined formats, or pass in your own custom format strings.
		/// </param>
		/// <param name="data">The <see cref="Object"/> to store in the
		/// <see cref="DataObject"/>. This data should be in the associated
		/// <paramref name="format"/>, which you specify.
		/// </param>
		public DataObject(string format, object data)
			: this()
		{
			SetData(format, data);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObject"/> class
		/// containing the specified data and its associated format.
		/// </summary>
		/// <param name="format">A string that represents the format of the data
		/// contained in <paramref name="data"/>. See <see cref="DataFormats"/> for
		/// a list of predefined formats, or pass in your own custom format strings
		/// </param>
		/// <param name="data">The <see cref="Object"/> to store in the
		/// <see cref="DataObject"/>. This data should be in the associated
		/// <paramref name="format"/>, which you specify.
		/// </param>
		public DataObject(Type format, object data)
			: this()
		{
			SetData(format.FullName, data);
		}

		#endregion

		#region Public Methods

		public virtual object GetData(Type format)
		{
			if (format == null)
				return null;

			return GetData(format.FullName);
		}

		public virtual object GetData(string format)
		{
			return GetData(format, autoConvert: true);
		}

		public virtual object GetData(string format, bool autoConvert)
		{
			lock (dataItems)
			{
				object data = null;
					DataItem dataItem = null;

					// Throws ArgumentNullException when format is null, because Dictionary keys
					// cannot be null.
					if (dataItems.TryGetValue(format, out dataItem))
						data = dataItem.data;

					var result = data;

					if (autoConvert)
				{
					// A missing entry still allows conversion; an entry stored with autoConvert
					// false is returned as stored, even when it is null.
					if (dataItem == null || dataItem.autoConvert)
					{
						// we return the most complex data type if it's
						// not the special Stream type, or if it's null.
						if (data == null || data is MemoryStream)
						{
							var formats = GetMappedFormats(format);

							if (formats != null)
							{
								foreach (var fmt in formats)
								{
									// already checked;
									if (format == fmt)
										continue;

									// On a miss, data keeps the value from the previous format, so
									// a MemoryStream seen earlier can still fall through to the
									// final return.
									if (dataItems.TryGetValue(fmt, out dataItem))
										data = dataItem.data;

									// The first mapped format holding a non-null, non-MemoryStream
									// value wins, so the order from GetMappedFormats decides which
									// of several text entries is returned.
									if (data != null && !(data is MemoryStream))
									{
										result = null;
										break;
									}
								}
							}
						}
					}
				}

				// When autoConvert found a richer non-stream item under a mapped format, result is
				// nulled so that item's data is returned instead of the stream or null stored
				// under the requested key.
				return result ?? data;
			}
		}

		/// <summary>
		/// Returns an array of mapped formats for the specified format.
		/// </summary>
		private static string[] GetMappedFormats(string format)
		{
			if (format == null)
				return null;

			// Text, UnicodeText and StringFormat are interchangeable: asking for any of them
			// searches StringFormat first, then UnicodeText, then Text.
			if (format.Equals(DataFormats.Text) ||
				format.Equals(DataFormats.UnicodeText) ||
				format.Equals(DataFormats.StringFormat))
				return new string[] {
					DataFormats.StringFormat,
					DataFormats.UnicodeText,
					DataFormats.Text };
			else if (format.Equals(DataFormats.FileDrop))
				return new string[] { DataFormats.FileDrop };
			else if (format.Equals(DataFormats.Bitmap) || format.Equals(typeof(Bitmap).FullName))
				return new string[] { typeof(Bitmap).FullName, DataFormats.Bitmap };

			// Unmapped formats map only to themselves, so a custom format never converts.
			return new string[] { format };
		}

		public bool GetDataPresent(Type format)
		{
			if (format == null)
				return false;

			return GetDataPresent(format.FullName);
		}

		public bool GetDataPresent(string format)
		{
			return GetDataPresent(format, autoConvert: true);
		}

		public bool GetDataPresent(string format, bool autoConvert)
		{
			lock (dataItems)
			{
				if (!autoConvert)
					return dataItems.ContainsKey(format);

				// With autoConvert, a format counts as present when any auto-converting item maps
				// to it, e.g. an item stored under Text makes UnicodeText present.
				foreach (string fmt in GetFormats(autoConvert))
					if (fmt == format)
						return true;

				return false;
			}
		}

		public virtual string GetText()
		{
			return GetText(TextDataFormat.UnicodeText);
		}

		public virtual string GetText(TextDataFormat format)
		{
			// Reads without conversion, so text stored only under Text or StringFormat is not
			// returned; a missing or non-string value yields an empty string, never null.
			return GetData(DataObject.ConvertToDataFormats(format), autoConvert: false) as string ?? string.Empty;
		}

		public virtual Image GetImage()
		{
			// With conversion, an image stored under the Bitmap type name is found as well as one
			// stored under DataFormats.Bitmap.
			return GetData(DataFormats.Bitmap, autoConvert: true) as Image ?? null;
		}

		public virtual Stream GetAudioStream()
		{
			return GetData(DataFormats.WaveAudio, autoConvert: false) as Stream ?? null;
		}

		public virtual string[] GetFileDropList()
		{
			return GetData(DataFormats.FileDrop, autoConvert: false) as string[] ?? null;
		}

		public virtual HttpFileCollection GetFiles()
		{
			return GetData(DataFormats.Files, autoConvert: false) as HttpFileCollection ?? null;
		}

		/// <summary>
		/// Returns an array of strings corresponding to all of the formats in the <see cref="DataObject"/>.
		/// </summary>
		/// <returns>An array of strings of the available formats in the <see cref="DataObject"/>.</returns>
		public string[] GetFormats()
		{
			return GetFormats(autoConvert: true);
		}

		public string[] GetFormats(bool autoConvert)
		{
			string[] result;

			lock (dataItems)
			{
				if (autoConvert)
				{
					var formats = new List<string>();
					// Formats from items with autoConvert false are listed as stored and never
					// expanded; the Contains checks keep each name once when two items map to the
					// same names.
					foreach (DataItem dataItem in dataItems.Values)
					{
						if (!dataItem.autoConvert)
						{
							if (!formats.Contains(dataItem.format))
								formats.Add(dataItem.format);
						}
						else
						{
							var fmts = GetMappedFormats(dataItem.format);
							for (int i = 0; i < fmts.Length; i++)
							{
								string fmt = fmts[i];
								if (!formats.Contains(fmt))
									formats.Add(fmt);
							}
						}
					}

					result = formats.ToArray();
				}
				else
					result = dataItems.Keys.ToArray();
			}

			return result;
		}

		public virtual bool ContainsAudio()
		{
			return GetDataPresent(DataFormats.WaveAudio, autoConvert: false);
		}

		public virtual bool ContainsFileDropList()
		{
			return GetDataPresent(DataFormats.FileDrop, autoConvert: true);
		}

		public virtual bool ContainsImage()
		{
			return GetDataPresent(DataFormats.Bitmap, autoConvert: true);
		}

		public virtual bool ContainsText()
		{
			return ContainsText(TextDataFormat.UnicodeText);
		}

		public virtual bool ContainsText(TextDataFormat format)
		{
			// Checks only the exact text format, matching SetText, which stores text with
			// autoConvert false.
			return GetDataPresent(ConvertToDataFormats(format), autoConvert: false);
		}

		public void SetData(object data)
		{
			// Uses the runtime type name as the format, so a Bitmap is stored under its full type
			// name rather than DataFormats.Bitmap; a null data throws here.
			SetData(data.GetType(), data);
		}

		public void SetData(Type format, object data)
		{
			SetData(format.FullName, autoConvert: true, data);
		}

		public void SetData(string format, object data)
		{
			SetData(format, autoConvert: true, data);
		}

		public void SetData(string format, bool autoConvert, object data)
		{
			lock (dataItems)
			{
				// Assigning by key replaces any earlier item of the same format, including its
				// autoConvert flag.
				dataItems[format] = new DataItem()
				{
					data = data,
					format = format,
					autoConvert = autoConvert
				};
			}
		}

		public virtual void SetAudio(byte[] audioBytes)
		{
			if (audioBytes == null)
				throw new ArgumentNullException("audioBytes");
			SetAudio(new MemoryStream(audioBytes));
		}

		public virtual void SetAudio(Stream audioStream)
		{
			if (audioStream == null)
				throw new ArgumentNullException("audioStream");

			// Audio is stored with autoConvert false, so it never takes part in format mapping.
			SetData(DataFormats.WaveAudio, autoConvert: false, audioStream);
		}

		public virtual void SetFileDropList(StringCollection filePaths)
		{
			if (filePaths == null)
				throw new ArgumentNullException("filePaths");

			// Copies into an array because GetFileDropList reads the value back as string[].
			string[] fileList = new string[filePaths.Count];
			filePaths.CopyTo(fileList, 0);
			SetData(DataFormats.FileDrop, autoConvert: true, fileList);
		}

		public virtual void SetFileDropList(string[] filePaths)
		{
			if (filePaths == null)
				throw new ArgumentNullException("filePaths");
			SetData(DataFormats.FileDrop, autoConvert: true, filePaths);
		}

		public virtual void SetImage(Image image)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			SetData(DataFormats.Bitmap, autoConvert: true, image);
		}

		public virtual void SetDownloadURL(string url, string fileName)
		{
			var uri = new Uri(url, UriKind.RelativeOrAbsolute);

			// Relative URLs are resolved against the application's startup URI so the stored link
			// is absolute.
			if (!uri.IsAbsoluteUri)
				uri = new Uri(Application.StartupUri, url);

			var mimeTypeString = GetMimeType(fileName);

			// format: <mime type> ':' <name> ':' <url>
			var urlString = mimeTypeString + ":" + fileName + ":" + uri.ToString();
			SetData(DataFormats.DownloadURL, urlString);
		}

		public virtual void SetText(string textData)
		{
			SetText(textData, TextDataFormat.UnicodeText);
		}

		public virtual void SetText(string textData, TextDataFormat format)
		{
			// Empty text is rejected as well as null, both with ArgumentNullException.
			if (string.IsNullOrEmpty(textData))
				throw new ArgumentNullException("textData");

			SetData(DataObject.ConvertToDataFormats(format), autoConvert: false, textData);
		}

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

				// Any value not listed falls back to UnicodeText.
				default:
					return DataFormats.UnicodeText;
			}
		}

		internal static string GetMimeType(string fileName)
		{
			return Wisej.Core.MimeTypes.GetMimeType(fileName);
		}
		#endregion

		#region Inner Classes

		/// <summary>
		/// One stored entry; autoConvert decides whether lookups and format lists may substitute
		/// mapped formats for it.
		/// </summary>
		class DataItem
		{
			public object data;
			public bool autoConvert;
			public string format;
		}

		#endregion
	}
}
