using System;
using System.Drawing;

namespace Wisej.Web {
	/// <summary>
	/// Represents padding or margin information associated with a user interface (UI) element.
	/// </summary>
	[Serializable]
	public struct Padding {

		// true when the padding was set for all edges at once.
		private bool _all;
		private int _top;
		private int _left;
		private int _right;
		private int _bottom;

		/// <summary>
		/// Provides a <see cref="Padding"/> object with no padding.
		/// </summary>
		public static readonly Padding Empty = new Padding(0);

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> class using the supplied padding size for all edges.
		/// </summary>
		/// <param name="all">The number of pixels to be used for padding for all edges.</param>
		public Padding(int all) {
			_all = true;
			_top = _left = _right = _bottom = all;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> class using a separate padding size for each edge.
		/// </summary>
		public Padding(int left, int top, int right, int bottom) {
			_top = top;
			_left = left;
			_right = right;
			_bottom = bottom;
			_all = _top == _left && _top == _right && _top == _bottom;
		}

		/// <summary>
		/// Gets or sets the padding value for all the edges; -1 when the edges differ.
		/// </summary>
		public int All {
			get { return _all ? _top : -1; }
			set {
				_all = true;
				_top = _left = _right = _bottom = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the bottom edge.
		/// </summary>
		public int Bottom {
			get { return _bottom; }
			set {
				_all = false;
				_bottom = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the left edge.
		/// </summary>
		public int Left {
			get { return _left; }
			set {
				_all = false;
				_left = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the right edge.
		/// </summary>
		public int Right {
			get { return _right; }
			set {
				_all = false;
				_right = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the top edge.
		/// </summary>
		public int Top {
			get { return _top; }
			set {
				_all = false;
				_top = value;
			}
		}

		/// <summary>
		/// Gets the combined padding for the right and left edges.
		/// </summary>
		public int Horizontal => this.Left + this.Right;

		/// <summary>
		/// Gets the combined padding for the top and bottom edges.
		/// </summary>
		public int Vertical => this.Top + this.Bottom;

		/// <summary>
		/// Gets the padding information in the form of a <see cref="System.Drawing.Size"/>.
		/// </summary>
		public Size Size => new Size(this.Horizontal, this.Vertical);

		/// <summary>
		/// Scales the padding by the specified factors.
		/// </summary>
		internal void Scale(float dx, float dy) {
			_top = (int)(_top * dy);
			_left = (int)(_left * dx);
			_right = (int)(_right * dx);
			_bottom = (int)(_bottom * dy);
			_all = _top == _left && _top == _right && _top == _bottom;
		}

		/// <summary>
		/// Computes the sum of the two specified <see cref="Padding"/> values.
		/// </summary>
		public static Padding operator +(Padding p1, Padding p2) {
			return new Padding(p1.Left + p2.Left, p1.Top + p2.Top, p1.Right + p2.Right, p1.Bottom + p2.Bottom);
		}

		/// <summary>
		/// Subtracts one specified <see cref="Padding"/> value from another.
		/// </summary>
		public static Padding operator -(Padding p1, Padding p2) {
			return new Padding(p1.Left - p2.Left, p1.Top - p2.Top, p1.Right - p2.Right, p1.Bottom - p2.Bottom);
		}

		/// <summary>
		/// Tests whether two specified <see cref="Padding"/> objects are equivalent.
		/// </summary>
		public static bool operator ==(Padding p1, Padding p2) {
			return p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right && p1.Bottom == p2.Bottom;
		}

		/// <summary>
		/// Tests whether two specified <see cref="Padding"/> objects are not equivalent.
		/// </summary>
		public static bool operator !=(Padding p1, Padding p2) {
			return !(p1 == p2);
		}

		/// <summary>
		/// Converts a <see cref="System.Windows.Forms.Padding"/> to a <see cref="Padding"/>.
		/// </summary>
		public static explicit operator Padding(System.Windows.Forms.Padding padding) {
			return new Padding(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}

		/// <summary>
		/// Converts a <see cref="Padding"/> to a <see cref="System.Windows.Forms.Padding"/>.
		/// </summary>
		public static explicit operator System.Windows.Forms.Padding(Padding padding) {
			return new System.Windows.Forms.Padding(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}

		/// <summary>
		/// Determines whether the value of the specified object is equivalent to the current <see cref="Padding"/>.
		/// </summary>
		public override bool Equals(object other) {
			return other is Padding padding && padding == this;
		}

		/// <summary>
		/// Generates a hash code for the current <see cref="Padding"/>.
		/// </summary>
		public override int GetHashCode() {
			return this.Left ^ (this.Top << 8) ^ (this.Right << 16) ^ (this.Bottom << 24);
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="Padding"/>.
		/// </summary>
		public override string ToString() {
			return "{Left=" + this.Left + ",Top=" + this.Top + ",Right=" + this.Right + ",Bottom=" + this.Bottom + "}";
		}
	}
}
