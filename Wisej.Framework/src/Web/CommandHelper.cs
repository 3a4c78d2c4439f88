using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web;

/// <summary>
/// Bridges controls implementing ICommandSource to their bound ICommand, passing the current item
/// of the data source the Command property is bound to.
/// </summary>
internal static class CommandHelper {

	/// <summary>
	/// Executes the command defined in the source ICommandSource instance.
	/// </summary>
	internal static void Execute(ICommandSource commandSource) {
		commandSource.Command?.Execute(GetCommandArgs(commandSource));
	}

	/// <summary>
	/// Gets the current state of the <see cref="ICommand"/> defined in the <paramref name="commandSource"/> instance. Returns true or false.
	/// </summary>
	internal static bool CanExecute(ICommandSource commandSource) {
		// With no command assigned, the source is treated as executable so the control is not
		// disabled.
		return commandSource.Command?.CanExecute(GetCommandArgs(commandSource)) ?? true;
	}

	/// <summary>
	/// Builds a <see cref="CommandArgs"/> object.
	/// </summary>
	private static CommandArgs GetCommandArgs(ICommandSource commandSource) {
		// Non-control sources get an args object with every member null.
		var cargs = new CommandArgs(null, null, null, null);
		if (commandSource is Control c) {
			cargs.CommandSource = commandSource;
			cargs.BindingContext = c.BindingContext;
			// A failure resolving the binding is logged and the command still runs with whatever
			// args were filled so far.
			try {
				var ds = FindDataSource(c);
				if (ds != null) {
					var bmb = c.BindingContext[ds];
					if (bmb != null) {
						cargs.CurrencyManager = bmb as CurrencyManager;
						// Position -1 means the list is empty or has no current row, so DataItem
						// stays null.
						if (bmb.Position > -1) {
							cargs.DataItem = bmb.Current;
						}
					}
				}
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}
		}
		return cargs;
	}

	/// <summary>
	/// Returns null when the control has no binding on a property named Command whose type is an
	/// ICommand.
	/// </summary>
	private static object FindDataSource(Control control) {

		// Find the first DataBinding for the Command property and return
		// the datasource.
		if (control.HasDataBindings) {
			foreach (Binding b in control.DataBindings) {
				if (b.PropertyName == "Command") {
					var pc = TypeDescriptor.GetProperties(control)[b.PropertyName];
					if (pc != null && typeof(ICommand).IsAssignableFrom(pc.PropertyType)) {
						return b.DataSource;
					}
				}
			}
		}
		return null;
	}
}
