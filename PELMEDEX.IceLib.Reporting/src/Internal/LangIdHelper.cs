/*
 * Converts a CultureInfo's LCID into a LANGID by splitting the LCID into a primary language ID and
 * a sub-language ID, then joining the two again. GetLangIdForCultureInfo is the only public entry
 * point. It passes the LCID to GetLangIdFromLcid, which calls GetPrimaryLangId and GetSubLangId
 * and combines their results with MAKELANGID. The primary part always comes from the low 10 bits.
 * The sub part comes from the static table when the exact LCID is a key there, and from bits 10 to
 * 15 otherwise. The table is built once, when the class is first used, and is only read
 * afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

/// <summary>
/// Class containing helper functions for getting information for a LangId out of the provided data.
/// </summary>
namespace PELMEDEX.IceLib.Reporting.Internal
{
    /// <summary>
    /// Helper class used to perform operations on LANGIDs and LCIDs
    /// </summary>
    internal class LangIdHelper
    {
        #region Dictionary

        /// <summary>
        /// Dictionary containing the mapping between a LCID and its sub LANGID
        /// </summary>
        private static readonly Dictionary<int, int> _LcidToSubLangId = new Dictionary<int, int>
                                                                            {
                                                                                { 3072, 3}, 
																		  { 5120, 5}, 
																		  { 127, 0}, 
																		  { 0, 0}, 
																		  { 2048, 2}, 
																		  { 4096, 4}, 
																		  { 1024, 1}, 
																		  { 1078, 1}, 
																		  { 1052, 1}, 
																		  { 1156, 1}, 
																		  { 1118, 1}, 
																		  { 5121, 5}, 
																		  { 15361, 15}, 
																		  { 3073, 3}, 
																		  { 2049, 2}, 
																		  { 11265, 11}, 
																		  { 13313, 13}, 
																		  { 12289, 12}, 
																		  { 4097, 4}, 
																		  { 6145, 6}, 
																		  { 8193, 8}, 
																		  { 16385, 16}, 
																		  { 1025, 1}, 
																		  { 10241, 10}, 
																		  { 7169, 7}, 
																		  { 14337, 14}, 
																		  { 9217, 9}, 
																		  { 1067, 1}, 
																		  { 1101, 1}, 
																		  { 2092, 2}, 
																		  { 1068, 1}, 
																		  { 1093, 2}, 
																		  { 1133, 1}, 
																		  { 1069, 1}, 
																		  { 1059, 1}, 
																		  { 8218, 8}, 
																		  { 5146, 5}, 
																		  { 1150, 1}, 
																		  { 1026, 1}, 
																		  { 1170, 1}, 
																		  { 1116, 1}, 
																		  { 1027, 1}, 
																		  { 3076, 3}, 
																		  { 5124, 5}, 
																		  { 4100, 4}, 
																		  { 4, 2}, 
																		  { 31748, 1}, 
																		  { 1155, 1}, 
																		  { 4122, 4}, 
																		  { 1050, 1}, 
																		  { 1029, 1}, 
																		  { 1030, 1}, 
																		  { 1164, 1}, 
																		  { 1125, 1}, 
																		  { 2067, 2}, 
																		  { 1043, 1}, 
																		  { 3081, 3}, 
																		  { 10249, 10}, 
																		  { 4105, 4}, 
																		  { 9225, 9}, 
																		  { 16393, 16}, 
																		  { 6153, 6}, 
																		  { 8201, 8}, 
																		  { 17417, 17}, 
																		  { 5129, 5}, 
																		  { 13321, 13}, 
																		  { 18441, 18}, 
																		  { 7177, 7}, 
																		  { 11273, 11}, 
																		  { 2057, 2}, 
																		  { 1033, 1}, 
																		  { 12297, 12}, 
																		  { 1061, 1}, 
																		  { 1080, 1}, 
																		  { 1124, 1}, 
																		  { 1035, 1}, 
																		  { 2060, 2}, 
																		  { 3084, 3}, 
																		  { 1036, 1}, 
																		  { 5132, 5}, 
																		  { 6156, 6}, 
																		  { 4108, 4}, 
																		  { 1122, 1}, 
																		  { 1110, 1}, 
																		  { 1079, 1}, 
																		  { 3079, 3}, 
																		  { 1031, 1}, 
																		  { 5127, 5}, 
																		  { 4103, 4}, 
																		  { 2055, 2}, 
																		  { 1032, 1}, 
																		  { 1135, 1}, 
																		  { 1095, 1}, 
																		  { 1128, 1}, 
																		  { 1141, 1}, 
																		  { 1037, 1}, 
																		  { 1081, 1}, 
																		  { 1038, 1}, 
																		  { 1039, 1}, 
																		  { 1136, 1}, 
																		  { 1057, 1}, 
																		  { 2141, 2}, 
																		  { 1117, 1}, 
																		  { 2108, 2}, 
																		  { 1076, 1}, 
																		  { 1077, 1}, 
																		  { 1040, 1}, 
																		  { 2064, 2}, 
																		  { 1041, 1}, 
																		  { 1099, 1}, 
																		  { 1087, 1}, 
																		  { 1107, 1}, 
																		  { 1158, 1}, 
																		  { 1159, 1}, 
																		  { 1111, 1}, 
																		  { 1042, 1}, 
																		  { 1088, 1}, 
																		  { 1108, 1}, 
																		  { 1062, 1}, 
																		  { 1063, 1}, 
																		  { 2094, 2}, 
																		  { 1134, 1}, 
																		  { 1071, 1}, 
																		  { 2110, 2}, 
																		  { 1086, 1}, 
																		  { 1100, 1}, 
																		  { 1082, 1}, 
																		  { 1153, 1}, 
																		  { 1146, 1}, 
																		  { 1102, 1}, 
																		  { 1148, 1}, 
																		  { 1104, 1}, 
																		  { 2128, 2}, 
																		  { 1121, 1}, 
																		  { 1044, 1}, 
																		  { 2068, 2}, 
																		  { 1154, 1}, 
																		  { 1096, 1}, 
																		  { 1123, 1}, 
																		  { 1065, 1}, 
																		  { 1045, 1}, 
																		  { 1046, 1}, 
																		  { 2070, 2}, 
																		  { 2151, 2}, 
																		  { 1094, 1}, 
																		  { 2118, 2}, 
																		  { 1131, 1}, 
																		  { 2155, 2}, 
																		  { 3179, 3}, 
																		  { 1048, 1}, 
																		  { 1047, 1}, 
																		  { 1049, 1}, 
																		  { 1157, 1}, 
																		  { 9275, 9}, 
																		  { 4155, 4}, 
																		  { 5179, 5}, 
																		  { 3131, 3}, 
																		  { 1083, 1}, 
																		  { 2107, 2}, 
																		  { 8251, 8}, 
																		  { 6203, 6}, 
																		  { 7227, 7}, 
																		  { 1103, 1}, 
																		  { 7194, 7}, 
																		  { 6170, 6}, 
																		  { 3098, 3}, 
																		  { 2074, 2}, 
																		  { 1132, 1}, 
																		  { 2098, 2}, 
																		  { 1074, 1}, 
																		  { 1113, 1}, 
																		  { 2137, 2}, 
																		  { 1115, 1}, 
																		  { 1051, 1}, 
																		  { 1060, 1}, 
																		  { 11274, 11}, 
																		  { 16394, 16}, 
																		  { 13322, 13}, 
																		  { 9226, 9}, 
																		  { 5130, 5}, 
																		  { 7178, 7}, 
																		  { 12298, 12}, 
																		  { 17418, 17}, 
																		  { 4106, 4}, 
																		  { 18442, 18}, 
																		  { 2058, 2}, 
																		  { 19466, 19}, 
																		  { 6154, 6}, 
																		  { 15370, 15}, 
																		  { 10250, 10}, 
																		  { 20490, 20}, 
																		  { 3082, 3}, 
																		  { 1034, 1}, 
																		  { 21514, 21}, 
																		  { 14346, 14}, 
																		  { 8202, 8}, 
																		  { 1089, 1}, 
																		  { 2077, 2}, 
																		  { 1053, 1}, 
																		  { 1114, 1}, 
																		  { 1064, 1}, 
																		  { 2143, 2}, 
																		  { 1097, 1}, 
																		  { 2121, 2}, 
																		  { 1092, 1}, 
																		  { 1098, 1}, 
																		  { 1054, 1}, 
																		  { 1105, 1}, 
																		  { 1139, 1}, 
																		  { 2163, 2}, 
																		  { 1055, 1}, 
																		  { 1090, 1}, 
																		  { 1058, 1}, 
																		  { 1070, 1}, 
																		  { 2080, 2}, 
																		  { 1056, 1}, 
																		  { 1152, 1}, 
																		  { 2115, 2}, 
																		  { 1091, 1}, 
																		  { 2051, 2}, 
																		  { 1066, 1}, 
																		  { 1106, 1}, 
																		  { 1160, 1}, 
																		  { 1144, 1}, 
																		  { 1130, 1}
																		  };


        #endregion

        /// <summary>
        /// Retrieves the LANGID for the provided LCID
        /// </summary>
        /// <param name="lcid">The LCID for which to retrieve the LANGID</param>
        /// <returns>The LANGID</returns>
        private static int GetLangIdFromLcid(int lcid)
        {
            // Both parts come from the same LCID. For an LCID missing from the table, the result
            // equals the LCID's low 16 bits. A table entry can change the result: 3082 (0x0C0A)
            // gives primary 10 and table sub 3, so the result is (3 << 10) | 10 = 3082, the same
            // value. But 1093 gives primary 69 and table sub 2, so the LANGID is 2048 + 69 = 2117.
            int primaryLangId = GetPrimaryLangId(lcid);
            // The lookup uses the full int LCID. Bits above 15, which GetPrimaryLangId discards,
            // make the key differ from every table entry, so such an LCID always takes the shift
            // fallback.
            int subLangId = GetSubLangId(lcid);

            // The primary part is below 1024 and the sub part is at most 63, so the combined value
            // fits in 16 bits.
            return MAKELANGID(primaryLangId, subLangId);
        }

        /// <summary>
        /// Retrieves the primary LANGID for the provided LCID
        /// </summary>
        /// <param name="lcid">The LCID for which to retrieve the primary LANGID</param>
        /// <returns>The primary LANGID</returns>
        private static int GetPrimaryLangId(int lcid)
        {
            // Under C#'s default unchecked conversion the cast keeps only the low 16 bits, and the
            // mask keeps bits 0 to 9, giving a value in 0..1023. For example, 0x0C0A yields 0x00A
            // = 10, and -1 yields 1023.
            return (ushort)lcid & 0x3FF;
        }

        /// <summary>
        /// Retrieves the sub LANGID for the provided LCID
        /// </summary>
        /// <param name="lcid">The LCID for which to retrieve the sub LANGID</param>
        /// <returns>The sub LANGID</returns>
        private static int GetSubLangId(int lcid)
        {
            // Table keys are exact LCID values. A hit replaces the shifted value, and the table's
            // values run from 0 to 21.
            if (!_LcidToSubLangId.ContainsKey(lcid))
            {
                // The fallback takes bits 10 to 15 of the low 16 bits, giving 0..63. For example,
                // 0x0C0A >> 10 = 3. Negative input goes through the same cast without error: -1
                // gives sub 63 and, together with primary 1023, the LANGID 65535.
                return (ushort)lcid >> 10;
            }
            return _LcidToSubLangId[lcid];
        }

        /// <summary>
        /// Implementation of the MAKELANGID C macro
        /// </summary>
        /// <param name="primary">The primary language ID</param>
        /// <param name="sub">The sub language ID</param>
        private static int MAKELANGID(int primary, int sub)
        {
            // Neither argument is masked, so a caller must pass a primary below 1024 and a
            // non-negative sub, or one field spills into the other. GetLangIdFromLcid always meets
            // this. Example: MAKELANGID(10, 3) = 3072 + 10 = 3082.
            return (sub << 10) | primary;
        }

        /// <summary>
        /// Retrieves the LANGID for the provided cultureInfo
        /// </summary>
        /// <param name="cultureInfo">The culture info for which to retrieve the LANGID</param>
        /// <returns>The LANGID</returns>
        public static int GetLangIdForCultureInfo(CultureInfo cultureInfo)
        {
            // The LCID property is read directly, so cultureInfo must not be null. The invariant
            // culture's LCID 127 gives primary 127 and table sub 0, so the LANGID is 127.
            int langId = GetLangIdFromLcid(cultureInfo.LCID);

            // Writes the computed value and the culture name to the Reporting trace topic. This
            // has no effect on the returned value.
            TraceTopics.Reporting.note("Retrieved LANGID of {} for CultureInfo {}", langId, cultureInfo.Name);
            return langId;
        }
    }
}
