using System;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the state of a <see cref="TreeNode" />.
	/// </summary>
	[Flags()]
	public enum TreeNodeStates {
		/// <summary>
		/// The <see cref="TreeNode" />is selected.
		/// </summary>
		Selected = 0x01,

		/// <summary>
		/// The <see cref="TreeNode" /> is grayed.
		/// </summary>
		Grayed = 0x02,

		/// <summary>
		/// The <see cref="TreeNode" />is checked.
		/// </summary>
		Checked = 0x08,

		/// <summary>
		/// The <see cref="TreeNode" /> has focus.
		/// </summary>
		Focused = 0x10,

		/// <summary>
		/// The <see cref="TreeNode" /> is the default
		/// node. Other nodes branch from the default node.
		/// </summary>
		Default = 0x20,

		/// <summary>
		/// The <see cref="TreeNode" /> is the hot node.
		/// The hot node is the node beneath the mouse pointer.
		/// </summary>
		Hot = 0x40,

		/// <summary>
		/// The <see cref="TreeNode" />is marked.
		/// </summary>
		Marked = 0x80,

		/// <summary>
		/// The <see cref="TreeNode" />'s indeterminate state.
		/// </summary>
		Indeterminate = 0x100,

		/// <summary>
		/// The <see cref="TreeNode" />'s user interface cues indicate the keyboard interface is
		/// in use.
		/// </summary>
		ShowKeyboardCues = 0x200,
	}
}
