using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// A representation of a date.
    /// </summary>
    public class Date : IDeepCloneable
    {
        /// <summary>
        /// The minimum allowed date.
        /// </summary>
        public static readonly Date MinDate = new Date(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day);

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="year">The year value.</param>
        /// <param name="month">The month value.</param>
        /// <param name="day">The day value.</param>
        public Date(int year, int month, int day)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for an invalid year,
            // month or day, for example month 13 or February 30.
            DateValue = new DateTime(year, month, day);
        }

        /// <summary>
        /// Gets the value of the date.
        /// </summary>
        public DateTime DateValue { get; private set; }

        /// <summary>
        /// Equals operator override.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>Returns true if found to be equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var castObj = obj as Date;
            return castObj != null && DateValue.Equals(castObj.DateValue);
        }

        /// <summary>
        /// GetHashCode override.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            return DateValue.GetHashCode();
        }

        /// <summary>
        /// ToString override.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return string.Format("Date: {0}", DateValue.Date);
        }

        /// <summary>
        /// Makes a new Date from the year, month and day, which is equal to the original.
        /// </summary>
        object IDeepCloneable.Clone()
        {
            var dateValue = DateValue;
            return new Date(dateValue.Year, DateValue.Month, DateValue.Day);
        }
    }
}
