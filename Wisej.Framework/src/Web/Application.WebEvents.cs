/*
 * Dispatches events sent by the browser. ProcessWebEvent drops events whose target is disposed and
 * lets installed event filters consume them. It sends events aimed at the application itself to
 * type-specific handlers and forwards all others to the target's Event method. The application
 * handlers complete client round trips: storage replies, hash changes, callback results and
 * package-load results.
 */
using System;
using System.ComponentModel.Design;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Web;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides static methods and properties to manage an application.
    /// </summary>
    public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
    {
        /// <summary>
        /// A missing type becomes -1 and falls through the switch, as does any other unlisted
        /// value, so that response is ignored.
        /// </summary>
        private void ProcessStorageDataWebEvent(WisejEventArgs e)
        {
            dynamic parameters = e.Parameters;

            switch ((int?)parameters.type ?? -1)
            {
                case 0: // Browser.LocalStorage
                    Browser.LocalStorage.ProcessResponse(parameters);
                    break;
                    
                case 1: // Browser.SessionStorage
                    Browser.SessionStorage.ProcessResponse(parameters);
                    break;
                    
                case 2: // Browser.CookieStorage
                    Browser.CookieStorage.ProcessResponse(parameters);
                    break;
            }
        }

        void ProcessHashChangedWebEvent(WisejEventArgs e)
        {
            // A null hash becomes empty, and the event is raised only when the value differs from
            // the stored one. For example, two "#a" events in a row raise HashChanged once.
            var hash = (string)e.Parameters.hash ?? string.Empty;

            if (this._hash != hash)
            {
                this._hash = hash;
                Application.RaiseHashChanged(hash);
            }
        }

        /// <summary>
        /// Processes the "callback" event.
        /// </summary>
        /// <param name="e">The <see cref="Wisej.Core.WisejEventArgs"/> instance containing the event data.</param>
        void ProcessCallbackWebEvent(WisejEventArgs e)
        {
            // A non-empty error string replaces the result with an ApplicationException, so a
            // callback receives the exception object as its argument.
            var error = (string)e.Parameters.error;
            var result = e.Parameters.result;
            // An id of 0 means no callback was registered. The result is then discarded unless it
            // is an exception.
            var id = (int?)e.Parameters.callback ?? 0;
            Action<object> callback;

            if (!string.IsNullOrEmpty(error))
                result = new ApplicationException(error);

            // Call a callback if available.
            if (id != 0)
            {
                // An exception is thrown, not passed, when the callback's method is declared
                // outside the executing assembly. If the id is non-zero but no callback is found,
                // the result is dropped, even when it is an exception.
                callback = ComponentManager.GetClientCallback(id);
                if (callback != null)
                {
                    // Throw the exception when the callback doesn't belong to this assembly.
                    if (result is Exception && callback.Method.DeclaringType.Assembly != System.Reflection.Assembly.GetExecutingAssembly())
                        throw (Exception)result;

                    // Call back to the client callback.
                    callback(result);
                }
            }

            // If there is no callback and we received an exception, throw it 
            // even if we are not waiting for the result.
            else if (result is Exception)
                throw (Exception)result;
        }

        private void ProcessLoadPackagesWebEvent(WisejEventArgs e)
        {
            var result = (string)e.Parameters.result ?? "";
            // The callback id is treated as a GCHandle pointer value. Its target is cast to
            // Action<bool>, and the handle is freed before the call, so each id can be used only
            // once.
            var callbackId = (long?)e.Parameters.callbackId ?? 0L;

            // Call a callback if available.
            if (callbackId != 0)
            {
                var ptr = new IntPtr(callbackId);
                var handle = GCHandle.FromIntPtr(ptr);
                var callback = (Action<bool>)handle.Target;
                handle.Free();

                // Any result other than the exact string "error" counts as success, including a
                // missing result, which becomes "".
                callback(result != "error");
            }
        }

        /// <summary>
        /// The target parameter is cast to IWisejControl. When it is null, the event is not
        /// forwarded.
        /// </summary>
        void ProcessHelpRequestedWebEvent(WisejEventArgs e)
        {            
            ((IWisejControl)e.Parameters.target)?.Event(e);
        }

        private void ProcessWebEvent(WisejEventArgs e)
        {
            var target = e.Target;

            if (target != null)
            {
                // Events for disposed targets are discarded before filters run.
                if (target.IsDisposed)
                    return;

                // check if we have filters installed.
                if (_eventFilters != null)
                {
                    // The first filter that returns true consumes the event, so later filters and
                    // the target never see it.
                    foreach (var filter in _eventFilters)
                        if (filter.PreFilterEvent(e))
                            return;
                }

                // check if the event is bound for the app component.
                if (target == this)
                {
                    // Every event aimed at the application returns inside this switch, and
                    // unlisted types are ignored.
                    switch (e.Type)
                    {
                        case "resize":
                            UpdateResponsiveProfile();
                            return;

                        case "focus":
                            this.ProcessTabFocusWebEvent(e);
                            return;

                        case "blur":
                            this.ProcessTabBlurWebEvent( e);
                            return;

                        case "hashChanged":
                            this.ProcessHashChangedWebEvent(e);
                            return;

                        case "storageData":
                            this.ProcessStorageDataWebEvent(e);
                            return;

                        case "callback":
                            this.ProcessCallbackWebEvent(e);
                            return;

                        case "loadpackages":
                            this.ProcessLoadPackagesWebEvent(e);
                            return;

                        case "beforeinstallprompt":
                            RaiseBeforeInstallPrompt();
                            return;

                        default:
                            return;
                    }
                }

                // When duplicate clicks are dropped, the finally block always sends onExecuteDone
                // with the target id, even if the handler throws.
                if (_dropDuplicateClicks && e.Type == "execute")
                {
                    try
                    {
                        target.Event(e);
                    }
                    finally
                    {
                        Call("onExecuteDone", target.Id);
                    }
                }
                else
                {
                    target.Event(e);
                }
            }
        }
    }
}
