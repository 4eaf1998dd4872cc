using System;
using System.Globalization;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// The unique identifier for an Interaction.
	/// </summary>
	[Serializable()]
	public class InteractionId : IComparable, IComparable<InteractionId>
	{
		private readonly uint _Id;

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionId"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		public InteractionId(long id)
		{
			// The range is exactly that of uint, so every accepted value fits the 32-bit wire
			// field; for example 4294967295 is accepted and 4294967296 throws.
			if (id < 0 || id > uint.MaxValue)
			{
				throw new ArgumentOutOfRangeException("id");
			}
			// The cast cannot lose bits because the range check above guarantees 0 to
			// uint.MaxValue.
			_Id = (uint) id;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionId"/> class.
		///</summary>
		/// <param name="id">ID.</param>
		public InteractionId(string id)
			: this(long.Parse(id))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionId"/> class.
		///</summary>
		/// <param name="wireId">Wire id.</param>
		internal InteractionId(uint wireId)
		{
			// Wire values need no check since every uint is a valid id.
			_Id = wireId;
		}

		/// <summary>
		/// Streams public interaction id from the given notifier reader.
		/// </summary>
		/// <param name="notifierReader"></param>
		/// <returns></returns>
		internal static InteractionId Read(NotifierReader notifierReader)
		{
			// The id travels as an unsigned 32-bit value in the notification stream.
			uint id = notifierReader.ReadUInt32();

			return new InteractionId(id);
		}

		/// <summary>
		/// Gets the interaction ID.
		///</summary>
		public long Id
		{
			get
			{
				return _Id;
			}
		}

		/// <summary>
		/// Gets the interaction id stored internally as a 32 bit unsigned int value.
		///</summary>
		internal uint WireId
		{
			get
			{
				return _Id;
			}
		}

		/// <summary>
		/// Gets the unsigned id associated with this interaction.
		///</summary>
		[CLSCompliant(false)]
		public uint RawId
		{
			get
			{
				return WireId;
			}
		}

		/// <summary>
		/// Returns a hash code for this instance.
		///</summary>
		///
		///<returns>
		///A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		///</returns>
		///<filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Ids above int.MaxValue wrap to negative hash codes, for example 4294967295 hashes to
			// -1; equal ids still give equal hashes.
			return (int) Id;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		///</summary>
		///
		///<returns>
		///A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		///</returns>
		///<filterpriority>2</filterpriority>
		public override string ToString()
		{
			// Invariant culture keeps the text parseable by the string constructor whatever the
			// thread culture.
			return Id.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		///</summary>
		///
		///<returns>
		///true if the specified object  is equal to the current object; otherwise, false.
		///</returns>
		///
		///<param name="obj">The object to compare with the current object. 
		///</param><filterpriority>2</filterpriority>
		public override bool Equals(Object obj)
		{
			if (!(obj is InteractionId))
			{
				return false;
			}
			return Equals((InteractionId) obj);
		}

		/// <summary>
		/// Determines whether the specified PELMEDEX.IceLib.Interactions.InteractionId is equal 
		/// to the current PELMEDEX.IceLib.Interactions.InteractionId. 
		/// </summary>
		/// 
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false. 
		/// </returns>
		/// 
		/// <param name="other">The object to compare with the current object. 
		/// </param>
		public bool Equals(InteractionId other)
		{
			// A null argument compares unequal rather than throwing.
			if (other == null) return false;

			return other.Id == Id;
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator ==(InteractionId a, InteractionId b)
		{
			// Reference check first so two nulls compare equal without dereferencing.
			if (ReferenceEquals(a, b)) return true;
			// Casts to object avoid recursing into this operator.
			if ((object) a == null || (object) b == null) return false;

			return a.Id == b.Id;
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="a">The a.</param>
		/// <param name="b">The b.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator !=(InteractionId a, InteractionId b)
		{
			return (!(a == b));
		}

		/// <summary>
		/// Compares to object.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns>The comparison result.</returns>
		public int CompareTo(object obj)
		{
			// Null sorts before any id, matching the usual IComparable convention.
			if (obj == null)
			{
				return 1;
			}
			InteractionId theId = obj as InteractionId;
			if (theId == null)
			{
				throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
			}
			// Comparison is on the unsigned value, so large ids sort after small ones.
			return _Id.CompareTo(theId._Id);
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>The comparison result.</returns>
		public int CompareTo(InteractionId other)
		{
			if (other == null)
			{
				return 1;
			}

			return _Id.CompareTo(other._Id);
		}
	}
}
