/*
 * Enumerates licence outcomes and licence kinds with fixed numeric values, so stored or compared
 * numbers keep their meaning.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;

namespace Wisej.Core.License
{
	internal enum LicenseStatus
	{
		Invalid = 0,
		Valid = 1,
		Revoked = 2,
		Expired = 3,
		Moved = 4,
		MaxedOut = 5,
		WrongProductName = 6,
		SystemError = 7,
		Inactive = 8
	}

	internal enum LicenseType
	{
		Invalid = 0,
		Developer = 1,
		Server = 2,
		Trial = 3,
		Beta = 4
	}
}
