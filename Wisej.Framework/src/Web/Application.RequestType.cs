/*
 * Declares the nested Application.RequestType enum, which gives each kind of session request a
 * fixed integer value from 0 to 5.
 */
using System;
using System.Web;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.Design;

namespace Wisej.Web
{
	public sealed partial class Application
	: IWisejComponent, IDisposable, IWisejSynchronized
	{
		/// <summary>
		/// Types of session request
		/// </summary>
		[ApiCategory(ApiCategory.General, Context = "Application")]
		public enum RequestType
		{
			/// <summary>
			/// Load is 0, so it is the value of any RequestType field left uninitialized.
			/// </summary>
			Load = 0,
			Reload = 1,
			Event = 2,
			Service = 3,
			DataRead = 4,
			DataCount = 5
		}
	}
}
