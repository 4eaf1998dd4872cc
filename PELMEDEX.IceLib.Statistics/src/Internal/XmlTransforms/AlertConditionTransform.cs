/*
 * Carries one alert condition as XML attributes and converts it in both directions between that
 * form and the typed condition objects. ConvertToAlertCondition switches on ConditionType to pick
 * the condition class and parses Minimum and Maximum with the invariant culture.
 * PopulateFromAlertCondition tests the object's runtime type and writes the same text forms back.
 * The two private maps translate between the serialized and public comparison enums. IsTrue and
 * IsFalse have no serialized form, so a Bool condition carries its value in Minimum instead.
 * TimeSpan bounds travel as seconds, and TimeStamp bounds as seconds from an origin that both
 * directions build alike.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml deserializable form of an alert condition.
    /// </summary>
    public class AlertConditionTransform
    {
        #region Public Properties

        /// <summary>
        /// Data type of the underlying statistic.
        /// </summary>
        [XmlAttribute("ConditionType")]
        public AlertConditionType ConditionType
        {
            // Selects the branch in ConvertToAlertCondition, and PopulateFromAlertCondition sets
            // it from the condition's runtime type; a value that no case handles leaves the result
            // null, which ends in IceLibException.
            get;
            set;
        }

        /// <summary>
        /// Minimum condition boundary.
        /// </summary>
        [XmlAttribute("Minimum")]
        public string Minimum
        {
            // Text of the lower bound, by ConditionType: an invariant-culture number for Double
            // and Integer, seconds for TimeSpan and TimeStamp, the compared text for String, and
            // "1" or "0" for Bool. For example, an Integer range of 5 to 10 is stored as "5" and
            // "10".
            get;
            set;
        }

        /// <summary>
        /// Maximum condition boundary.
        /// </summary>
        [XmlAttribute("Maximum")]
        public string Maximum
        {
            // Read and written only for the Double, Integer, TimeSpan and TimeStamp kinds, so
            // String and Bool conditions ignore it; for those four kinds a missing value makes the
            // parse throw.
            get;
            set;
        }

        /// <summary>
        /// Determines how the condition should compare the statistic to the Minimum and Maximum boundaries.
        /// </summary>
        [XmlAttribute("Comparison")]
        public AlertConditionComparisonType AlertConditionComparisonMode
        {
            // Kept in its serialized enum form and converted by the private map methods, which
            // turn unlisted values into Unknown.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Converts from this transform object to the AlertCondition object.
        /// </summary>
        /// <param name="session">The session.</param>
        internal AlertCondition ConvertToAlertCondition(Session session)
        {
            AlertCondition newCondition = null;

            switch (ConditionType)
            {
                case AlertConditionType.Bool:
                {
                    // Bool conditions serialize IsTrue and IsFalse as EqualTo, so EqualTo is
                    // turned back into one of them from Minimum. "1" gives IsTrue, and anything
                    // else, including a missing value, gives IsFalse. Other comparisons, such as
                    // IsAvailable, pass through unchanged.
                    AlertConditionComparison comparison = MapInternalComparisonToPublicComparison(AlertConditionComparisonMode);
                    
                    if (comparison == AlertConditionComparison.EqualTo)
                    {
                        if (Minimum == "1")
                        {
                            comparison = AlertConditionComparison.IsTrue;
                        }
                        else
                        {
                            comparison = AlertConditionComparison.IsFalse;
                        }
                    }
                    
                    newCondition = new BoolCondition(comparison);

                    break;
                }
                case AlertConditionType.Double:
                {
                    // Both bounds use the invariant culture to match the "r" text
                    // PopulateFromAlertCondition writes, so "0.5" reads as 0.5 under any session
                    // culture; a malformed bound throws.
                    newCondition = new NumericDoubleCondition(MapInternalComparisonToPublicComparison(AlertConditionComparisonMode),
                                    double.Parse(Minimum, CultureInfo.InvariantCulture), double.Parse(Maximum, CultureInfo.InvariantCulture));

                    break;
                }
                case AlertConditionType.Integer:
                {
                    // A fractional or out-of-range text such as "2.5" makes int.Parse throw rather
                    // than round.
                    newCondition = new NumericIntCondition(MapInternalComparisonToPublicComparison(AlertConditionComparisonMode),
                        int.Parse(Minimum, CultureInfo.InvariantCulture), int.Parse(Maximum, CultureInfo.InvariantCulture));

                    break;
                }
                case AlertConditionType.String:
                {
                    newCondition = new StringCondition(MapInternalComparisonToPublicComparison(AlertConditionComparisonMode), Minimum);
                    break;
                }
                case AlertConditionType.TimeSpan:
                {
                    // Bounds are seconds, and SecondsToTimeSpan maps the open bounds back to the
                    // TimeSpan limits; for example "90" becomes one minute thirty seconds.
                    newCondition = new NumericTimeSpanCondition(MapInternalComparisonToPublicComparison(
                                       AlertConditionComparisonMode),
                                       SecondsToTimeSpan(Minimum),
                                       SecondsToTimeSpan(Maximum));
                    
                    break;
                }
                case AlertConditionType.TimeStamp:
                {
                    // The origin for TimeStamp seconds, equal to the one
                    // PopulateFromAlertCondition subtracts, so "86400" reads back as one day after
                    // it.
                    DateTime dt = new DateTime(1970, 1, 1);

                    newCondition = new NumericTimeStampCondition(MapInternalComparisonToPublicComparison(AlertConditionComparisonMode),
                                       SecondsToDateTime(dt, Minimum),
                                       SecondsToDateTime(dt, Maximum));
                    
                    break;
                }
            }

            // Null here means no case above matched; the message includes both the type and the
            // comparison.
            if (null == newCondition)
            {
                throw new IceLibException(string.Format("Invalid condition type / condition comparison combination.\r\nCondition: {0} Comparison: {1}",
                    ConditionType, AlertConditionComparisonMode));
            }

            return newCondition;
        }
        
        /// <summary>
        /// Converts an AlertCondition object to this transform object.
        /// </summary>
        /// <param name="fromCondition">Form condition.</param>
        internal void PopulateFromAlertCondition(AlertCondition fromCondition)
        {
            // Tests run String, then Bool, then the numeric kinds. String and Bool return early
            // because each sets its own comparison and bound; String leaves Maximum untouched.
            StringCondition stringCondition = fromCondition as StringCondition;

            if (null != stringCondition)
            {
                ConditionType = AlertConditionType.String;
                Minimum = stringCondition.Text;

                AlertConditionComparisonMode = MapPublicComparisonToInternalComparison(fromCondition.Comparison);
                return;
            }
            
            BoolCondition boolCondition = fromCondition as BoolCondition;

            if (null != boolCondition)
            {
                ConditionType = AlertConditionType.Bool;
                AlertConditionComparisonMode = MapPublicComparisonToInternalComparison(fromCondition.Comparison);

                // IsTrue, IsFalse and EqualTo all serialize as the EqualTo comparison. For a Bool,
                // the boolean value is kept only in Minimum, as "1" or "0", the text read back above.
                if (fromCondition.Comparison == AlertConditionComparison.IsFalse)
                {
                    Minimum = "0";
                }
                else
                {
                    Minimum = "1";
                }

                return;
            }

            // Shared by the four numeric kinds below. They do not return, so every type test runs,
            // and the one matching the object's class sets ConditionType and the bounds.
            AlertConditionComparisonMode = MapPublicComparisonToInternalComparison(fromCondition.Comparison);
            
            NumericDoubleCondition doubleCondition = fromCondition as NumericDoubleCondition;

            if (null != doubleCondition)
            {
                ConditionType = AlertConditionType.Double;
                // The "r" round-trip format writes enough digits for double.Parse to restore the
                // same value, so 1.0/3 keeps its full precision.
                Maximum = doubleCondition.Maximum.ToString("r", CultureInfo.InvariantCulture);
                Minimum = doubleCondition.Minimum.ToString("r", CultureInfo.InvariantCulture);
            }

            NumericIntCondition intCondition = fromCondition as NumericIntCondition;

            if (null != intCondition)
            {
                ConditionType = AlertConditionType.Integer;
                Maximum = (intCondition).Maximum.ToString(CultureInfo.InvariantCulture);
                Minimum = (intCondition).Minimum.ToString(CultureInfo.InvariantCulture);
            }
            
            NumericTimeSpanCondition spanCondition = fromCondition as NumericTimeSpanCondition;
            
            if (null != spanCondition)
            {
                ConditionType = AlertConditionType.TimeSpan;
                // Written as total seconds, so a span of 2.5 minutes becomes "150", which
                // SecondsToTimeSpan reads back.
                Maximum = spanCondition.Maximum.TotalSeconds.ToString(CultureInfo.InvariantCulture);
                Minimum = spanCondition.Minimum.TotalSeconds.ToString(CultureInfo.InvariantCulture);
            }
            
            NumericTimeStampCondition stampCondition = fromCondition as NumericTimeStampCondition;
            
            if (null != stampCondition)
            {
                // Must match the origin in ConvertToAlertCondition, since bounds are stored as
                // seconds relative to it. A bound one hour later is written as "3600", and
                // DateTime.MinValue gives a negative count.
                DateTime dt = new DateTime(1970, 1, 1);
                
                ConditionType = AlertConditionType.TimeStamp;
                Maximum = (stampCondition.Maximum - dt).TotalSeconds.ToString(CultureInfo.InvariantCulture);
                Minimum = (stampCondition.Minimum - dt).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Reads a TimeSpan boundary written as seconds. The open bound of a less-than,
        /// greater-than or availability condition is TimeSpan.MinValue or MaxValue, whose seconds,
        /// as written, lie just beyond what TimeSpan.FromSeconds takes: they read back as that bound.
        /// </summary>
        private static TimeSpan SecondsToTimeSpan(string seconds)
        {
            double value = double.Parse(seconds, CultureInfo.InvariantCulture);
            // The limits are checked before TimeSpan.FromSeconds, which throws OverflowException
            // for values outside the TimeSpan range.
            if (value >= TimeSpan.MaxValue.TotalSeconds)
            {
                return TimeSpan.MaxValue;
            }
            return value <= TimeSpan.MinValue.TotalSeconds ? TimeSpan.MinValue : TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Reads a DateTime boundary written as seconds since the origin. The open bound of a
        /// less-than, greater-than or availability condition is DateTime.MinValue or MaxValue, whose
        /// seconds, as written, may lie just beyond the range: they read back as that bound.
        /// </summary>
        private static DateTime SecondsToDateTime(DateTime origin, string seconds)
        {
            double value = double.Parse(seconds, CultureInfo.InvariantCulture);
            // Both limits are measured from the origin, and the lower one is negative because
            // DateTime.MinValue comes before it. These checks come first because adding an
            // out-of-range span to a DateTime throws.
            if (value >= (DateTime.MaxValue - origin).TotalSeconds)
            {
                return DateTime.MaxValue;
            }
            // With the origin used above, "3600" gives one hour after it and "-60" one minute
            // before it.
            return value <= (DateTime.MinValue - origin).TotalSeconds ? DateTime.MinValue : origin + TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Maps each serialized comparison to the public value of the same name; any value not
        /// listed becomes Unknown.
        /// </summary>
        private static AlertConditionComparison MapInternalComparisonToPublicComparison(AlertConditionComparisonType comparisonType)
        {
            switch (comparisonType)
            {
                case AlertConditionComparisonType.Contains:
                    return AlertConditionComparison.Contains;
                case AlertConditionComparisonType.DoesNotContain:
                    return AlertConditionComparison.DoesNotContain;
                case AlertConditionComparisonType.EqualTo:
                    return AlertConditionComparison.EqualTo;
                case AlertConditionComparisonType.IsAvailable:
                    return AlertConditionComparison.IsAvailable;
                case AlertConditionComparisonType.IsGreaterThan:
                    return AlertConditionComparison.IsGreaterThan;
                case AlertConditionComparisonType.IsLessThan:
                    return AlertConditionComparison.IsLessThan;
                case AlertConditionComparisonType.IsNotAvailable:
                    return AlertConditionComparison.IsNotAvailable;
                case AlertConditionComparisonType.MatchesPrefix:
                    return AlertConditionComparison.MatchesPrefix;
                case AlertConditionComparisonType.NotEqualTo:
                    return AlertConditionComparison.NotEqualTo;
                case AlertConditionComparisonType.Range:
                    return AlertConditionComparison.Range;
                case AlertConditionComparisonType.Unknown:
                    return AlertConditionComparison.Unknown;
                default:
                    return AlertConditionComparison.Unknown;
            }
        }

        /// <summary>
        /// Inverse of the map above, except that IsTrue and IsFalse both become EqualTo; the Bool
        /// branch of PopulateFromAlertCondition keeps the difference in Minimum.
        /// </summary>
        private static AlertConditionComparisonType MapPublicComparisonToInternalComparison(AlertConditionComparison comparison)
        {
            switch (comparison)
            {
                case AlertConditionComparison.Contains:
                    return AlertConditionComparisonType.Contains;
                case AlertConditionComparison.DoesNotContain:
                    return AlertConditionComparisonType.DoesNotContain;
                case AlertConditionComparison.EqualTo:
                    return AlertConditionComparisonType.EqualTo;
                case AlertConditionComparison.IsAvailable:
                    return AlertConditionComparisonType.IsAvailable;
                case AlertConditionComparison.IsFalse:
                    return AlertConditionComparisonType.EqualTo;
                case AlertConditionComparison.IsGreaterThan:
                    return AlertConditionComparisonType.IsGreaterThan;
                case AlertConditionComparison.IsLessThan:
                    return AlertConditionComparisonType.IsLessThan;
                case AlertConditionComparison.IsNotAvailable:
                    return AlertConditionComparisonType.IsNotAvailable;
                case AlertConditionComparison.IsTrue:
                    return AlertConditionComparisonType.EqualTo;
                case AlertConditionComparison.MatchesPrefix:
                    return AlertConditionComparisonType.MatchesPrefix;
                case AlertConditionComparison.NotEqualTo:
                    return AlertConditionComparisonType.NotEqualTo;
                case AlertConditionComparison.Range:
                    return AlertConditionComparisonType.Range;
                case AlertConditionComparison.Unknown:
                    return AlertConditionComparisonType.Unknown;
                default:
                    return AlertConditionComparisonType.Unknown;
            }
        }
    }
}
