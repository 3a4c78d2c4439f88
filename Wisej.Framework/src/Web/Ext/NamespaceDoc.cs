/*
 * Declares a class with no members in the Wisej.Web.Ext namespace.
 */
namespace Wisej.Web.Ext
{
    /// <summary>
    /// With no access modifier, this class is internal to its assembly.
    /// </summary>
    class NamespaceDoc
    {
    }
}
