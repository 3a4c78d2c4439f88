using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.Logging;
using Microsoft.VisualBasic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Diagnostics;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Wisej.Web;
using Wisej.Core;
using System.Runtime.CompilerServices;

namespace testclick.My
{
    [CompilerGeneratedAttribute()]
    [GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase
    {

        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
namespace testclick.My
{
    [StandardModuleAttribute()]
    [DebuggerNonUserCode()]
    [CompilerGenerated()]
    [HideModuleName()]
    internal sealed class MySettingsProperty
    {

        [HelpKeyword("My.Settings")]
        internal static global::testclick.My.MySettings Settings
        {
            get
            {
                return global::testclick.My.MySettings.Default;
            }
        }
    }
}
