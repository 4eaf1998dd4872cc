/*
 * Binds the standard COM enumerator of STATSTG entries by its interface GUID. Next, Skip and Reset
 * return raw HRESULTs for the caller to check, while Clone throws on a failing one.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[SuppressUnmanagedCodeSecurity]
	[Guid("0000000D-0000-0000-C000-000000000046")]
	internal interface IEnumSTATSTG
	{
		[PreserveSig]
		int Next(int celt, out System.Runtime.InteropServices.ComTypes.STATSTG rgVar, out int pceltFetched);

		[PreserveSig]
		int Skip(int celt);

		[PreserveSig]
		int Reset();

		int Clone(out IEnumSTATSTG newEnum);
	}
}
