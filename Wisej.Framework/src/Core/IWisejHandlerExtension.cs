using System;

namespace Wisej.Core
{
	/// <summary>
	/// Provides extension methods for <see cref="IWisejHandler"/> components.
	/// </summary>
	public static class IWisejHandlerExtension
	{
		/// <summary>
		/// Registers the component and returns an url for post backs to DoPostback.
		/// <param name="args">Optional query string parameters in name=value format.</param>
		/// </summary>
		[CLSCompliant(false)]
		public static string GetPostbackURL(this IWisejHandler handler, params string[] args)
		{
			var handlerCom = (IWisejComponent)handler;
			if (handlerCom.DesignMode)
				return string.Empty;

			var session = Session.Current;
			if (session == null)
				return string.Empty;

			if (handlerCom.Id == null)
				ComponentManager.Register(handlerCom);

			// encode component id (read back as "id" by ResponseManager.OnPostback).
			var encoded = ResourceManager.ToBase64(new { id = handlerCom.Id });

			// optional paramters.
			var extraArgs = "";
			if (args != null && args.Length > 0)
				extraArgs = "&" + string.Join("&", args);

			return String.Format("{0}?res={1}&x={2}{3}", "postback.wx", session.ResourceId, encoded, extraArgs);
		}

		/// <summary>
		/// Registers the component and returns an url for ServiceMethod post backs to DoPostback.
		/// </summary>
		[CLSCompliant(false)]
		public static string GetServiceURL(this IWisejHandler handler)
		{
			return GetServiceURL(handler, null);
		}

		/// <summary>
		/// Registers the component and returns an url for ServiceMethod post backs to DoPostback.
		/// <param name="args">Optional query string paramters in name=value format.</param>
		/// </summary>
		[CLSCompliant(false)]
		public static string GetServiceURL(this IWisejHandler handler, params string[] args)
		{
			var handlerCom = (IWisejComponent)handler;
			if (handlerCom.DesignMode)
				return string.Empty;

			var session = Session.Current;
			if (session == null)
				return string.Empty;

			if (handlerCom.Id == null)
				ComponentManager.Register(handlerCom);

			// encode the component id (read back as "id" by ResponseManager.OnPostback).
			var encoded = ResourceManager.ToBase64(new { id = handlerCom.Id });

			// optional paramters.
			var extraArgs = "";
			if (args != null && args.Length > 0)
				extraArgs = "?" + string.Join("&", args);

			return String.Format("{0}/{1}/{2}{3}", "postback.wx", session.ResourceId, encoded, extraArgs);
		}

		/// <summary>
		/// Validates the postback request.
		/// </summary>
		/// <param name="handler">The <see cref="IWisejHandler"/> for this request.</param>
		/// <param name="context">Current <see cref="HttpContext"/>.</param>
		/// <returns>True if the request includes the client id.</returns>
		/// <remarks>The client id is generated when the page loads and it is passed as a
		/// cookie to each request. In this way we can match each request to the browser
		/// that generated it.</remarks>
		[CLSCompliant(false)]
		public static bool ValidateRequest(this IWisejHandler handler, HttpContext context)
		{
			if (context == null)
				return false;

			var session = Session.Current;
			if (session == null)
				return false;

			return (context.Cookies[session.ResourceId]?.Value == session.ClientId);
		}
	}
}
