using System;

namespace Wisej.Core
{
	/// <summary>
	/// Content encodings accepted by the client (Accept-Encoding).
	/// </summary>
	[Flags]
	internal enum EncodingType
	{
		None = 0,
		Deflate = 1,
		GZip = 2,
		Brotli = 4
	}
}
