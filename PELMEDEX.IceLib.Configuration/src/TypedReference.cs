using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a reference from one configuration object to another
    /// </summary>
    public class TypedReference : IComparable
    {
        private readonly string _ObjectType;
        private readonly ConfigurationId _Id;

        /// <summary>
        /// Specifies the object type.
        /// </summary>
        public string ObjectType
        {
            get { return _ObjectType; }
        }

        /// <summary>
        /// Specifies the configuration id.
        /// </summary>
        public ConfigurationId Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Initializes the <see cref="TypedReference" /> class with the specified object type and configuration id.
        /// </summary>
        /// <param name="objectType">Specifies the object type.</param>
        /// <param name="id">Specifies the configuration id.</param>
        /// <exception cref="ArgumentNullException">
        /// Exception thrown when an argument is null.
        /// </exception>
        /// <exception cref="OverflowException">
        /// An exception will be thrown when not enough memory is available to allocate a new id.
        /// </exception>
        public TypedReference(string objectType, string id)
        {
            // Both arguments are checked before the id is built, so a null never reaches
            // ConfigurationId.
            PELMEDEX.Guard.ArgumentNotNull(objectType, "objectType");
            PELMEDEX.Guard.ArgumentNotNull(id, "id");

            _ObjectType = objectType;
            _Id = new ConfigurationId(id);
        }

        /// <summary>
        /// Provides a hash code for the reference
        /// </summary>
        /// <returns>
        /// The hash code for this <see cref="TypedReference"/> instance.
        /// This does not valid the uniqueness of the <see cref="TypedReference"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the id only, matching equality, which compares ids only.
            return _Id.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of the reference
        /// </summary>
        /// <returns>
        /// A string representing the <see cref="TypedReference"/>
        /// </returns>
        public override string ToString()
        {
            // Only the id is shown; the object type is left out.
            return Id.ToString();
        }

        /// <summary>
        /// Determines whether the specified object is equal to this reference
        /// </summary>
        /// <param name="obj">
        /// The object to compare to the current instance.
        /// </param>
        /// <returns>
        /// <see langword="true"/>, if the instances are equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            var typedReference = obj as TypedReference;

            if (typedReference == null)
            {
                return false;
            }

            return Equals(typedReference);
        }

        /// <summary>
        /// Compares this object to another <see cref="TypedReference" />.
        /// </summary>
        /// <param name="other">Specifies the other object.</param>
        /// <returns>
        /// True if the object id's match; false otherwise.
        /// </returns>
        public bool Equals(TypedReference other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality ignores the object type; only ids are compared.
            return other.Id == Id;
        }
        /// <summary>
        /// Compares if two references are equal
        /// </summary>
        /// <param name="typedReference1"></param>
        /// <param name="typedReference2"></param>
        /// <returns>
        /// True if the objects ids match
        /// </returns>
        public static bool operator ==(TypedReference typedReference1, TypedReference typedReference2)
        {
            if (ReferenceEquals(typedReference1, typedReference2))
            {
                return true;
            }
            // Casting to object avoids calling this operator again recursively.
            if (((object)typedReference1 == null) || ((object)typedReference2 == null))
            {
                return false;
            }

            return typedReference1.Id == typedReference2.Id;
        }
        
        public static bool operator !=(TypedReference typedReference1, TypedReference typedReference2)
        {
            return !(typedReference1 == typedReference2);
        }

        #region IComparable Members

        /// <summary>
        /// Compares this object to another one likew it
        /// </summary>
        /// <param name="obj">
        /// The object to compare to this one.
        /// </param>
        /// <returns>
        /// An integer of less than 0 if this object is less, 0 if equal, and
        /// greater than 0 if this object is greater than the one specified.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// An exception will be thrown when an incorrect object
        /// is specified and cannot be casted.
        /// </exception>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // A null sorts before any reference.
                return 1;
            }

            var typedReference = obj as TypedReference;

            if (typedReference == null)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }

            // Sorts by object type first, then by id. CompareTo can return non-zero for references
            // that Equals treats as equal.
            int result = _ObjectType.CompareTo(typedReference._ObjectType);

            if (result != 0)
            {
                return result;
            }

            return _Id.CompareTo(typedReference._Id);
        }
        #endregion
    }

    /// <summary>
    /// Represents a TypedReference with an associated value.
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class TypedReferenceValue<TValue> : TypedReference
    {
        /// <summary>
        /// Holds default(TValue) unless the constructor sets it; the value takes no part in
        /// equality or ordering.
        /// </summary>
        private readonly TValue _Value = default(TValue);

        public TValue Value
        {
            get{ return _Value; }
        }

        /// <summary>
        /// Initializes the <see cref="TypedReferenceValue{TValue}" /> class with the specified object type and configuration id.
        /// </summary>
        /// <param name="objectType">Specifies the object type.</param>
        /// <param name="id">Specifies the configuration id.</param>
        /// <param name="value">Specifies the configuration value.</param>
        /// <exception cref="ArgumentNullException">
        /// Exception thrown when an argument is null.
        /// </exception>
        /// <exception cref="OverflowException">
        /// An exception will be thrown when not enough memory is available to allocate a new id.
        /// </exception>
        public TypedReferenceValue(string objectType, string id, TValue value)
            : base(objectType, id)
        {
            _Value = value;
        }
    }
}
