/*
 * Declares an empty public class with no members of its own.
 */
using System.Windows.Forms.Design;

namespace Wisej.Web.Design
{
    /// <summary>
    /// A non-abstract class despite its name, so callers can instantiate it.
    /// </summary>
    public class IWisejEditorService
    {
    }
}
