using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// The Wisej's BackgroundWorker component allows to run asynchronous operations
	/// in a background process and then update the user interface safely when the operation completed.
	/// </summary>
	[ToolboxItem( true )]
	[ApiCategory( "General" )]
	[DefaultEvent( nameof( DoWork ) )]
	public class BackgroundWorker : System.ComponentModel.BackgroundWorker
	{
		// capture the the current context so that the background thread can call 
		// back into the session thread when done to update the ui.
		IWisejComponent _context;

		/// <summary>
		/// Constructs a new instance of <see cref="BackgroundWorker"/>.
		/// </summary>
		public BackgroundWorker()
		{
			// Captured on the constructing thread, so the worker should be created while a session
			// is current; the background callbacks reuse this context, not the one current on
			// their own thread.
			_context = Application.Current;
		}

		/// <inheritdoc/>
		protected override void OnDoWork( System.ComponentModel.DoWorkEventArgs e )
		{
			// The work runs in the captured context without a UI update; the progress and completion
			// overrides route the base handlers through Application.Update so they can update the UI.
			Application.RunInContext( _context, () => base.OnDoWork( e ) );
		}

		/// <inheritdoc/>
		protected override void OnProgressChanged( System.ComponentModel.ProgressChangedEventArgs e )
		{
			Application.Update( _context, () => base.OnProgressChanged( e ) );
		}

		/// <inheritdoc/>
		protected override void OnRunWorkerCompleted( System.ComponentModel.RunWorkerCompletedEventArgs e )
		{
			Application.Update( _context, () => base.OnRunWorkerCompleted( e ) );
		}
	}
}
