using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.UI;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a cell that displays editable text information in a <see cref="DataGridView"/>.
	/// </summary>
	public class DataGridViewTextBoxCell : DataGridViewCell
	{
		#region Class Overrides

		public override Type EditType
		{
			get
			{
				if (this.InheritedStyle.WrapMode == DataGridViewTriState.True)
					return typeof(DataGridViewTextBoxMultilineEditingControl);

				return typeof(DataGridViewTextBoxEditingControl);
			}
		}

		public override Type ValueType
		{
			get
			{
				// Falls back to string when no value type has been set.
				Type valueType = base.ValueType;
				if (valueType != null)
				{
					return valueType;
				}
				return typeof(string);
			}
			set
			{
				base.ValueType = value;
			}
		}

		#endregion
		
		#region Properties

		private DataGridViewTextBoxColumn Column
		{
			get { return this.OwningColumn as DataGridViewTextBoxColumn; }
		}

		/// <summary>
		/// Gets or sets the maximum number of characters input by the user into the editing control
		/// embedded in the current cell.
		/// </summary>
		[DefaultValue(32767)]
		public virtual int MaxInputLength
		{
			// When unset, the value comes from the owning text box column, or 32767 when there is
			// none. Valid values are 0 to 32767 inclusive, so -1 or 32768 throw.
			get { return this.GetProperty<int>(_maxInputKey, () => Column != null ? Column.MaxInputLength : 32767); }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("MaxInputLength", SR.GetString("InvalidLowBoundArgumentEx", "MaxInputLength", value, 0));
				if (value > 32767)
					throw new ArgumentOutOfRangeException("MaxInputLength", SR.GetString("InvalidHighBoundArgumentEx", "MaxInputLength", value, 32767));

				this.SetProperty<int>(_maxInputKey, value, 32767);
			}
		}
		private static int _maxInputKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the casing of the text in the editing control embedded in the current cell.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		public CharacterCasing CharacterCasing
		{
			// When unset, the value follows the owning text box column, or Normal when there is
			// none.
			get { return this.GetProperty<CharacterCasing>(_characterCasingKey, () => Column != null ? Column.CharacterCasing : CharacterCasing.Normal); }
			set
			{
				this.SetProperty<CharacterCasing>(_characterCasingKey, value, CharacterCasing.Normal);
			}
		}
		private static int _characterCasingKey = PropertyStore.NewKey;
		#endregion

		#region Internal Properties

		internal ComponentToolCollection Tools
		{
			// With a text box column, the column's collection is returned and shared by all its
			// cells. Otherwise the cell gets its own collection, created and stored on first read.
			get { return this.GetProperty<ComponentToolCollection>(_toolsKey, () => { if (Column != null) return Column.Tools; ComponentToolCollection tools = new ComponentToolCollection(); this.SetProperty<ComponentToolCollection>(_toolsKey, tools, null); return tools; }); }
		}
		private static int _toolsKey = PropertyStore.NewKey;
		#endregion

		#region Methods

		/// <summary>
		/// Initializes a <see cref="DataGridViewTextBoxEditingControl"/>.
		/// </summary>
		/// <param name="editor">The <see cref="DataGridViewTextBoxEditingControl"/> that is used to edit the cell.</param>
		/// <param name="style">A <see cref="DataGridViewCellStyle"/> that represents the style of the cell.</param>
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			// The base setup runs first, so the text settings below take precedence. Editors that
			// are not TextBox get only the base setup.
			base.InitializeEditingControl(editor, style);

			var textEditor = editor as TextBox;
			if (textEditor != null)
			{
				textEditor.MaxLength = this.MaxInputLength;
				textEditor.CharacterCasing = this.CharacterCasing;

				// Only True turns on wrapping and Enter keys; NotSet behaves like False.
				bool wrapText = (style.WrapMode == DataGridViewTriState.True);
				textEditor.WordWrap = textEditor.AcceptsReturn = wrapText;

				// copy the tools from the text box cell.
				ComponentToolCollection tools = this.Tools;
				if (tools != null)
				{
					// clear tools for this edit control, otherwise at the second edit the tools are added twice.
					textEditor.Tools.Clear();
					
					// copy the tools to the edit control.
					textEditor.Tools.AddRange(tools.ToArray());

					// wire the edit control to the grid to forward the tool click event.
					textEditor.ToolClick -= new ToolClickEventHandler(this.DataGridView.OnCellToolClick);
					// Removing before adding leaves exactly one subscription when the same editor
					// is reused for later edits.
					textEditor.ToolClick += new ToolClickEventHandler(this.DataGridView.OnCellToolClick);
				}
			}
		}
		#endregion
	}
}
