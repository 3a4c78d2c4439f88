using System;

namespace Wisej.Web
{
	/// <summary>
	/// Defines a command that can be bound to the controls implementing <see cref="ICommandSource"/>.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute.
		/// </summary>
		event EventHandler CanExecuteChanged;

		/// <summary>
		/// Returns true when the command can be executed.
		/// </summary>
		bool CanExecute(CommandArgs args);

		/// <summary>
		/// Executes the command.
		/// </summary>
		void Execute(CommandArgs args);

		/// <summary>
		/// Raises the <see cref="CanExecuteChanged"/> event.
		/// </summary>
		void RaiseCanExecuteChanged();
	}
}
