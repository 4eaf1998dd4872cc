using System;
using System.Globalization;

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Convenience object to associate an object ID with
    /// some sort of display name.
    /// </summary>
    public class DisplayableId : IComparable
    {
        /// <summary>
        /// A displayable ID representing no value.
        /// </summary>
        public static DisplayableId None
        {
            get { return _NoneDisplayableId; }
        }

        /// <summary>
        /// A shared empty-Id instance that compares equal to any other DisplayableId with an empty
        /// Id.
        /// </summary>
        private static readonly DisplayableId _NoneDisplayableId = new DisplayableId(String.Empty);

        /// <summary>
        /// Gets the ID associated with this instance.
        /// </summary>
        public string Id
        {
            get { return _Id; }
        }

        private readonly string _Id;

        /// <summary>
        /// Gets the display name associated with this instance.
        /// </summary>
        public string DisplayName
        {
            // When no display name was given, the Id is returned in its place.
            get { return _DisplayNameDefined ? _DisplayName : _Id; }
        }

        private readonly string _DisplayName;
        private readonly bool _DisplayNameDefined;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayableId"/> class. Sets
        /// the identifier, and since no other parameter was given, this sets the display
        /// name to the identifier as well.
        /// </summary>
        /// <param name="id">The ID associated with this instance.</param>
        /// <exception cref="ArgumentNullException">The identifier was <c>null</c>.</exception>
        public DisplayableId(string id)
        {
            Guard.ArgumentNotNull(id, "id");

            _Id = id;
            // _DisplayName is set to the Id here so CompareTo can compare display names without a
            // null check. _DisplayNameDefined stays false.
            _DisplayName = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayableId"/> class. Sets
        /// the identifier and the display name.
        /// </summary>
        /// <param name="id">The ID associated with this instance.</param>
        /// <param name="displayName">The display name associated with this instance.</param>
        /// <exception cref="ArgumentNullException">The identifier or the display name was <c>null</c>.</exception>
        public DisplayableId(string id, string displayName)
        {
            Guard.ArgumentNotNull(id, "id");
            Guard.ArgumentNotNull(displayName, "displayName");

            _Id = id;
            _DisplayName = displayName;
            _DisplayNameDefined = true;
        }

        /// <summary>
        /// Provides the hash code for this object based on the ID.
        /// </summary>
        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals, which also looks only at Id.
            return _Id.GetHashCode();
        }

        /// <summary>
        /// Converts this instance to its string representation.
        /// </summary>
        /// <returns>A string representation of this instance.</returns>
        public override string ToString()
        {
            // Example: Id "42" with display name "Sales" gives "42 {Sales}". Without a display
            // name it gives just "42".
            return !_DisplayNameDefined ? Id.ToString(CultureInfo.InvariantCulture) : _Id.ToString(CultureInfo.InvariantCulture) + " {" + _DisplayName + "}";
        }

        /// <summary>
        /// Determines if the given object is equal to this object by calling <see cref="Equals(DisplayableId)"/>
        /// </summary>
        /// <param name="obj">The object to test equality against.</param>
        /// <returns><c>True</c> if the given object is a <see cref="DisplayableId"/> and has the same 
        /// identifier as this instance.</returns>
        public override bool Equals(object obj)
        {
            var objId = obj as DisplayableId;
            return objId != null && Equals(objId);
        }

        /// <summary>
        /// Determines if the given <see cref="DisplayableId"/> is equals to this instance.
        /// </summary>
        /// <param name="other">The other <see cref="DisplayableId"/>.</param>
        /// <returns><c>True</c> if the given <see cref="DisplayableId"/> has the same 
        /// identifier as this instance.</returns>
        public bool Equals(DisplayableId other)
        {
            if (other == null)
                return false;

            // Ordinal string equality, so Ids that differ only by case are different.
            return other.Id == Id;
        }

        /// <summary>
        /// Determines if two <see cref="DisplayableId"/> objects are equal.
        /// </summary>
        /// <param name="displayableId1">First object to compare</param>
        /// <param name="displayableId2">Second object to compare</param>
        /// <returns>
        /// <c>True</c> if <paramref name="displayableId1"/> and <paramref name="displayableId2"/>
        /// are equal (reference equals or by comparing ID).
        /// </returns>
        public static bool operator ==(DisplayableId displayableId1, DisplayableId displayableId2)
        {
            // This also covers two null references. The casts to object below avoid calling this
            // operator again, which would recurse.
            if (ReferenceEquals(displayableId1, displayableId2))
                return true;

            if ((object)displayableId1 == null || (object)displayableId2 == null)
                return false;

            return displayableId1.Id == displayableId2.Id;
        }

        /// <summary>
        /// Determines if two <see cref="DisplayableId"/> objects are not equal.
        /// </summary>
        /// <param name="displayableId1">First object to compare</param>
        /// <param name="displayableId2">Second object to compare</param>
        /// <returns>
        /// <c>False</c> if <paramref name="displayableId1"/> and <paramref name="displayableId2"/>
        /// are equal (reference equals or by comparing ID).
        /// </returns>
        public static bool operator !=(DisplayableId displayableId1, DisplayableId displayableId2)
        {
            return !(displayableId1 == displayableId2);
        }

        /// <summary>
        /// Compares this instance to the given object by the <see cref="Id"/> and the <see cref="DisplayName"/>.
        /// </summary>
        /// <param name="obj">The object to compare this instance to.</param>
        /// <returns>A zero if this instance is equal to the given object, a negative number if the given 
        /// object is lexicographically less than this one, or a positive number if it is greater than this one.</returns>
        /// <exception cref="ArgumentException">The type of the given object does not match this instance.</exception>
        public int CompareTo(object obj)
        {
            // A null argument sorts before every instance.
            if (obj == null)
                return 1;

            var objId = obj as DisplayableId;
            if (objId == null)
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));

            // Culture-sensitive string comparison, unlike the ordinal check used for equality.
            var result = _Id.CompareTo(objId._Id);
            return result != 0 ? result : _DisplayName.CompareTo(objId._DisplayName);
        }
    }
}
