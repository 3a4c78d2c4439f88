/*
 * Declares compile-time string constants: a display name and two hexadecimal key values.
 */
using System.Runtime.CompilerServices;

static class AssemblyRef
{
	public const string WISEJ_NAME = "Wisej 3";
	public const string MicrosoftPublicKey1 = "b03f5f7f11d50a3a";
	public const string MicrosoftPublicKey2 = "b77a5c561934e089";
}
