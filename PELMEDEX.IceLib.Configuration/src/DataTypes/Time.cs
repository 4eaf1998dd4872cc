using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Time.
    /// </summary>
    public class Time : IDeepCloneable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hour">Hours as an integer.</param>
        /// <param name="minute">Minutes as an integer.</param>
        /// <param name="second">Seconds as an integer.</param>
        public Time(int hour, int minute, int second)
        {
            // DateTime throws ArgumentOutOfRangeException for hour outside 0-23 or minute or
            // second outside 0-59.
            TimeValue = new DateTime(1970, 1, 1, hour, minute, second);
        }

        /// <summary>
        /// A minimum time.
        /// </summary>
        public static readonly Time MinTime = new Time(0, 0, 0);

        /// <summary>
        /// Gets the <see cref="DateTime"/> value for the Time.
        /// </summary>
        public DateTime TimeValue { get; private set; }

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

            var time = obj as Time;
            // The static object.Equals boxes both DateTime values and compares them by value.
            return time != null && Equals(time.TimeValue, TimeValue);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            return TimeValue.GetHashCode();
        }
        
        /// <summary>
        /// Converts the value of this instance to a <see cref="System.String"></see>.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        public override string ToString()
        {
            return String.Format("Time: {0}", TimeValue.TimeOfDay);
        }

        #region IDeepCloneable implementation

        object IDeepCloneable.Clone()
        {
            DateTime date = TimeValue;
            // Rebuilding from hour, minute and second keeps the same value, because the
            // constructor never sets sub-second parts.
            return new Time(date.Hour, TimeValue.Minute, TimeValue.Second);
        }

        #endregion

    }
}
