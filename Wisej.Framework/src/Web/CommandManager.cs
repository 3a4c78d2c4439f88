using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Manages commands.
	/// </summary>
	[ApiCategory( "Data Binding" )]
	public sealed class CommandManager : IDisposable
	{
		readonly WeakEventHandlerList WeakEvents = new WeakEventHandlerList();
		/// <summary>
		/// Sources are held weakly so registration does not keep them alive; entries whose target
		/// is collected are removed by ScrubWeakReferences.
		/// </summary>
		readonly List<WeakReference<ICommandSource>> _commandSources = new List<WeakReference<ICommandSource>>();

		internal CommandManager()
		{

		}

		/// <summary>
		/// Raised when the conditions for executing a command are checked.
		/// </summary>
		public event CancelEventHandler CanExecute
		{
			add { this.AddWeakHandler( "CanExecute", value ); }
			remove { this.RemoveWeakHandler( "CanExecute", value ); }
		}

		/// <summary>
		/// Raised when a command is about to be executed.
		/// </summary>
		public event HandledEventHandler Execute
		{
			add { this.AddWeakHandler( "Execute", value ); }
			remove { this.RemoveWeakHandler( "Execute", value ); }
		}

		/// <summary>
		/// With no handlers the check passes; otherwise any handler setting Cancel vetoes the
		/// command.
		/// </summary>
		bool RaiseCanExecute( object sender )
		{
			if( this.WeakEvents.HasHandler( "CanExecute" ) )
			{
				var args = new CancelEventArgs();
				this.WeakEvents.Raise( "CanExecute", sender, args );
				return !args.Cancel;
			}
			return true;
		}

		/// <summary>
		/// True only when a handler set Handled, which makes ExecuteCommand skip the command's own
		/// Execute.
		/// </summary>
		internal bool RaiseExecute( object sender )
		{
			if( this.WeakEvents.HasHandler( "Execute" ) )
			{
				var args = new HandledEventArgs();
				this.WeakEvents.Raise( "Execute", sender, args );
				return args.Handled;
			}
			return false;
		}

		/// <summary>
		/// Re-evaluates the commands assigned to the current command sources.
		/// </summary>
		public void RefreshCommands()
		{
			// Read outside the lock as a cheap early exit.
			if( _commandSources.Count == 0 )
				return;

			// clone the array to avoid conflict with the event.
			WeakReference<ICommandSource>[] commandSources = null;
			lock( _commandSources )
			{
				this.ScrubWeakReferences();
				commandSources = _commandSources.ToArray();
			}
			// Iterates the snapshot outside the lock, so RaiseCanExecuteChanged handlers can
			// register or unregister sources without changing the collection being iterated.
			for( int i = 0, count = commandSources.Length; i < count; i++ )
			{
				if( commandSources[ i ].TryGetTarget( out ICommandSource cs ) )
					cs.Command.RaiseCanExecuteChanged();
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Dispose()
		{
			_commandSources.Clear();
		}

		internal void RegisterCommandSource( ICommandSource source )
		{
			if( source == null )
				throw new ArgumentNullException( "source" );

			lock( _commandSources )
			{
				// Matches by reference on the live target; a collected entry never matches.
				var index = this.FindCommandSource( source );
				// the command source is new
				if( index == -1 )
				{
					// if command is null, we don't need to track this command source because no changes are possible.
					if( source.Command != null )
						_commandSources.Add( new WeakReference<ICommandSource>( source ) );
				}
				else
				{
					// if command source is null, remove the weak reference
					if( source.Command == null )
						_commandSources.RemoveAt( index );
					else
						_commandSources[ index ] = new WeakReference<ICommandSource>( source );
				}

				// Pruned on every registration, so the list does not keep growing with dead
				// entries.
				this.ScrubWeakReferences();
			}
		}

		internal void UnegisterCommandSource( ICommandSource source )
		{
			if( source == null )
				throw new ArgumentNullException( "source" );

			lock( _commandSources )
			{
				var index = this.FindCommandSource( source );
				if( index != -1 )
					_commandSources.RemoveAt( index );
			}
		}

		int FindCommandSource( ICommandSource source )
		{
			for( int i = 0; i < _commandSources.Count; i++ )
			{
				if( _commandSources[ i ].TryGetTarget( out ICommandSource cs ) && cs == source )
					return i;
			}
			return -1;
		}

		void ScrubWeakReferences()
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for( int i = this._commandSources.Count - 1; i > -1; i-- )
			{
				if( !_commandSources[ i ].TryGetTarget( out ICommandSource cs ) )
					_commandSources.RemoveAt( i );
			}
		}

		void AddWeakHandler( string name, Delegate handler )
		{
			this.WeakEvents.AddHandler( name, handler );
		}
		void RemoveWeakHandler( string name, Delegate handler )
		{
			this.WeakEvents.RemoveHandler( name, handler );
		}

		/// <summary>
		/// Invokes the command to execute.
		/// </summary>
		/// <param name="commandSource">The source of the commands that can invoke commands.</param>
		internal static void ExecuteCommand( ICommandSource commandSource )
		{
			// A global Execute handler that sets Handled replaces the command's own Execute.
			if( Application.CommandManager.RaiseExecute( commandSource ) )
				return;

			var command = commandSource.Command;
			command?.Execute( GetCommandArgs( commandSource ) );
		}

		internal static bool CanExecuteCommand( ICommandSource commandSource )
		{
			// A veto from a global handler short-circuits, so the command's own predicate is not
			// called.
			if( !Application.CommandManager.RaiseCanExecute( commandSource ) )
				return false;

			var command = commandSource.Command;
			// A source with no command counts as executable.
			return command?.CanExecute( GetCommandArgs( commandSource ) ) ?? true;
		}

		static CommandArgs GetCommandArgs( ICommandSource commandSource )
		{
			// build the arguments for the command.
			var args = new CommandArgs();
			args.CommandSource = commandSource;


			// get the data item for controls.
			if( commandSource is Control control )
			{
				args.BindingContext = control.BindingContext;
				// Failures while resolving the data context are logged; the args are still
				// returned, with CommandSource and BindingContext set.
				try
				{
					// find the context that the Command was bound to.
					var context = FindDataContext( control );
					if( context != null )
					{
						args.CurrencyManager = context as CurrencyManager;
						// Position -1 means there is no current item, for example an empty list,
						// so DataItem stays null.
						if( context.Position > -1 )
							args.DataItem = context.Current;
					}
				}
				catch( Exception ex )
				{
					LogManager.Log( ex );
				}
			}

			// get the data item for datagridviewcells
			else if( commandSource is DataGridViewCell cell )
			{
				var datagridview = cell.DataGridView;
				if( datagridview != null )
				{
					args.BindingContext = datagridview.BindingContext;
					args.DataItem = cell.OwningRow?.DataBoundItem;
					// The manager comes from the grid's DataSource; the result is null when that
					// manager is not a CurrencyManager.
					args.CurrencyManager = datagridview.BindingContext[ datagridview.DataSource ] as CurrencyManager;
				}
			}
			return args;
		}

		static BindingManagerBase FindDataContext( Control control )
		{
			// Only a binding on the property named Command, whose declared type implements
			// ICommand, supplies a data context.
			if( control.HasDataBindings )
			{
				// get the binding for the Command.
				var binding = control.DataBindings[ nameof( ICommandSource.Command ) ];
				if( binding != null )
				{
					// get the data type of the command.
					var commandType = TypeDescriptor.GetProperties( control )[ nameof( ICommandSource.Command ) ]?.PropertyType;
					if( commandType != null )
					{
						if( typeof( ICommand ).IsAssignableFrom( commandType ) )
						{
							// return the CurrencyManager or the PropertyManager 
							// of the binding context of the control.
							return control.BindingContext[ binding.DataSource, binding.BindingMemberInfo.BindingPath ];
						}
					}
				}
			}
			return null;
		}
	}
}
