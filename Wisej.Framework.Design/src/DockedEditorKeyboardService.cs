#region Using directives.

////////////////////////////////////////////////////////////////////////////////
//
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Windows.Forms.Design;

////////////////////////////////////////////////////////////////////////////////
#endregion

namespace Wisej.Design
{
	/// <summary>
	/// Replaces the built-in IMenuCommandService to disable the keyboard shortcuts
	/// when a DockedEditor has focus. This prevents the designer from handling Del,
	/// Esc, Ctrl+C, Ctrl+V on behalf of the DockedEditor.
	/// </summary>
	internal class DockedEditorKeyboardService
	{
		/// <summary>
		/// Guards against double swaps: once the replacements are registered, further
		/// ReplaceCommands calls return early until RestoreCommands runs, so repeated Enter and
		/// Leave events never stack duplicate commands.
		/// </summary>
		private bool installed;
		private IServiceProvider serviceProvider;
		private IMenuCommandService menuService;
		/// <summary>
		/// Both lists are built lazily on the first ReplaceCommands call and hold the same nine
		/// command IDs in the same order, so one list can always be swapped back for the other.
		/// </summary>
		private List<MenuCommand> newCommands;
		private List<MenuCommand> oldCommands;

		public DockedEditorKeyboardService(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			// Resolved once here; when the host offers no IMenuCommandService, both swap methods
			// return before touching the flag and change nothing.
			menuService = (IMenuCommandService)serviceProvider.GetService(typeof(IMenuCommandService));
		}

		/// <summary>
		/// Raised by every replacement command, with the MenuCommand as sender, so the editor
		/// decides what the intercepted key does.
		/// </summary>
		public event EventHandler CommandExecute;

		public void ReplaceCommands()
		{
			try
			{
				if (installed)
					return;

				if (menuService == null)
					return;

				if (oldCommands == null)
					LoadOldCommands();
				if (newCommands == null)
					LoadNewCommands();

				// Originals are removed before the replacements are added because the service may
				// refuse a second command with the same ID.
				foreach (var command in oldCommands)
					menuService.RemoveCommand(command);

				foreach (var command in newCommands)
					menuService.AddCommand(command);
			}
			catch
			{ }

			installed = true;
		}

		public void RestoreCommands()
		{
			try
			{
				if (!installed)
					return;

				if (menuService == null)
					return;

				// Reverses the swap in mirror order: replacements out first, then the captured
				// originals back in.
				foreach (var command in newCommands)
					menuService.RemoveCommand(command);

				foreach (var command in oldCommands)
					menuService.AddCommand(command);
			}
			catch
			{ }

			installed = false;
		}

		private void LoadOldCommands()
		{
			oldCommands = new List<MenuCommand>();
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyDefaultAction));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyCancel));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyMoveUp));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyMoveDown));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyMoveLeft));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeyMoveRight));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeySelectNext));
			oldCommands.Add(menuService.FindCommand(MenuCommands.KeySelectPrevious));
			oldCommands.Add(menuService.FindCommand(StandardCommands.Delete));
		}

		private void LoadNewCommands()
		{
			newCommands = new List<MenuCommand>();
			// Each replacement routes to OnMenuCommand, so with no CommandExecute subscriber these
			// keys do nothing in the designer while the editor has focus.
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyDefaultAction));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyCancel));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyMoveUp));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyMoveDown));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyMoveLeft));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeyMoveRight));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeySelectNext));
			newCommands.Add(new MenuCommand(OnMenuCommand, MenuCommands.KeySelectPrevious));
			newCommands.Add(new MenuCommand(OnMenuCommand, StandardCommands.Delete));
		}

		private void OnMenuCommand(object sender, EventArgs e)
		{
			if (CommandExecute != null)
			{
				CommandExecute(sender, e);
			}
		}

		/// <summary>
		/// Called by the UserControl.
		/// </summary>
		public void InvokeOriginalCommand(MenuCommand command)
		{
			if (oldCommands == null)
				return;

			// Matching by CommandID lets a replacement command find its original, so the
			// designer's own handler still runs while replacements are installed.
			MenuCommand menuCommand = oldCommands.Find(o => o.CommandID == command.CommandID);
			if (menuCommand != null)
			{
				menuCommand.Invoke();
			}
		}
	}
}
