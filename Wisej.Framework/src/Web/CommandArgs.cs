using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides information when a command is executed or is queried for CanExecute.
	/// </summary>
	[ApiCategory( "Data Binding" )]
	public class CommandArgs
	{
		/// <summary>
		/// Constructs a <see cref="CommandArgs"/>.
		/// </summary>
		/// <param name="dataItem">The data object that is attached to the <see cref="CommandSource"/>. This parameter can be null.</param>
		/// <param name="commandSource">Object that is the source of the command.</param>
		/// <param name="bindingContext">BindingContext to use when rebinding the command at the end of the current UI update.</param>
		/// <param name="currencyManager">CurrencyManager for the collection of data objects containing DataItem.</param>
		public CommandArgs( object dataItem = null, ICommandSource commandSource = null, BindingContext bindingContext = null, CurrencyManager currencyManager = null )
		{
			// Every parameter is optional, so a CommandArgs built with no arguments has all four
			// properties null.
			this.DataItem = dataItem;
			this.CommandSource = commandSource;
			this.BindingContext = bindingContext;
			this.CurrencyManager = currencyManager;
		}

		/// <summary>
		/// Gets or sets the data object that is attached to the <see cref="CommandSource"/>.
		/// </summary>
		public object DataItem { get; set; }

		/// <summary>
		/// Gets or sets the object that is the source of the command.
		/// </summary>
		public ICommandSource CommandSource { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="BindingContext"/> to use when rebinding the command at the end of the current UI update.
		/// </summary>
		public BindingContext BindingContext { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="CurrencyManager"/> for the collection of data objects containing <see cref="DataItem"/>.
		/// </summary>
		public CurrencyManager CurrencyManager { get; set; }
	}

	/// <summary>
	/// Provides information when a command is executed or is queried for CanExecute.
	/// </summary>
	[ApiCategory( "Data Binding" )]
	public class CommandArgs<T> : CommandArgs
	{
		/// <summary>
		/// Constructs a <see cref="CommandArgs"/>.
		/// </summary>
		public CommandArgs() : base( null, null, null, null )
		{
		}

		/// <summary>
		/// Constructs a <see cref="CommandArgs"/> from an instance of <see cref="CommandArgs"/>.
		/// </summary>
		/// <param name="args">An object containing the arguments to initialize the CommandArgs.</param>
		public CommandArgs( CommandArgs args ) : base( args.DataItem, args.CommandSource, args.BindingContext, args.CurrencyManager )
		{
		}

		/// <summary>
		/// Gets or sets the data object that is attached to the <see cref="CommandSource"/>.
		/// </summary>
		public new T DataItem
		{
			// The cast throws if the stored object is not a T, or if it is null and T is a
			// non-nullable value type.
			get { return (T)base.DataItem; }
			// Writes through to the base property, so code holding the non-generic CommandArgs
			// sees the same value.
			set { base.DataItem = (object)value; }
		}
	}
}
