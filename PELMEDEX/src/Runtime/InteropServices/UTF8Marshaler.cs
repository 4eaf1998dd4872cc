using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PELMEDEX.Runtime.InteropServices
{
	/// <summary>
	/// Marshals strings to and from UTF8 format.
	/// </summary>
	/// <remarks>
	/// http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.custommarshaler.aspx <br/>
	/// http://stackoverflow.com/questions/4913820/beginners-c-sharp-passing-a-string-in-utf-8-to-a-c-dll
	/// </remarks>
	public class UTF8Marshaler : ICustomMarshaler
	{
		private UTF8Encoding m_Encoding;

		public UTF8Marshaler()
		{
			// UTF8Encoding by default throws exceptions on invalid encoding, which is not good for us.
			// This constructor allows us to not throw exceptions and instead be backwards compatible.
			m_Encoding = new UTF8Encoding(false, false);
		}

		public void CleanUpManagedData(object managedObj)
		{
			// Nothing to do
		}

		public void CleanUpNativeData(IntPtr nativeData)
		{
			Marshal.FreeHGlobal(nativeData);
		}

		public int GetNativeDataSize()
		{
			throw new NotImplementedException("GetNativeDataSize() is not implemented");
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			IntPtr ptrToReturn;
			if ((managedObj != null) && ((managedObj as string) != String.Empty))
			{
				byte[] utf8Bytes = this.m_Encoding.GetBytes((managedObj as string));
				ptrToReturn = Marshal.AllocHGlobal(utf8Bytes.Length + 1); // +1 for null terminator
				Marshal.Copy(utf8Bytes, 0, ptrToReturn, utf8Bytes.Length);
				// Write null terminator.
				Marshal.WriteByte(ptrToReturn, utf8Bytes.Length, 0x00);
			}
			else
			{
				// An empty c# string is not the same as a null
				ptrToReturn = Marshal.AllocHGlobal(1);
				// Write null terminator.
				Marshal.WriteByte(ptrToReturn, 0, 0x00);
			}
			return ptrToReturn;
		}

		public object MarshalNativeToManaged(IntPtr nativeData)
		{
			if (nativeData == IntPtr.Zero)
			{
				return null;
			}

			int count = -1;

			byte readByte = 0x00;
			do
			{
				count++;
				readByte = Marshal.ReadByte(nativeData, count);
			} while (readByte != 0x00);

			string stringToReturn;

			if (count == 0)
			{
				// The native pointer of 0 length has not valid string.
				return string.Empty;
			}

			byte[] stringAsBytes = new byte[count];
			Marshal.Copy(nativeData, stringAsBytes, 0, count);
			stringToReturn = this.m_Encoding.GetString(stringAsBytes);

			return stringToReturn;
		}
	}
}
