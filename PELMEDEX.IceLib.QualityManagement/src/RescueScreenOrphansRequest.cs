/*
 * Writes a request naming a computer and a list of URI strings, sent as version, computer name,
 * then the URIs as a string array.
 */
using System.Collections.Generic;
using PELMEDEX.ThinBridge;


namespace PELMEDEX.IceLib.QualityManagement
{
    internal class RescueScreenOrphansRequest
    {
        public int version = 1;
        public string computerName = string.Empty;
        public List<string> uris = new List<string>();

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write(computerName)
                .Write(uris.ToArray());
        }
    }
}
