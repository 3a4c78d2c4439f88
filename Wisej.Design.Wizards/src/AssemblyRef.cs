using System;
using System.Windows.Forms;

/// <summary>
/// Collection of assembly information strings which are used for cross references and to store the version number.
/// This class is referenced by scripts.
/// </summary>
internal static class AssemblyRef
{
    #region Application Versions
    // Assembly info

    public const string WISEJ_NAME = "Wisej 4";
    public const string WISEJ_VERSION = "4.0.0.0";
    public const string WISEJ_TRADEMARK = "Wisej.NET";
    public const string WISEJ_COPYRIGHT = "Copyright ©2023 Contoso LLC, All Rights Reserved";
    public const string COMPANY_NAME = "Contoso";

    public const string LORVARENPublicKey = "17bef35e11b84171";

    public const string Wisej = "Wisej.Framework" + ", Version=" + WISEJ_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + LORVARENPublicKey;
    public const string WisejDesign = "Wisej.Framework.Design" +  ", Version=" + WISEJ_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + LORVARENPublicKey;
    public const string WisejDesignClient = "Wisej.Framework.Design.Client" + ", Version=" + WISEJ_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + LORVARENPublicKey;
    public const string WisejDesignServer = "Wisej.Framework.Design.Server" + ", Version=" + WISEJ_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + LORVARENPublicKey;

    #endregion

    #region DotNet external assemblies

    /// <summary>
    /// Used as the version for every System name below. It is separate from WISEJ_VERSION even
    /// though both hold the same text.
    /// </summary>
    public const string DONET_VERSION = "4.0.0.0";
    
    public const string MicrosoftPublicKey1 = "b03f5f7f11d50a3a";
    public const string MicrosoftPublicKey2 = "b77a5c561934e089";
    public const string MicrosoftPublicKey3 = "31bf3856ad364e35";

    /// <summary>
    /// Each name pairs with one of two tokens: System and System.Windows.Forms use
    /// MicrosoftPublicKey2, and the Design and Drawing names use MicrosoftPublicKey1.
    /// </summary>
    public const string System = "System, Version=" + DONET_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + MicrosoftPublicKey2;
    public const string SystemDesign = "System.Design, Version=" + DONET_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + MicrosoftPublicKey1;
    public const string SystemDrawingDesign = "System.Drawing.Design, Version=" + DONET_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + MicrosoftPublicKey1;
    public const string SystemDrawing = "System.Drawing, Version=" + DONET_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + MicrosoftPublicKey1;
    public const string SystemWindowsForms = "System.Windows.Forms, Version=" + DONET_VERSION + ", Culture=neutral" + ", PublicKeyToken=" + MicrosoftPublicKey2;

    /// <summary>
    /// Unlike the entries above, these are bare simple names with no version, culture or token.
    /// </summary>
    public const string UtilitiesDesktop = "Microsoft.WinForms.Utilities.Desktop";
    public const string DesignDotNetToolsServer = "Microsoft.DotNet.DesignTools.Server";
    public const string DesignWinFormsToolsServer = "Microsoft.WinForms.DesignTools.Server";

    #endregion
}
