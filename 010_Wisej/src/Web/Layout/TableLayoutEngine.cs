using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Wisej.Web.Layout
{
	/// <summary>
	/// Provides methods that implement the <see cref="T:System.Windows.Forms.Layout.LayoutEngine" />
	/// for <see cref="T:System.Windows.Forms.TableLayoutPanel" />.
	/// </summary>
	internal class TableLayoutEngine : LayoutEngine
	{
		/// <summary>
		/// Provides methods that implement the <see cref="T:System.Windows.Forms.Layout.LayoutEngine" />
		/// </summary>
		private static TableLayoutEngine _instance;

		/// <summary>
		/// Returns the default <see cref="T:System.Windows.Forms.Layout.TableLayout" /> instance that is used on a Wisej TableLayoutPanel control.
		/// </summary>
		internal static System.Windows.Forms.Layout.LayoutEngine GetDefaultTableLayoutEngine()
		{
			return System.Windows.Forms.Layout.TableLayout.Instance;
		}

		/// <summary>
		/// Initializes the TableLayoutEngine type.
		/// </summary>
		static TableLayoutEngine()
		{
			// One instance is created in the static constructor and shared by every table panel.
			_instance = new TableLayoutEngine();
		}

		/// <summary>
		/// Default makes the WinForms TableLayout the base engine, so the inherited Layout and
		/// GetPreferredSize delegate to it unchanged.
		/// </summary>
		private TableLayoutEngine() : base(Default)
		{
		}

		/// <summary>
		/// Returns the singleton instance of the TableLayoutEngine.
		/// </summary>
		internal static TableLayoutEngine Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Returns the default TableLayout instance.
		/// </summary>
		internal static System.Windows.Forms.Layout.LayoutEngine Default
		{
			get { return GetDefaultTableLayoutEngine(); }
		}
	}
}
