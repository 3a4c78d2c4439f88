using System.ComponentModel;

namespace Wisej.Core
{
    /// <summary>
    /// Defines a Wisej component that can handle postbacks.
    /// </summary>
    [DesignerCategory("Code")]
    public interface IWisejHandler : IWisejComponent
    {
    }

    /// <summary>
    ///	Extension methods.
    /// </summary>
    public static class IWisejHandlerExtension
    {
        /// <summary>
        /// Builds the URL that triggers an event handler on the Wisej server.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetPostbackURL(this IWisejHandler handler, params string[] args)
        {
            IWisejComponent control = handler;
            // The designer has no session or server, so no URL is built.
            if (control.DesignMode)
                return string.Empty;

            // Can't postback if not within a session.
            var session = Session.Current;
            if (session == null)
                return string.Empty;

            // ensure that the component is registered and has an id.
            if (control.Id == null)
                ComponentManager.Register(control);

            // The component id travels Base64-encoded in the x parameter.
            var params64 = ResourceManager.ToBase64(new { id = control.Id });

            var extraArgs = "";
            // Each arg is expected as "name=value" and is appended without escaping, e.g.
            // {"a=1","b=2"} gives "&a=1&b=2".
            if (args != null && args.Length > 0)
                extraArgs = "&" + string.Join("&", args);

            // Relative URL, e.g. "postback.wx?sid=S&x=X&a=1".
            return string.Format("postback.wx?sid={0}&x={1}{2}", session.Id, params64, extraArgs);
        }
    }
}
