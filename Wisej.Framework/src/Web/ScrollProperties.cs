using Wisej.Base;
using System.ComponentModel;

namespace Wisej.Web
{

	/// <summary>
	/// Base class for the Horizontal and vertical scroll bars.
	/// </summary>
	[ApiCategory("Content/ScrollBar")]
	public abstract class ScrollProperties
	{
		/// <summary>
		/// This is the last known scroll position in pixels.
		/// </summary>
		private int _value;

		protected ScrollProperties(Control owner)
		{
			Owner = owner;
		}

		protected Control Owner { get; private set; }

		/// <designer category="CatBehavior">
		/// Gets a value indicating whether the scroll bar is horizontal or vertical.
		/// </designer>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ScrollBarOrientationDescr")]
		public abstract ScrollOrientation Orientation { get;}

		/// <designer category="CatBehavior">
		/// Gets a value indicating whether the scroll bar is visible or hidden.
		/// </designer>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ScrollBarVisibleDescr")]
		public abstract bool Visible { get; }

		/// <designer category="CatBehavior">
		/// Specifies the scroll position expressed as a pixel value.
		/// The range is determined by the Minimum and Maximum properties in the inherited Wisej.Framework.ScrollableControl class.
		/// </designer>
		[Bindable(true)]
		[DefaultValue(0)]
		[SRCategory("CatBehavior")]
		[SRDescription("ScrollBarValueDescr")]
		public virtual int Value
		{
			get { return ValueInternal; }
			set
			{
				// Owner.Update runs only when the value changes, and is skipped when there is no
				// owner.
				if (ValueInternal != value)
				{
					ValueInternal = value;
					Owner?.Update();
				}
			}
		}

		internal int ValueInternal
		{
			get
			{
				return _value;
			}
			set
			{
			    // Setting this does not call Owner.Update, unlike the Value setter.
			    _value = value;
			}
		}

		/// <summary>
		/// Called by the Updates collection to update the Value while the client applies an update.
		/// </summary>
		/// <param name="data"></param>
		internal void Update(dynamic data)
		{
			object scrollX = data.scrollX;
			object scrollY = data.scrollY;

			// Only the axis that matches Orientation is applied. The field is written directly, so
			// Owner.Update is not called. Convert.ToInt32 rounds to even, so 12.5 becomes 12.
			if (scrollX != null && Orientation == ScrollOrientation.HorizontalScroll)
				_value = System.Convert.ToInt32(scrollX);
			else if (scrollY != null && Orientation == ScrollOrientation.VerticalScroll)
				_value = System.Convert.ToInt32(scrollY);
		}

	}
}
