namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Defines possible statistic types which can be considered an "Alert Stat"
    /// </summary>
    internal enum StatType
    {
        /// <summary>
        /// Error retrieving value.
        /// </summary>
        ErrorState = 0,

        /// <summary>
        /// Is null.
        /// </summary>
        IsNull = 1,

        /// <summary>
        /// Unknown.
        /// </summary>
        AlertUnknown = 2,

        /// <summary>
        /// 32 bit integer.
        /// </summary>
        AlertInt = 3,

        /// <summary>
        /// Double (64 bit float).
        /// </summary>
        AlertDouble = 4,

        /// <summary>
        /// String value.
        /// </summary>
        AlertString = 5,

        /// <summary>
        /// Time stamp.
        /// </summary>
        AlertTimeStamp = 6,

        /// <summary>
        /// Boolean value.
        /// </summary>
        AlertBool = 7,

        /// <summary>
        /// Arbitrary precision integer percentage.
        /// </summary>
        AlertPercent = 8,

        /// <summary>
        /// Duration, with each time segment being a 32 bit integer.
        /// </summary>
        AlertDuration = 9,

        /// <summary>
        /// Finite duration, with each time segment being a 32 bit integer.
        /// </summary>
        AlertFiniteDuration = 10,

        /// <summary>
        /// Future duration, with each time segment being a 32 bit integer.
        /// </summary>
        AlertFutureDuration = 11,

        /// <summary>
        /// Time (not a duration).
        /// </summary>
        AlertTimeDuration = 12,

        /// <summary>
        /// Status message key.
        /// </summary>
        AlertStatusMessageKey = 13,

        /// <summary>
        /// Weighted percent.
        /// </summary>
        AlertWeightedPercent = 14,

        /// <summary>
        /// Error.
        /// </summary>
        AlertError = 15
    }
}
