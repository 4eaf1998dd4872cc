/*
 * Exposes two Ole32 structured-storage functions: one opens an existing compound file and the
 * other creates a new one. Each hands the resulting IStorage back through an out parameter.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System;
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        /// <summary>
        /// Returns an HRESULT, zero on success, and StgErrors names two of its failure codes. Pass
        /// null for pstgPriority and IntPtr.Zero for snbExclude when neither is used, and keep
        /// reserved at 0.
        /// </summary>
        [DllImport("Ole32.dll")]
        public static extern int StgOpenStorage(
            [MarshalAs(UnmanagedType.LPWStr)]
                string wcsName,
            IStorage pstgPriority,
            int grfMode,
            IntPtr snbExclude,
            int reserved,
            out IStorage storage);

        /// <summary>
        /// grfMode takes the bit values listed in StgAccessMode; adding Create replaces an existing
        /// file of the same name.
        /// </summary>
        [DllImport("Ole32.dll")]
        public static extern int StgCreateDocfile(
            [MarshalAs(UnmanagedType.LPWStr)]
                string wcsName,
            int grfMode,
            int reserved,
            out IStorage storage);
    }
}
