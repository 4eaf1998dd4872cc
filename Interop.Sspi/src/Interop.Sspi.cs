/*
 * Wraps a native library through platform invoke: SspiClient holds an integer handle that the
 * native side creates from a package name, and SspiData pairs a byte count with a block of
 * unmanaged memory. Callers build SspiData from a hex string, a size-prefixed byte array or an
 * existing pointer, and pass it to PrepareOutboundPackage. That call returns a new SspiData
 * wrapping the pointer and size produced by the native side. Unmanaged blocks are allocated and
 * released through the native AllocBuffer and FreeBuffer exports, and both classes release their
 * native resources from Dispose or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Interop.Sspi
{
    /// <summary>
    /// The serialized form, written by GetBytes and read by the byte-array constructor, is a 4-byte
    /// Int32 size in BitConverter's machine byte order followed by Size data bytes.
    /// </summary>
    public class SspiData : IDisposable
    {
        /// <summary>
        /// size of data block in bytes
        /// </summary>
        public int Size;
        /// <summary>
        /// pointer to data block
        /// </summary>
        public IntPtr Buffer = IntPtr.Zero;

        /// <summary>
        /// Takes over an existing pointer, such as one from PrepareOutboundPackage, without
        /// copying; Dispose later passes that pointer to FreeBuffer.
        /// </summary>
        public SspiData(int p_Size, IntPtr p_Buffer)
        {
            Size = p_Size;
            Buffer = p_Buffer;
        }

        /// <summary>
        /// Reads the GetBytes layout starting at Offset, so on little-endian the bytes 03 00 00 00
        /// AA BB CC give Size 3 and a new unmanaged block holding AA BB CC; a Size of zero or less
        /// leaves Buffer as IntPtr.Zero.
        /// </summary>
        public SspiData(byte[] Bytes, int Offset)
        {
            Size = BitConverter.ToInt32(Bytes, Offset);
            Offset += Marshal.SizeOf(typeof(Int32));
            
            if (Size > 0)
            {
                SspiClient.AllocBuffer(Size, ref Buffer);
                Marshal.Copy(Bytes, Offset, Buffer, Size);
            }
        }

		/// <summary>
		/// Each pair of characters becomes one byte, high nibble first, so "1aF0" gives Size 2 and
		/// bytes 0x1A, 0xF0. Case does not matter, a character outside 0-9, a-f and A-F counts as
		/// 0, and with an odd length the last character is ignored. Null or empty input leaves Size
		/// 0 and Buffer zero.
		/// </summary>
		public SspiData(string HexString)
		{
			if (HexString != null && HexString.Length > 0)
			{
				this.Size = HexString.Length / 2;
				SspiClient.AllocBuffer(this.Size, ref Buffer);
				byte[] data = new byte[Size];
				for (int i = 0; i < Size * 2; i += 2)
				{
					Int32 nibleH = 0, nibleL = 0;
					if (HexString[i] >= 'A' && HexString[i] <= 'F')
						nibleH = (HexString[i] - 'A') + 10;
					if  (HexString[i]	>= 'a' && HexString[i] <= 'f')
						nibleH = (HexString[i] - 'a') + 10;
					if (HexString[i] >= '0' && HexString[i] <= '9')
						nibleH = (HexString[i] - '0');
					if (HexString[i + 1] >= 'A' && HexString[i + 1] <= 'F')
						nibleL = (HexString[i + 1] - 'A') + 10;
					if (HexString[i + 1] >= 'a' && HexString[i + 1] <= 'f')
						nibleL = (HexString[i + 1] - 'a') + 10;
					if (HexString[i + 1] >= '0' && HexString[i + 1] <= '9')
						nibleL = (HexString[i + 1] - '0');

					data[i / 2] = (byte)(nibleH * 16 + nibleL);
				}
				Marshal.Copy(data, 0, Buffer, Size);
			}			
		}

        /// <summary>
        /// Produces 4 + Size bytes, with the size prefix at index 0 and the data from index 4, so
        /// Size 3 yields a 7-byte array that the byte-array constructor reads back with Offset 0.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] Bytes = new byte[Marshal.SizeOf(typeof(Int32)) + Size];

            CopySizeBytes(Bytes);

            if (Size > 0)
            {
                Int32 Offset = Marshal.SizeOf(typeof(Int32));

                CopyBufferBytes(Bytes, Offset);
            }
            return Bytes;
        }

		/// <summary>
		/// Emits two uppercase hex digits per byte, so bytes 0x1A, 0xF0 give "1AF0", which the
		/// hex-string constructor accepts; a Size of zero or less returns an empty string.
		/// </summary>
		public string GetHexString()
		{
			StringBuilder HexString = new StringBuilder("");
			if (Size > 0)
			{
				byte[] data = new byte[Size];
				this.CopyBufferBytes(data, 0);
				for (int i = 0; i < this.Size; i++)
				{
					int nibleH = data[i] >> 4;
					int nibleL = data[i] & 0x0f;
					char h = (char) ( nibleH < 10 ? nibleH + '0' : ((nibleH - 10) + 'A'));
					char l = (char) ( nibleL < 10 ? nibleL + '0' :((nibleL - 10) + 'A'));
					HexString.AppendFormat("{0}{1}",h, l);
				}
			}
			return HexString.ToString();
		}

        private void CopyBufferBytes(byte[] Bytes, Int32 Offset)
        {
            Marshal.Copy(Buffer, Bytes, Offset, Size);
        }

        private void CopySizeBytes(byte[] Bytes)
        {
            byte[] SizeBytes = BitConverter.GetBytes(Size);
            SizeBytes.CopyTo(Bytes, 0);
        }

        ~SspiData()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Frees Buffer through the native FreeBuffer on both paths, from Dispose and from the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            SspiClient.FreeBuffer(ref Buffer);
        }
    }

    /// <summary>
    /// Owns the native handle in m_Client, released with FreeSspiClient on Dispose or finalization;
    /// each wrapper turns a nonzero native result into an ApplicationException carrying that code.
    /// </summary>
    public class SspiClient : IDisposable
    {
        const string IMPORT_DLL = "Sspi_GARVATIX-w64.dll";
        int m_Client = 0;
    public SspiClient(string PackageName)
    {
        uint res = CreateSspiClient(PackageName, ref m_Client);
        if (res != 0)
        {
            throw new System.ApplicationException(string.Format("CreateSspiClient Failed: {0}", res));
        }
    }
    public SspiClient(string PackageName, string TargetSPN)
    {
        uint res = CreateSspiClientEx(PackageName, TargetSPN, ref m_Client);
        if (res != 0)
        {
            throw new System.ApplicationException(string.Format("CreateSspiClientEx Failed: {0}", res));
        }
    }
    [DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern uint CreateSspiClient(string PackageName, ref int Client);

	[DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern uint CreateSspiClientEx(string PackageName, string TargetSPN, ref int Client);

    [DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern uint FreeSspiClient(int Client);

    ~SspiClient()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Suppressing finalization stops the finalizer from passing the same handle to
        // FreeSspiClient a second time after explicit disposal.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        FreeSspiClient(m_Client);
    }

	[DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
	static extern uint AcquireCredentials(Int32 Client);

	public void AcquireCredentials()
	{
		uint res = AcquireCredentials(m_Client);
		if (res != 0)
		{
			throw new System.ApplicationException(string.Format("AcquireCredentials Failed: {0}", res));
		}
	}

	[DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
	static extern uint AcquireAlternateCredentials(Int32 Client, string Domain, string User, string Password);

	public void AcquireAlternateCredentials(string Domain, string User, string Password)
	{
		uint res = AcquireAlternateCredentials(m_Client, Domain, User, Password);
		if (res != 0)
		{
			throw new System.ApplicationException(string.Format("AcquireAlternateCredentials Failed: {0}", res));
		}
	}

    [DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern uint PrepareOutboundPackage(Int32 Client,
        Int32 InSize, IntPtr InBuffer,
        ref Int32 OutSize, ref IntPtr OutBuffer);

	/// <summary>
	/// Create an outbound token using the inbound package (if any) and return whether the call succeeded
	/// </summary>
	/// <param name="In">package from counter credential holder, may be null</param>
	/// <param name="outboundPackage">package to send to counter credential holder, null if the call failed</param>
	/// <param name="sspiResultCode">result of the sspi call</param>
	/// <returns>returns true if the result code is 0, else returns false</returns>
	public bool TryPrepareOutboundPackage(SspiData In, out SspiData outboundPackage, out uint sspiResultCode)
	{
	    // A null In is sent as size 0 and a zero pointer, so the native call receives no inbound
	    // package.
	    Int32 inPackageSize = 0;
	    IntPtr pInBuffer = IntPtr.Zero;

	    if (In != null)
	    {
	        inPackageSize = In.Size;
	        pInBuffer = In.Buffer;
	    }

        Int32 OutSize = 0;
        IntPtr pOutBuffer = IntPtr.Zero;

        // On a zero result, the OutSize and pOutBuffer filled in by the native side are wrapped
        // without copying, so the returned SspiData owns that pointer.
        sspiResultCode = PrepareOutboundPackage(m_Client, inPackageSize, pInBuffer, ref OutSize, ref pOutBuffer);

	    if (sspiResultCode == 0)
	    {
	        outboundPackage = new SspiData(OutSize, pOutBuffer);
	    }
	    else
	    {
	        outboundPackage = null;
	    }

	    return sspiResultCode == 0;
	}

	/// <summary>
	/// Performs the same exchange as TryPrepareOutboundPackage, but throws on a nonzero result
	/// instead of returning false.
	/// </summary>
	public SspiData PrepareOutboundPackage(SspiData In)
    {
        Int32 inPackageSize = 0;
        IntPtr pInBuffer = IntPtr.Zero;

        if (In != null)
        {
            inPackageSize = In.Size;
            pInBuffer = In.Buffer;
        }

        Int32 OutSize = 0;
        IntPtr pOutBuffer = IntPtr.Zero;

        uint res = PrepareOutboundPackage(m_Client, inPackageSize, pInBuffer, ref OutSize, ref pOutBuffer);

        if (res != 0)
        {
            throw new System.ApplicationException(string.Format("PrepareOutboundPackage Failed: {0}", res));
        }

        return new SspiData(OutSize, pOutBuffer);
    }

    /// <summary>
    /// These two imports are public so that SspiData can allocate and free its blocks through the
    /// same library; the new pointer comes back by reference.
    /// </summary>
    [DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern public uint AllocBuffer(Int32 Size, ref IntPtr Buffer);

    [DllImport(IMPORT_DLL, CharSet = CharSet.Ansi)]
    static extern public uint FreeBuffer(ref IntPtr Buffer);
    }
}
