using System;
using System.Globalization;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Represents an auto resolve condition based on a value that can be compared to a flags enum value.
	/// </summary>
	/// <typeparam name="TEnum">The enum type.</typeparam>
	public class FlagsEnumAutoResolveCondition<TEnum> : AutoResolveCondition
		where TEnum : struct
	{
		#region Properties

		/// <summary>
		/// This is a cant-evaluate-nice instance that behaves as an always-true condition.
		/// </summary>
		public static FlagsEnumAutoResolveCondition<TEnum> TrueForAll
		{
			get { return _TrueForAllInstance; }
		}

		/// <summary>
		/// Gets a value indicating whether this condition is true for all auto resolve tests.
		/// </summary>
		public bool IsTrueForAll { get; private set; }

		/// <summary>
		/// Gets a value of the enum type that this condition interrogates flag values on.
		/// </summary>
		public TEnum EnumValue { get; private set; }

		#endregion


		#region Fields

		/// <summary>
		/// Built with the private constructor, so EnumValue stays default and IsTrueForAll is the
		/// only thing that matters.
		/// </summary>
		private static readonly FlagsEnumAutoResolveCondition<TEnum> _TrueForAllInstance = new FlagsEnumAutoResolveCondition<TEnum>();
	
		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FlagsEnumAutoResolveCondition&lt;TEnum&gt;"/> class.
		/// </summary>
		/// <param name="enumValue">The enum value to test flags against.</param>
		public FlagsEnumAutoResolveCondition(TEnum enumValue)
		{
			// Rejects values the enum does not define; TrueForAll is the only way to bypass this
			// check.
			Guard.ArgumentIsValidEnumValue<TEnum>(enumValue, "enumValue");

			EnumValue = enumValue;
		}

		private FlagsEnumAutoResolveCondition()
		{
			IsTrueForAll = true;
		}

		#endregion


		#region Methods

		internal override object GetGroupingKey()
		{
			// Groups by the closed generic type, so all conditions over one enum type are
			// processed together whatever their flag values.
			return GetType();
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// A constant hash is required because Equals is a loose match; equal instances must
			// hash the same.
			return typeof(FlagsEnumAutoResolveCondition<TEnum>).GetHashCode();
		}

		/// <summary>
		/// Determines whether this <see cref="AutoResolveCondition"/> is equal to another instance, from a value-comparison perspective.
		/// </summary>
		/// <param name="obj">The object to test against for equality.</param>
		/// <returns>true if the instances are value-equal, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			var condition = obj as FlagsEnumAutoResolveCondition<TEnum>;
			if (condition == null)
			{
				return false;
			}

			// TrueForAll matches everything in either direction.
			if (IsTrueForAll || condition.IsTrueForAll)
			{
				return true;
			}

			// Widens to Int64 so any integral enum base type can be masked. Example: this value
			// 0b0101 against another value 0b0111 gives 0b0101 & 0b0111 = 0b0101, so this side is
			// contained in the other and they match.
			var enumValue = Convert.ToInt64(EnumValue, CultureInfo.InvariantCulture);
			var otherEnumValue = Convert.ToInt64(condition.EnumValue, CultureInfo.InvariantCulture);
			// Not symmetric: a.Equals(b) checks only that a's bits are all in b, so b.Equals(a)
			// can be false.
			return ((enumValue & otherEnumValue) == enumValue);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override String ToString()
		{
			string result = "[FlagsEnumAutoResolveCondition<" + EnumValue.GetType().FullName + ">";

			if (IsTrueForAll)
			{
				result += ":Always";
			}
			else
			{
				result += ": where " + EnumValue;
			}

			result += "]";

			return result;
		}

		#endregion
	}
}
