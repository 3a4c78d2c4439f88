using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;

namespace Wisej.Tests.Wizards
{
    // Plays the IDE's and the user's parts for the wizard tests: automation objects that answer only
    // the members a test names, and a user who acts on a wizard's dialog once it is shown.
    internal static class IdeDouble
    {
        /// <summary>
        /// An object of interface T whose members (by accessor name, e.g. "get_Value", "Item") answer
        /// from the map: a value, or a Func over the call's arguments. Other members return null.
        /// </summary>
        public static T Fake<T>(Dictionary<string, object> members) where T : class
        {
            return (T)new Automation(typeof(T), members).GetTransparentProxy();
        }

        /// <summary>
        /// Runs the wizard step; once a dialog of type T is shown, the user acts on it from inside its
        /// modal loop. A failure of the user's part closes the dialog and is thrown here.
        /// </summary>
        public static void Answer<T>(Action<T> user, Action run) where T : Form
        {
            Exception failure = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                try
                {
                    user(form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                run();
            }
            catch when (failure != null)
            {
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
                throw failure;
        }

        public static void Click(Form form, string button) => ((Button)form.Controls[button]).PerformClick();

        public static void Check(Form form, string checkBox) => ((CheckBox)form.Controls[checkBox]).Checked = true;

        private class Automation : RealProxy, IRemotingTypeInfo
        {
            private readonly Type type;
            private readonly Dictionary<string, object> members;

            public Automation(Type type, Dictionary<string, object> members) : base(typeof(MarshalByRefObject))
            {
                this.type = type;
                this.members = members;
            }

            public string TypeName { get => this.type.FullName; set { } }

            public bool CanCastTo(Type fromType, object o) => fromType.IsAssignableFrom(this.type);

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                this.members.TryGetValue(call.MethodName, out var result);
                if (result is Func<object[], object> answer)
                    result = answer(call.Args);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
