using System;
using System.Runtime.InteropServices;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// COM byte-array backing for structured storage. ReadAt and WriteAt return the count of bytes
	/// read or written (pcbRead, pcbWritten); every method throws on a failing HRESULT.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0000000a-0000-0000-C000-000000000046")]
	internal interface ILockBytes
	{
		/// <summary>
		/// The result is the count of bytes read, which can be less than cb; pv points to the caller's buffer of cb bytes, which the callee fills.
		/// </summary>
		int ReadAt(long ulOffset, IntPtr pv, int cb);

		int WriteAt(long ulOffset, IntPtr pv, int cb);

		void Flush();

		void SetSize(long cb);

		void LockRegion(long libOffset, long cb, int dwLockType);

		void UnlockRegion(long libOffset, long cb, int dwLockType);

		/// <summary>
		/// Fills pstatstg in place; grfStatFlag controls whether the name is returned.
		/// </summary>
		void Stat([In] [Out] [MarshalAs(UnmanagedType.Struct)] ref System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
	}
}
