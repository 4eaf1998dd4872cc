using System;
using System.Text;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// BitHelper class goal is to provide visibility during an issue analysis.
	/// 
	/// 			Current functionalities are:
	///  
	/// 	GetMSB	(bitField)			Initiation:	Value to search
	/// 
	/// 	Return 	: 		int			The length required to write the bitField value expressed in the UCS format.
	/// 
	/// 	OnlyMSBSet (bitField)		Initiation:	Value to transform
	/// 
	/// 	Return	:		Int64		value to writer value using the UCS format (US: Unsigned Compress Serialization)
	/// 
	/// 	ToString (bytesArray, 
	/// 		startPosition, 
	/// 		length, 
	/// 		shouldSpaceBeAdded)		Initiation:	Array: array of bytes to dump
	/// 								startPosition: The position where to start dump
	/// 								length: The number of value to dump
	/// 								shouldSpaceBeAdded: dump need to be separation by an empty space
	/// 
	/// 	Return	:	A string containing the array in a format identified by the option shouldSpaceBeAdded
	/// 
	/// 	ToString (bytesArray)		Initiation: An array of bytes
	/// 
	/// 	Return	: 	A string containing the array.
	/// 					 
	/// </summary>
	public class BitHelper
	{
        /// <summary>
        /// Return the length required to write the specified value in the UCS format.
        /// </summary>
        /// <param name="bitField">Value to evalutate.</param>
        /// <returns>Length of value when represented with UCS format.</returns>
        public static int GetMSB(Int64 bitField)
		{
			int pos = 0;

			while (bitField > 0)
			{
				bitField >>= 1;
				pos++;
			}

			return pos;
		}


        /// <summary>
        /// Transform the specified value into UCS format.
        /// </summary>
        /// <param name="bitField">Value to be transformed.</param>
        /// <returns>Value expressed in UCS format</returns>
        public static Int64 OnlyMSBSet(Int64 bitField)
		{
			int position = GetMSB(bitField);

			Int64 msb = 1;
			msb <<= (position - 1);

			return msb;
		}


        /// <summary>
        /// Dump an array of bytes as a string.
        /// </summary>
        /// <param name="bytes">An array of bytes</param>
        /// <param name="startPosition">The starting position in the array where to hald the dump.</param>
        /// <param name="length">The number of values to dump.</param>
        /// <param name="shouldSpaceBeAdded">Boolean value to identify if bytes have to beincluded in dump.</param>
        /// <returns>A string representation of the array of bytes.</returns>
        public static string ToString(byte[] bytes, int startPosition, int length, bool shouldSpaceBeAdded)
		{
			if (bytes.Length < startPosition + length)
				throw new ArgumentOutOfRangeException();

			int new_length = (shouldSpaceBeAdded) ? length * 3 - 1 : length * 2;
			StringBuilder bitsString = new StringBuilder(new_length);

			for (int i = 0; i < length; i++)
			{
				if (shouldSpaceBeAdded && i > 0)
					bitsString.Append(" ");

				byte element = bytes[startPosition + i];
				bitsString.Append(element.ToString("x").PadLeft(2, '0'));
			}
			return bitsString.ToString();
		}

        /// <summary>
        /// Dump an array of bytes as a string
        /// </summary>
        /// <param name="bytes">Array of bytes where to start dump.</param>
        /// <param name="startPosition">The start offset in the array for the dump.</param>
        /// <param name="length">The number of bytes to read in the array.</param>
        /// <returns>An array of bytes.</returns>
        public static string ToString(byte[] bytes, int startPosition, int length)
		{
			return ToString(bytes, startPosition, length, false);
		}

        /// <summary>
        /// Dump the complete array of bytes as a string.
        /// </summary>
        /// <param name="bytes">Array of bytes to transform as a form of string.</param>
        /// <returns>Return a string dump of the byte array.</returns>
        public static string ToString(byte[] bytes)
		{
			return ToString(bytes, 0, bytes.Length);
		}
	}
}
