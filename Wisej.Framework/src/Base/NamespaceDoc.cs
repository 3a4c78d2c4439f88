/*
 * Declares an empty internal class with no members in the Wisej.Base namespace.
 */
using Wisej.Core;

namespace Wisej.Base
{
    internal class NamespaceDoc
    {
    }
}
