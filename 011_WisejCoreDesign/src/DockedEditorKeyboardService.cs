/*
 * Swaps nine designer keyboard commands in the IMenuCommandService for replacements that raise
 * CommandExecute, and later puts the originals back. These are default action, cancel, the four
 * moves, select next and previous, and delete. The installed flag makes repeated Replace or
 * Restore calls in the same state do nothing. Both command lists are built once, on the first
 * replace, and reused after that. InvokeOriginalCommand lets a listener run the original handler
 * for a command ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Wisej.Core.Design
{
	/// <summary>
	/// The Visual Studio keyboard handling stops working
	/// when one of the docked editors has the focus.  
	/// 
	/// This class overrides some selected commands to force
	/// VS to work correctly with our property grid editors.
	/// </summary>
	class DockedEditorKeyboardService
	{
		/// <summary>
		/// Set after the try block, so it becomes true even if a remove or add throws partway; it
		/// stays false when menuService is null.
		/// </summary>
		bool installed = false;
		IServiceProvider serviceProvider;
		IMenuCommandService menuService;
		/// <summary>
		/// Both lists hold nine entries in the same order of command IDs.
		/// </summary>
		List<MenuCommand> newCommands;
		List<MenuCommand> oldCommands;

		public event EventHandler CommandExecute;

		/// <summary>
		/// The menu service is resolved once; when it is null, both swap methods return early.
		/// </summary>
		public DockedEditorKeyboardService(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			menuService = (IMenuCommandService)serviceProvider.GetService(typeof(IMenuCommandService));
		}

		/// <summary>
		/// Removes the originals before adding the replacements, so each CommandID has a single
		/// entry in the service at any time.
		/// </summary>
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

				// remove the old commands.
				foreach (var mc in oldCommands)
					menuService.RemoveCommand(mc);

				// add the new commands.
				foreach (var mc in newCommands)
					menuService.AddCommand(mc);
			}
			catch { }

			installed = true;
		}

		/// <summary>
		/// Reverses ReplaceCommands: the replacements are removed first, then the originals are
		/// added back.
		/// </summary>
		public void RestoreCommands()
		{
			try
			{
				if (!installed)
					return;

				if (menuService == null)
					return;

				// remove the new commands.
				foreach (var mc in newCommands)
					menuService.RemoveCommand(mc);

				// restore the old commands.
				foreach (var mc in oldCommands)
					menuService.AddCommand(mc);
			}
			catch { }

			installed = false;
		}

		/// <summary>
		/// Captures whatever commands the service holds at the first ReplaceCommands.
		/// </summary>
		private void LoadOldCommands()
		{
			oldCommands = new List<MenuCommand>();
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyDefaultAction));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyCancel));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyMoveUp));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyMoveDown));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyMoveLeft));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeyMoveRight));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeySelectNext));
			oldCommands.Add(menuService.FindCommand(System.Windows.Forms.Design.MenuCommands.KeySelectPrevious));
			oldCommands.Add(menuService.FindCommand(StandardCommands.Delete));
		}

		/// <summary>
		/// All replacements share one handler; the sender is the MenuCommand, so a listener can
		/// tell the key apart by its CommandID.
		/// </summary>
		private void LoadNewCommands()
		{
			newCommands = new List<MenuCommand>();
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyDefaultAction));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyCancel));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyMoveUp));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyMoveDown));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyMoveLeft));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeyMoveRight));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeySelectNext));
			newCommands.Add(new MenuCommand(OnMenuCommand, System.Windows.Forms.Design.MenuCommands.KeySelectPrevious));
			newCommands.Add(new MenuCommand(OnMenuCommand, StandardCommands.Delete));
		}

		private void OnMenuCommand(object sender, EventArgs e)
		{
			// throw event notification to the editor.
			if (CommandExecute != null)
				CommandExecute(sender, e);
		}

		/// <summary>
		/// Finds the original by CommandID; does nothing before the first ReplaceCommands or when
		/// no ID matches.
		/// </summary>
		public void InvokeOriginalCommand(MenuCommand command)
		{
			if (oldCommands == null)
				return;

			var oldCommand = oldCommands.Find(o => o.CommandID == command.CommandID);
			if (oldCommand != null)
				oldCommand.Invoke();
		}

	}
}
