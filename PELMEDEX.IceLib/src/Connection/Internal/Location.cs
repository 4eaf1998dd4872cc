/*
 * XML-serializable description of a location: an id, display text and a list of fallback
 * locations. The list is kept privately and exposed only as array copies, so editing a returned
 * array does not change the location. Equality compares id and text case-insensitively, and
 * compares the fallback lists without regard to order.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;

    public class Location : IEquatable<Location>
    {
        private string _DisplayText;
        private string _Id;
        /// <summary>
        /// Starts empty, so the getter, Equals and ToString work before the setter is ever called.
        /// </summary>
        private List<FallbackLocation> _FallbackLocations = new List<FallbackLocation>();

        [XmlAttribute]
        public string Id
        {
            get { return this._Id; }
            set { this._Id = value; }
        }

        [XmlAttribute]
        public string DisplayText
        {
            get { return this._DisplayText; }
            set { this._DisplayText = value; }
        }

        [XmlArray("FallbackLocations")]
        [XmlArrayItem("FallbackLocation", typeof(FallbackLocation))]
        public FallbackLocation[] FallbackLocations
        {
            // The getter builds a new array on each call. The setter copies the given array into a
            // new list, and its value must not be null.
            get { return _FallbackLocations.ToArray(); }
            set { _FallbackLocations = new List<FallbackLocation>(value); }
        }

        public bool Equals(Location other)
        {
            if (other == null)
            {
                return false;
            }

            if (string.Compare(_Id, other._Id, StringComparison.OrdinalIgnoreCase) != 0 || string.Compare(_DisplayText, other._DisplayText, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            // The equal-count check plus the "each of ours has an equal in theirs" loop make order
            // irrelevant: [A/1, B/2] equals [B/2, A/1].
            if (_FallbackLocations.Count != other._FallbackLocations.Count)
            {
                return false;
            }

            foreach (var fallbackLocation in _FallbackLocations)
            {
                if (!other._FallbackLocations.Any(otherFallbackLocation => fallbackLocation.Equals(otherFallbackLocation)))
                {
                    return false;
                }
            }

            return true;
        }

        public override string ToString()
        {
            var displayString = new StringBuilder();
            displayString.Append("[Location: ");
            displayString.Append("DisplayText=");
            displayString.Append(DisplayText);
            displayString.Append(" ID=");
            displayString.Append(Id);

            if (FallbackLocations != null)
            {
                displayString.Append(" ");
                // Each fallback is appended through its own ToString, followed by a space.
                foreach (var fl in FallbackLocations)
                {
                    displayString.Append(fl);
                    displayString.Append(" ");
                }
            }

            displayString.Append("]");

            return displayString.ToString();
        }
    }
}
