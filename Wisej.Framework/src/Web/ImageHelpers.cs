/*
 * ImagePropertySettings holds one image for an owner, chosen in one of three ways: a direct Image,
 * an ImageSource string, or an index or key into an ImageList. Setting the image, the source, the
 * index or the key clears the competing choices, then calls Update, which stamps lastModified and
 * asks a Wisej owner to refresh its widget. GetSource turns the winning choice into a source
 * string for the client. The two attributes let design-time code start from a type descriptor
 * context and find the ImageList or ImagePropertySettings that an edited property relates to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Wisej.Web;

namespace Wisej.Web
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImagePropertySettings : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private Object owner;
		/// <summary>
		/// Refreshed by Update; GetSource passes its Ticks as 16 hex digits to GetImageUrl, so that
		/// argument changes after every Update.
		/// </summary>
		private DateTime lastModified;

		public ImagePropertySettings(Object owner)
		{
			this.owner = owner;
			this.lastModified = DateTime.Now;
		}

		/// <summary>
		/// True when the owner is a Wisej component in design mode, or a Component whose site
		/// reports design mode; any other owner, including null, gives false.
		/// </summary>
		private bool DesignMode
		{
			get
			{
				if (this.owner is Wisej.Core.IWisejComponent widget)
					return widget.DesignMode;
				else if (this.owner is Component component)
					return component.Site?.DesignMode == true;

				return false;
			}
		}

		private Image _image;
		public Image Image
		{
			// A directly assigned image wins; otherwise, only at run time, the indexer's
			// ActualIndex is resolved through the list. Null comes back when nothing resolves.
			get
			{
				// don't use the imagelist
				// during design time.
				if (this._image == null
					&& !DesignMode
					&& this.ImageList != null
					&& this._imageIndexer != null
					&& this._imageIndexer.ActualIndex > -1)
				{
					return ImageList.GetImage(this._imageIndexer.ActualIndex);
				}

				return this._image;
			}
			set
			{
				// indexer value will override the assigned image.
				if (value != null)
				{
					// This runs before the equality check, so assigning the same non-null image
					// again still drops the source and the index selection.
					this._imageSource = null;
					if (this._imageIndexer != null)
						this._imageIndexer.Index = -1;
				}

				// A changed image also resets the key, so neither indexer field can later override
				// the new image.
				if (this._image != value)
				{
					this._image = value;

					// reset the indexers.
					if (this._imageIndexer != null)
					{
						this._imageIndexer.Key = null;
						this._imageIndexer.Index = -1;
					}
					this.Update();
					OnPropertyChanged(nameof(Image));
				}
				else if (value == null && this._imageIndexer != null)
				{
					// Assigning null when the image is already null still clears the key and index
					// and notifies, so ResetImage also drops a list selection.
					this._imageIndexer.Key = null;
					this._imageIndexer.Index = -1;
					this.Update();
					OnPropertyChanged(nameof(Image));
				}
			}
		}

		private string _imageSource;
		public String ImageSource
		{
			get { return this._imageSource; }
			set
			{
				// Empty is stored as null, so ShouldSerializeImageSource and the change check
				// treat both the same.
				if (value == string.Empty)
					value = null;

				if (value != null)
				{
					// clear all image references.
					this._image = null;
					if (this._imageIndexer != null)
					{
						this._imageIndexer.Key = null;
						this._imageIndexer.Index = -1;
					}
				}

				// The image and indexer were cleared above even when the source is unchanged, but
				// Update and the notification run only on a real change.
				if (this._imageSource != value)
				{
					this._imageSource = value;
					this.Update();
					OnPropertyChanged(nameof(ImageSource));
				}
			}
		}

		/// <summary>
		/// Size(0,0) is empty, which makes GetImageSize skip it and return null. Changes call
		/// Update but raise no PropertyChanged.
		/// </summary>
		private Size _imageSize = new Size(0, 0);
		public Size ImageSize
		{
			get { return _imageSize; }
			set
			{
				if (this._imageSize != value)
				{
					this._imageSize = value;
					this.Update();
				}
			}
		}

		private ImageList _imageList;
		public virtual ImageList ImageList
		{
			get
			{
				return this._imageList;
			}
			set
			{
				if (this._imageList != value)
				{
					// Unhooking the old list stops its later disposal from clearing a newly
					// assigned list.
					if (this._imageList != null)
						this._imageList.Disposed -= OnImageListDisposed;

					this._imageList = value;

					if (value != null)
						value.Disposed += OnImageListDisposed;

					this.Update();
					OnPropertyChanged(nameof(ImageList));
				}
			}
		}

		/// <summary>
		/// Handles the ImageList disposed event and clears the reference to the list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnImageListDisposed(object sender, EventArgs e)
		{
			// The list was disposed, so the reference is dropped and the owner refreshed; no
			// PropertyChanged is raised here.
			this._imageList = null;
			this.Update();
		}


		private ImageList.Indexer _imageIndexer;
		/// <summary>
		/// Creates the indexer lazily, bound to this object. Image and GetSource read the field
		/// directly and treat null as no selection.
		/// </summary>
		private ImageList.Indexer ImageIndexer
		{
			get
			{
				if (this._imageIndexer == null)
					this._imageIndexer = new ImageList.Indexer(this);

				return _imageIndexer;
			}
		}

		public int ImageIndex
		{
			get
			{
				return ImageIndexer.Index;
			}
			set
			{
				// Unlike the Image and ImageSource setters, this always updates and notifies, even
				// when the index is unchanged.
				ImageIndexer.Index = value;

				this._image = null;
				this._imageSource = null;

				this.Update();

				OnPropertyChanged(nameof(ImageIndex));
			}
		}

		public string ImageKey
		{
			get
			{
				// A null key is reported as an empty string.
				return ImageIndexer.Key ?? String.Empty;
			}
			set
			{
				ImageIndexer.Key = value;

				this._image = null;
				this._imageSource = null;

				this.Update();

				OnPropertyChanged(nameof(ImageKey));
			}
		}

		public bool ShouldSerializeImage()
		{
			return this._image != null;
		}

		public void ResetImage()
		{
			this.Image = null;
		}

		public bool ShouldSerializeImageSource()
		{
			// A source is serialized only while no direct image is set.
			return (String.IsNullOrEmpty(this._imageSource) == false)
				&& (this._image == null);
		}

		public void ResetImageSource()
		{
			this.ImageSource = null;
		}


		protected virtual void Update()
		{
			this.lastModified = DateTime.Now;

			// update the component.
			if (this.owner is Wisej.Core.IWisejComponent widget)
				widget.UpdateWidget();

		}

		protected virtual void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Precedence: the source string, then the image, then the list entry. For example, a
		/// source of "img\\a.png" returns "img/a.png". With an image and a property name, a Wisej
		/// owner gets a URL; a non-Wisej owner falls through to the list check. Without a property
		/// name, the image is returned as base64.
		/// </summary>
		public String GetSource(String propertyName = null)
		{
			if (String.IsNullOrEmpty(this._imageSource) == false)
				return this._imageSource.Replace("\\", "/");

			var image = this.Image;
			if (image != null)
			{
				if (String.IsNullOrEmpty(propertyName) == false)
				{
					if (this.owner is Wisej.Core.IWisejComponent widget)
						return Wisej.Base.Extensions.GetImageUrl(widget, image, propertyName, lastModified.Ticks.ToString("X16"), false);
				}
				else
					return Wisej.Core.ResourceManager.GetImageBase64(image);
			}

			// Reached when there is neither a source nor an image, or when an image has a property
			// name but the owner is not a Wisej component.
			if (this.ImageList != null
				&& this._imageIndexer != null
				&& this._imageIndexer.ActualIndex > -1)
			{
				// return the image key from the list.
				return this.ImageList.GetSource(this._imageIndexer.ActualIndex);
			}

			return null;
		}

		/// <summary>
		/// Returns the size of the image or imageList size.
		/// </summary>
		/// <returns></returns>
		public object GetImageSize()
		{
			// The list's size takes precedence over ImageSize. The result is a boxed Size, or null
			// when neither applies.
			if (this.ImageList != null)
				return this.ImageList.ImageSize;
			else if (this._imageSize.IsEmpty == false)
				return _imageSize;
			return null;
		}

	}

	/// <summary>
	/// Names the property, or a dotted property path, that leads to the ImageList for the marked
	/// property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public sealed class RelatedImageListAttribute : Attribute
	{
		public RelatedImageListAttribute(String relatedImageList)
		{
			this.RelatedImageList = relatedImageList;
		}

		public String RelatedImageList { get; private set; }

		/// <summary>Gets the <see cref="ImageList" /> used as the source for the image selector.</summary>
		/// <returns>An <see cref="ImageList" /> which contains images to select from.</returns>
		internal static ImageList GetImageList(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			object obInst = FindDesignComponent(context);

			PropertyDescriptor refTypeProp = context.PropertyDescriptor;
			if (refTypeProp == null || obInst == null)
				return null;
			PropertyDescriptor imageListProp = null;

			// look at the owner and its parents for an ImageList property.
			object objOwner = obInst;

			// This attribute is read from the edited property's descriptor, not from the
			// component.
			RelatedImageListAttribute imagelistAttr = refTypeProp.Attributes[typeof(RelatedImageListAttribute)] as RelatedImageListAttribute;

			if (imagelistAttr == null)
			{
				// No attribute tells explicitly where to look, so search any ImageList property first,
				// then check the parents too.
				while ((objOwner != null) && (imageListProp == null))
				{
					imageListProp = TypeDescriptor.GetProperties(objOwner)["ImageList"];
					if (imageListProp == null)
					{
						foreach (PropertyDescriptor subProp in TypeDescriptor.GetProperties(obInst))
						{
							if (typeof(ImageList).IsAssignableFrom(subProp.PropertyType))
							{
								imageListProp = subProp;
								break;
							}
						}
						if (imageListProp == null)
						{
							// No image list at all -- see if this parent has one
							PropertyDescriptor parentProp = TypeDescriptor.GetProperties(objOwner)["Parent"];
							if (parentProp != null)
								objOwner = parentProp.GetValue(objOwner);
							else
								objOwner = null;
						}
					}
				}
			}
			else
			{
				// For example, "Parent.ImageList" first moves objOwner to the parent, then matches
				// ImageList by type. A missing segment or a null value stops the walk with no
				// match, and null is returned.
				if (imagelistAttr.RelatedImageList != null)
				{
					// Loop on the dotted list...
					foreach (String subItemOn in imagelistAttr.RelatedImageList.Split('.'))
					{
						PropertyDescriptor subItemOnDesc = TypeDescriptor.GetProperties(objOwner)[subItemOn];
						if (subItemOnDesc == null)
							break;

						if (typeof(ImageList).IsAssignableFrom(subItemOnDesc.PropertyType))
						{
							imageListProp = subItemOnDesc;
							break;
						}
						else
						{
							objOwner = subItemOnDesc.GetValue(objOwner);
							if (objOwner == null)
								break;
						}
					}
				}
			}

			// The property is read from objOwner, the object the walk ended on, not from the
			// component.
			if (imageListProp != null)
				return imageListProp.GetValue(objOwner) as ImageList;

			return null;
		}

		internal static Object FindDesignComponent(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			Object obInst = context.Instance;
			// For a multi-selection, the first object is used; an empty array is returned
			// unchanged.
			if ((obInst is Object[]) && (((Object[])obInst).Length > 0))
				obInst = ((Object[])obInst)[0];
			// Finally, look at a specific known type that might hide the component.
			else if ((obInst != null) && (obInst.GetType().FullName == "System.ComponentModel.Design.DesignerActionList"))
			{
				try
				{
					// If this throws, the exception is swallowed and the action list itself is
					// returned, since the assignment never happens.
					obInst = obInst.GetType().GetProperty("Component").GetValue(obInst);
				}
				catch
				{
				}
			}

			return obInst;
		}

	}

	/// <summary>
	/// Names the property on the component that holds its ImagePropertySettings; when absent or
	/// empty, "ImageSettings" is used.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public sealed class RelatedImageSettingsAttribute : Attribute
	{
		public RelatedImageSettingsAttribute(String relatedImageSettings)
		{
			this.RelatedImageSettings = relatedImageSettings;
		}

		public String RelatedImageSettings { get; private set; }

		/// <summary>Gets the <see cref="ImagePropertySettings" /> related to the edited property.</summary>
		/// <returns>The <see cref="ImagePropertySettings" /> of the component, or null.</returns>
		internal static ImagePropertySettings GetImageSettings(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			object obInst = FindDesignComponent(context);

			PropertyDescriptor refTypeProp = context.PropertyDescriptor;
			if (refTypeProp == null || obInst == null)
				return null;

			string name = null;
			RelatedImageSettingsAttribute relatedImageSettingsAttr = refTypeProp.Attributes[typeof(RelatedImageSettingsAttribute)] as RelatedImageSettingsAttribute;

			if (relatedImageSettingsAttr != null)
			{
				name = relatedImageSettingsAttr.RelatedImageSettings;
			}

			if (string.IsNullOrEmpty(name))
				name = "ImageSettings";

			// Non-public instance properties are included, so a non-public settings property is
			// also found. A value of another type yields null through the as cast.
			var property = obInst.GetType().GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			if (property != null)
			{
				return property.GetValue(obInst) as ImagePropertySettings;
			}

			return null;
		}


		/// <summary>
		/// Resolves the component the same way as RelatedImageListAttribute.FindDesignComponent:
		/// first element of a selection array, or the component behind a DesignerActionList.
		/// </summary>
		internal static Object FindDesignComponent(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			Object obInst = context.Instance;
			if ((obInst is Object[]) && (((Object[])obInst).Length > 0))
				obInst = ((Object[])obInst)[0];
			// Finally, look at a specific known type that might hide the component.
			else if ((obInst != null) && (obInst.GetType().FullName == "System.ComponentModel.Design.DesignerActionList"))
			{
				try
				{
					obInst = obInst.GetType().GetProperty("Component").GetValue(obInst);
				}
				catch
				{
				}
			}

			return obInst;
		}
	}
}
