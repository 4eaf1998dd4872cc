/*
 * Maps an external id (MappedId) to a location id. Both are serialized as XML attributes and
 * compared case-insensitively for equality.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;
    using System.Xml.Serialization;

    public class LocationMapping : IEquatable<LocationMapping>
    {
        private string _MappedId;
        private string _LocationId;

        [XmlAttribute]
        public string MappedId
        {
            get { return this._MappedId; }
            set { this._MappedId = value; }
        }

        [XmlAttribute]
        public string LocationId
        {
            get { return this._LocationId; }
            set { this._LocationId = value; }
        }

        public bool Equals(LocationMapping other)
        {
            // string.Compare treats two nulls as equal. So two mappings with all four ids null
            // compare equal, while null against "x" does not.
            return other != null && string.Compare(_MappedId, other.MappedId, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(_LocationId, other._LocationId, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public override string ToString()
        {
            return "[Location Mapping: MappedId=" + MappedId + " LocationId=" + LocationId + "]";
        }
    }
}
