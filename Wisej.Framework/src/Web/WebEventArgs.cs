using System;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides event data for web-related events like EndRequest.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class WebEventArgs : EventArgs
	{
		/// <summary>
		/// Internal, so only this assembly creates instances; handlers can only read Config.
		/// </summary>
		internal WebEventArgs( object config )
		{
			this.Config = config;
		}

		/// <summary>
		/// Gets the config of the request.
		/// </summary>
		public object Config { get; }
	}

	/// <summary>
	/// Provides data of the events raised before a web request is executed.
	/// </summary>
	[ApiCategory( "General/Application" )]
	public class RequestEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new instance of <see cref="RequestEventArgs"/>.
		/// </summary>
		public RequestEventArgs( Application.RequestType type )
		{
			// Fixed at construction; the property has no setter.
			this.Type = type;
		}

		/// <summary>
		/// Gets the type of the request that raised the event.
		/// </summary>
		public Application.RequestType Type { get; }
	}
}
