using System;

namespace Wisej.Web
{
	/// <summary>
	/// A command that calls delegates to implement its logic.
	/// </summary>
	[ApiCategory( "Data Binding" )]
	public class Command : ICommand
	{
		/// <summary>
		/// Typed as object because the two constructors store delegates of different shapes;
		/// CanExecute and Execute find the shape by type test at call time.
		/// </summary>
		object _execute;
		object _canExecute;

		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The logic to execute direct or relayed a command event.</param>
		/// <param name="canExecute">The logic to evaluate if the command can be executed.</param>
		public Command( Action execute = null, Func<bool> canExecute = null )
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The logic to execute direct or relayed a command event.</param>
		/// <param name="canExecute">The logic to evaluate if the command can be executed.</param>
		public Command( Action<CommandArgs> execute = null, Func<CommandArgs, bool> canExecute = null )
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Runs when <see cref="CommandManager.CanExecute"/> is called.
		/// </summary>
		/// <param name="args">Additional information used by the command.</param>
		/// <returns>True if the command can be executed; otherwise false.</returns>
		public virtual bool CanExecute( CommandArgs args )
		{
			// With no predicate the command is always enabled.
			if( _canExecute == null )
				return true;

			// The overload taking CommandArgs is tried first; only one of the two shapes is ever
			// stored.
			var canExecute = _canExecute as Func<CommandArgs, bool>;
			if( canExecute != null )
				return canExecute( args );

			var canExecute2 = _canExecute as Func<bool>;
			// A stored delegate of neither shape is treated as no predicate and allows execution.
			return canExecute2 == null || canExecute2();
		}

		/// <summary>
		/// Runs when <see cref="CommandManager.Execute"/> is called.
		/// </summary>
		/// <param name="args">Additional information used by the command.</param>
		public virtual void Execute( CommandArgs args )
		{
			// With no action, executing is a silent no-op rather than an error.
			if( _execute == null )
				return;

			var execute = _execute as Action<CommandArgs>;
			if( execute != null )
			{
				execute( args );
				return;
			}

			var execute2 = _execute as Action;
			// A delegate of neither shape is ignored the same way.
			execute2?.Invoke();
		}

		/// <summary>
		/// Raises the <see cref="CanExecuteChanged"/> event.
		/// </summary>
		public virtual void RaiseCanExecuteChanged()
		{
			// Handlers run synchronously on the calling thread; with no subscribers nothing
			// happens.
			this.CanExecuteChanged?.Invoke( this, EventArgs.Empty );
		}
	}

	/// <summary>
	/// A command that calls delegates to implement its logic.
	/// </summary>
	[ApiCategory( "Data Binding" )]
	public class Command<T> : Command
	{
		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The logic to execute direct or relayed a command event.</param>
		/// <param name="canExecute">The logic to evaluate if the command can be executed.</param>
		public Command( Action<CommandArgs<T>> execute = null, Func<CommandArgs<T>, bool> canExecute = null )
			: base( args => execute?.Invoke( new CommandArgs<T>( args ) ),
				    args => canExecute == null || canExecute( new CommandArgs<T>( args ) ) )
		{
		}
	}
}
