using System;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Defines enums used for the comparison in order to dispatch the alert.
    /// </summary>
    [Serializable]
    public enum AlertConditionComparisonType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Is not available.
        /// </summary>
        IsNotAvailable = 1,

        /// <summary>
        /// Is available.
        /// </summary>
        IsAvailable = 2,

        /// <summary>
        /// Is less than.
        /// </summary>
        IsLessThan = 3,

        /// <summary>
        /// Is greater than.
        /// </summary>
        IsGreaterThan = 4,

        /// <summary>
        /// Specifies a range of values for the alert. Expects a value of the form "&lt;X&gt; - &lt;Y&gt;".
        /// </summary>
        Range = 5,

        /// <summary>
        /// Equal to.
        /// </summary>
        EqualTo = 6,

        /// <summary>
        /// Not equal to.
        /// </summary>
        NotEqualTo = 7,

        /// <summary>
        /// Contains.
        /// </summary>
        Contains = 8,

        /// <summary>
        /// Does not contain.
        /// </summary>
        DoesNotContain = 9,

        /// <summary>
        /// Start with.
        /// </summary>
        MatchesPrefix = 10,
    }

    /// <summary>
    /// Bitwise flags for Internal Statistic Definitions.
    /// </summary>
    [Serializable]
    public enum InternalStatisticDefinitionFlags
    {
        /// <summary>
        /// Suppress in UI.
        /// </summary>
        SuppressInUI = 0x01,

        /// <summary>
        /// Suppress in Alerts.
        /// </summary>
        SuppressInAlerts = 0x02,
    }

    /// <summary>
    /// ParameterSetModifiers flags
    /// </summary>
    [Flags]
    public enum ParameterSetModifiers
    {
        /// <summary>
        /// No ParamaterSetModifers.
        /// </summary>
        None                =  0x00,


        /// <summary>
        /// Should be suppressed.
        /// </summary>
        ShouldBeSuppressed   =  0x01,
    }
}
