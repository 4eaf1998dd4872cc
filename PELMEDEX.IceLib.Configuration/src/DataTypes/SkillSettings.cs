using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Represents the settings related to a skill.
    /// </summary>
    public class SkillSettings : ComplexConfigurationDataType, IEditable, IEditableViaProxy, IDeepCloneable
    {
        #region Private members

        readonly ConfigurationId _Id;
        int _Proficiency;
        int _DesireToUse;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Creates an new instance of this class.
        /// </summary>
        /// <param name="id">The <see cref="DataTypes.ConfigurationId" /> of the skill.</param>
        /// <param name="proficiency">The proficiency level of the skill.</param>
        /// <param name="desireToUse">The desire level of the skill.</param>
        public SkillSettings(string id, int proficiency, int desireToUse)
            : this(new ConfigurationId(id), proficiency, desireToUse)
        {
        }

        /// <summary>
        /// Creates an new instance of this class.
        /// </summary>
        /// <param name="id">The <see cref="DataTypes.ConfigurationId" /> of the skill.</param>
        /// <param name="proficiency">The proficiency level of the skill.</param>
        /// <param name="desireToUse">The desire level of the skill.</param>
        public SkillSettings(ConfigurationId id, int proficiency, int desireToUse)
        {
            Guard.ArgumentNotNull(id, "id");
            // Rejects an id object whose Id string is null or empty, under the same parameter
            // name.
            Guard.ArgumentNotNullOrEmptyString(id.Id, "id");

            _Id = id;
            _Proficiency = proficiency;
            _DesireToUse = desireToUse;
        }

        /// <summary>
        /// The ConfigurationId reference is shared with the copy, not duplicated.
        /// </summary>
        SkillSettings(SkillSettings copyFrom)
        {
            _Id = copyFrom._Id;
            _Proficiency = copyFrom._Proficiency;
            _DesireToUse = copyFrom._DesireToUse;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the id of the skill.
        /// </summary>
        public ConfigurationId Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Gets or sets the proficiency level of the skill.
        /// </summary>
        public int Proficiency
        {
            get { return _Proficiency; }
            set
            {
                // The edit check runs before the assignment, so a failed check leaves the old
                // value in place.
                _EditableViaProxy.ThrowIfNotEditable();
                _Proficiency = value;
            }
        }

        /// <summary>
        /// Gets or sets the desire level of the skill.
        /// </summary>
        public int DesireToUse
        {
            get { return _DesireToUse; }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _DesireToUse = value;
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

            var otherSkill = obj as SkillSettings;
            if (otherSkill == null)
            {
                return false;
            }

            // The id is compared through the other instance's public property, which returns the
            // same field.
            return _DesireToUse.Equals(otherSkill._DesireToUse) &&
                _Proficiency.Equals(otherSkill._Proficiency) &&
                _Id.Equals(otherSkill.Id);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR of all three fields; swapping the proficiency and desire values gives the same
            // hash.
            return _DesireToUse.GetHashCode() ^
                _Proficiency.GetHashCode() ^
                _Id.GetHashCode();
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
        /// A clone gets a fresh EditableViaProxy with no proxy set, so editability is not carried
        /// over.
        /// </summary>
        object IDeepCloneable.Clone()
        {
            return new SkillSettings(this);
        }

        #endregion

        /// <summary>
        /// Gets a value that indicates the value of this instance.
        /// </summary>
        /// <returns>A string containing the value of this instance.</returns>
        public override string ToString()
        {
            return "[Id='" + _Id + "', Proficiency='" + _Proficiency + "', Desire='" + _DesireToUse + "']";
        }
    }
}
