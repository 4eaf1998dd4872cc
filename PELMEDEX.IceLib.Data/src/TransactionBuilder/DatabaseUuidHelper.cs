using System;
using System.Text;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary> Helper methods related to the Database UUID. </summary>
    public class DatabaseUuidHelper
    {
        #region Public Methods
        /// <summary> Parses certain Database UUID string formats, including varbinary(CIC XML and hex database browser), (BINARY) database browser, and C# UUID.IceLib formats.</summary>
        /// <remarks>If all other helper functions fail, use this function to handle UUIDs in all formats.  
        /// This method enforces Microsoft guidelines for mixed-endian formatting of database UUIDs and if needed it converts 'big-endian' varbinary database UUID string representations (CIC XML or CIC Database Tool to the 'mixed-endian' .Net Framework Guid /CIC C# UUID.IceLib string representation.
        /// Passing this function a C# UUID always returns the C# UUID.
        /// </remarks>
        /// <param name="databaseUuidAsString">A string representation of a UUID (UUID.IceLib style, CIC XML or CIC Database Tool style).</param>
        public static string AdjustDatabaseUuidString(string databaseUuidAsString)
        {
            // Turn it into a StringBuilder for easier 'in place' reformatting
            StringBuilder databaseUuidAsStringBuilder = new StringBuilder(databaseUuidAsString);

            // hexadecimal big-endian (CSharp UUID) with 0x! -- '0x18B617C7E61E31B89A9AB67F52B8D870'
            // CIC Hex Database Browser, CIC package development team, CIC support team, need to manually 'reverse' 16-byte pairs to format them.  This method enforces Microsoft guidelines for mixed-endian formatting of database UUIDs and if needed it converts 'big-endian' varbinary database UUID string representations (CIC XML or CIC Database Tool to the 'mixed-endian' .Net Framework Guid /CIC C# UUID.IceLib string representation.
            if (databaseUuidAsStringBuilder.Length == 34)
            {
                // A 34-character string may carry a "0x" prefix; stripping it leaves the 32 hex
                // digits handled below. Only a prefix starting with zero is removed here.
                if (databaseUuidAsStringBuilder[0] == '0')
                {
                    if ((databaseUuidAsStringBuilder[1] == 'x') || (databaseUuidAsStringBuilder[1] == 'X'))
                    {
                        databaseUuidAsStringBuilder.Remove(0, 2);
                    }
                }

				// CIC Database Browser, handles cut-and-paste nicely from the cells in the browser, as well as exported query results -- "'1902BEBC983B25449B11DD30EB8D3A65'
				if ((databaseUuidAsStringBuilder[0] == '\'') && (databaseUuidAsStringBuilder[33] == '\''))
				{
					// The closing quote is removed first so that index 33 still points at it;
					// removing index 0 first would shift it to 32.
					databaseUuidAsStringBuilder.Remove(33, 1);
					databaseUuidAsStringBuilder.Remove(0, 1);
				}
            }
			
            // CIC XML Formatter, handles cut-and-paste nicely from the center pane of XML Formatter -- "X'1902BEBC983B25449B11DD30EB8D3A65'"
            if (databaseUuidAsStringBuilder.Length == 35)
            {
                // A 35-character string of the form X'...' has three wrapper characters around the
                // 32 hex digits.
                if ((databaseUuidAsStringBuilder[0] == 'x') || (databaseUuidAsStringBuilder[0] == 'X'))
                {
                    if ((databaseUuidAsStringBuilder[1] == '\'') && (databaseUuidAsStringBuilder[34] == '\''))
                    {
                        // Index 34 is removed before the two leading characters, for the same
                        // index-shift reason as the quoted form above.
                        databaseUuidAsStringBuilder.Remove(34, 1);
                        databaseUuidAsStringBuilder.Remove(0, 2);
                    }
                }
            }

            // Only exactly 32 characters are reformatted; any other length, including an already
            // dashed 36-character Guid string, is returned unchanged. The hex digits themselves
            // are not validated.
            if (databaseUuidAsStringBuilder.Length == 32)
            {
                // reverse the byte order of the first three groups and insert the dashes of the Guid format.
                char[] tempChars = new char[16];
                // The first 4 bytes are reversed pairwise, then the next 2 and the 2 after that;
                // the last 8 bytes keep their order. Example: "1902BEBC983B2544..." becomes
                // "BCBE0219-3B98-4425-...".
                tempChars[0] = databaseUuidAsStringBuilder[6];
                tempChars[1] = databaseUuidAsStringBuilder[7];
                tempChars[2] = databaseUuidAsStringBuilder[4];
                tempChars[3] = databaseUuidAsStringBuilder[5];
                tempChars[4] = databaseUuidAsStringBuilder[2];
                tempChars[5] = databaseUuidAsStringBuilder[3];
                tempChars[6] = databaseUuidAsStringBuilder[0];
                tempChars[7] = databaseUuidAsStringBuilder[1];
                tempChars[8] = databaseUuidAsStringBuilder[10];
                tempChars[9] = databaseUuidAsStringBuilder[11];
                tempChars[10] = databaseUuidAsStringBuilder[8];
                tempChars[11] = databaseUuidAsStringBuilder[9];
                tempChars[12] = databaseUuidAsStringBuilder[14];
                tempChars[13] = databaseUuidAsStringBuilder[15];
                tempChars[14] = databaseUuidAsStringBuilder[12];
                tempChars[15] = databaseUuidAsStringBuilder[13];

                // The first 16 characters are replaced by the reordered ones, so the length stays
                // 32 before the dashes are added.
                databaseUuidAsStringBuilder.Remove(0, 16);
                databaseUuidAsStringBuilder.Insert(0, tempChars);
                // Dashes are inserted from the highest index down so earlier insertions do not
                // shift later positions, giving the 8-4-4-4-12 layout.
                databaseUuidAsStringBuilder.Insert(20, "-");
                databaseUuidAsStringBuilder.Insert(16, "-");
                databaseUuidAsStringBuilder.Insert(12, "-");
                databaseUuidAsStringBuilder.Insert(8, "-");
            }

            // updated string will be returned, whether or not any formatting changes were needed.
            return databaseUuidAsStringBuilder.ToString();
        }
        #endregion
    }
}
