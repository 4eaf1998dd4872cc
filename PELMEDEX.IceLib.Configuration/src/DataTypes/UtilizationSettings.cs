using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Represents the utilization settings for a particular media type for a user.
    /// </summary>
    public class UtilizationSettings : IEditable, IEditableViaProxy, IDeepCloneable
    {
        #region Private members

        MediaType _MediaType;
        int _Utilization;
        int _MaxAssignable;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Creates an new instance of this class.
        /// </summary>
        /// <param name="mediaType">The media type that is affected by these settings.</param>
        /// <param name="utilization">The utilization percentage.</param>
        /// <param name="maxAssignable">The total number of the media type that can be processed at the same time.</param>
        public UtilizationSettings(MediaType mediaType, int utilization, int maxAssignable)
        {
            // Only the constructor validates the media type; the MediaType setter assigns without
            // this check.
            Guard.ArgumentIsValidEnumValue<MediaType>(mediaType, "mediaType");
            _MediaType = mediaType;
            _Utilization = utilization;
            _MaxAssignable = maxAssignable;
        }

        /// <summary>
        /// Makes a copy without an editable proxy, so the copy's editability is not carried over.
        /// </summary>
        UtilizationSettings(UtilizationSettings copyFrom)
        {
            _MediaType = copyFrom._MediaType;
            _Utilization = copyFrom._Utilization;
            _MaxAssignable = copyFrom._MaxAssignable;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the media type for this setting.
        /// </summary>
        public MediaType MediaType
        {
            get { return _MediaType; }
            set
            {
                // The edit check runs before the assignment, so when it throws the field keeps its
                // previous value.
                _EditableViaProxy.ThrowIfNotEditable();
                _MediaType = value;
            }
        }

        /// <summary>
        /// Gets or sets the settings utilization percentage.
        /// </summary>
        public int Utilization
        {
            get { return _Utilization; }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _Utilization = value;
            }
        }

        /// <summary>
        /// Gets or sets the total number of the media type that can be processed at the same time.
        /// </summary>
        public int MaxAssignable
        {
            get { return _MaxAssignable; }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _MaxAssignable = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether this instance and another specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to. </param>
        /// <returns>
        /// true if obj and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var otherSetting = obj as UtilizationSettings;
            if (otherSetting == null)
            {
                return false;
            }

            // All three fields must match, which is consistent with GetHashCode combining the same
            // three.
            return _MediaType.Equals(otherSetting._MediaType) &&
                _MaxAssignable.Equals(otherSetting._MaxAssignable) &&
                _Utilization.Equals(otherSetting._Utilization);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            return _MediaType.GetHashCode() ^
                _Utilization.GetHashCode() ^
                _MaxAssignable.GetHashCode();
        }

        #endregion

        #region IEditable implementation

        #region Private

        readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();

        #endregion

        /// <summary>
        /// Gets whether this instance is editable.
        /// </summary>
        public bool IsEditable
        {
            get { return _EditableViaProxy.IsEditable; }
        }

        #endregion

        #region IEditableViaProxy implementation

        IEditable IEditableViaProxy.EditableProxy
        {
            get { return _EditableViaProxy.EditableProxy; }
            set { _EditableViaProxy.EditableProxy = value; }
        }

        #endregion

        #region IDeepCloneable implementation

        /// <summary>
        /// Only the data fields are copied; the clone starts with its own new EditableViaProxy.
        /// </summary>
        object IDeepCloneable.Clone()
        {
            return new UtilizationSettings(this);
        }

        #endregion

        /// <summary>
        /// Gets a value that indicates the value of this instance.
        /// </summary>
        /// <returns>A string containing the value of this instance.</returns>
        public override string ToString()
        {
            return "[MediaType='" + _MediaType + "', Utilization='" + _Utilization + "', MaxAssignable='" + _MaxAssignable + "']";
        }

    }
}
