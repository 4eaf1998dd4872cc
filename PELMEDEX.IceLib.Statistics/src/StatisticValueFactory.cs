/*
 * Builds statistic value objects from a value type tag and holds text conversions for durations
 * and date times. CreateValue maps each StatisticValueType to its concrete class, and its text
 * overload also feeds the text through the new object's SetValue. ConvertToTimeSpan accepts either
 * a bare count of seconds or space-separated number-and-unit parts, and ConvertToDateTime parses
 * fixed-layout date text as UTC and converts it to local time. Each converter logs bad input and
 * falls back to TimeSpan.Zero or DateTime.MinValue instead of throwing.
 */
using System;
using System.Text.RegularExpressions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    //------------------------------------------------------------------------------------

    static class StatisticValueFactory
    {
        internal static StatisticValue CreateValue(StatisticValueType valueType, StatisticDefinition definition)
        {
            switch (valueType)
            {
                case StatisticValueType.Int:
                    return new StatisticIntValue(definition);

                case StatisticValueType.Double:
                    return new StatisticDoubleValue(definition);

                case StatisticValueType.String:
                    return new StatisticStringValue(definition);

                case StatisticValueType.Bool:
                    return new StatisticBoolValue(definition);

                case StatisticValueType.TimeStamp:
                    return new StatisticTimeStampValue(definition);

                case StatisticValueType.TimeDuration:
                    return new StatisticTimeDurationValue(definition);

                case StatisticValueType.Duration:
                    return new StatisticDurationValue(definition);

                case StatisticValueType.FiniteDuration:
                    return new StatisticFiniteDurationValue(definition);

                case StatisticValueType.FutureDuration:
                    return new StatisticFutureDurationValue(definition);

                case StatisticValueType.Percent:
                    return new StatisticPercentValue(definition);

                case StatisticValueType.StatusMessageKey:
                    return new StatisticStatusMessageKeyValue(definition);

                case StatisticValueType.NotSupported:   //fall through
                default:
                    // NotSupported and any unlisted type give null after a warning, so the caller
                    // receives null rather than an exception.
                    TraceTopics.Statistics.warning("StatisticValueFactory CreateValue conversion unknown or unsupported: type={}", valueType);
                    return null;
            }
        }

        internal static StatisticValue CreateValue(StatisticValueType valueType, StatisticDefinition definition, string text)
        {
            try
            {
                var value = CreateValue(valueType, definition);
                // A null text leaves the object at its constructor default; any other text, empty
                // included, goes to SetValue, whose handling differs by type.
                if (value != null && text != null)
                {
                    value.SetValue(text);
                }
                return value;
            }
            catch (Exception e)
            {
                // Exceptions from construction or SetValue are logged and swallowed, so a bad text
                // gives null instead of a value.
                TraceTopics.Statistics.exception(e, "CreateValue error: valueType={}, definition={}, text={}", valueType, definition, text);
            }
            return null;
        }

        internal static TimeSpan ConvertToTimeSpan(string text)
        {
            if (string.IsNullOrEmpty(text))
                return TimeSpan.Zero;

            // Only all-digit text counts as seconds; anything else, even a sign or decimal point,
            // goes to the unit parser. For example, 90 gives one minute thirty seconds.
            var regex = new Regex("^[0-9]+$");
            var match = regex.Match(text);
            return !match.Success ? ConvertToTimeSpanFromFormattedString(text) : ConvertToTimeSpanFromSeconds(text);
        }

        private static TimeSpan ConvertToTimeSpanFromSeconds(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                    return TimeSpan.Zero;

                // Digit strings too large for Int32 throw here and fall back to TimeSpan.Zero.
                var numSeconds = Convert.ToInt32(text);
                var timeSpan = TimeSpan.FromSeconds(numSeconds);
                return timeSpan;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "ConvertToTimeSpan fails: text={}", text);
            }

            return TimeSpan.Zero;
        }

        private static TimeSpan ConvertToTimeSpanFromFormattedString(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Each space-separated part is a number followed by a unit, or a lone minus
                    // sign that negates the whole result. For example, '1d 2h 3.5s' gives days 1,
                    // hours 2 and seconds 3.5, which becomes 1 day, 2 hours, 3 seconds and 500 ms.
                    var spans = text.Split(' ');
                    var isNegative = false;
                    var days = 0;
                    var hours = 0;
                    var minutes = 0;
                    var seconds = 0;
                    var milliseconds = 0;
                    double doubleSeconds = 0;
                    double doubleMilliseconds = 0;

                    foreach (var span in spans)
                    {
                        var regex = new Regex("^[0-9]+(\\.[0-9]+)?");
                        // Stripping the leading number leaves the unit; removing the unit from the
                        // part then leaves the number.
                        var unit = regex.Replace(span, string.Empty);
                        var number = span.Replace(unit, string.Empty);

                        // Units match in all-lower or all-upper case only, so 'Ms' is ignored with
                        // a note; a repeated unit keeps its last value.
                        switch (unit)
                        {
                            case "-":
                                isNegative = true;
                                break;
                            case ("d"):
                            case ("D"):
                                // Days, hours and minutes must be whole numbers; a fraction such
                                // as 1.5h throws and the whole text gives TimeSpan.Zero.
                                days = int.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case ("h"):
                            case ("H"):
                                hours = int.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case ("m"):
                            case ("M"):
                                minutes = int.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case ("s"):
                            case ("S"):
                                doubleSeconds = double.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case ("ms"):
                            case ("MS"):
                                doubleMilliseconds = double.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            default:
                                TraceTopics.Statistics.note("Ignoring item on parse {}", span);
                                break;
                        }
                    }
                    seconds = (int)doubleSeconds;
                    milliseconds = (int)doubleMilliseconds;
                    // Fractional seconds move into milliseconds, so 3.5 s adds 500 ms; the
                    // TimeSpan constructor totals its parts, so milliseconds above 999 carry into
                    // seconds.
                    milliseconds += (int)(1000.0 * (doubleSeconds - seconds));
                    var timeSpan = new TimeSpan(days, hours, minutes, seconds, milliseconds);
                    if (isNegative)
                        timeSpan = TimeSpan.Zero - timeSpan;
                    return timeSpan;
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "ConvertToTimeSpanFromFormattedString fails: text={}", text);
            }

            return TimeSpan.Zero;
        }

        internal static DateTime ConvertToDateTime(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Fractions longer than seven digits are cut to seven before the format is
                    // built, since the f specifiers of DateTime formats stop at seven.
                    text = NormalizeMilliseconds(text);
                    // The text must follow 'yyyy-MM-dd HH:mm:ss' with an optional fraction; it is
                    // read as UTC and, unless it equals Conversions.ServerNullDateTime, converted
                    // to local time.
                    var parsed = DateTime.SpecifyKind(DateTime.ParseExact(text, GetFormatString(text), System.Globalization.CultureInfo.InvariantCulture), DateTimeKind.Utc);
                    return (parsed == Conversions.ServerNullDateTime) ? parsed : (parsed.ToLocalTime());
                }
                TraceTopics.Statistics.status("Empty date time string. Using DateTime default.");
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "Bad DateTime string: {}. Using DateTime default.", text);
            }

            return DateTime.MinValue;
        }

        private static string GetFormatString(string text)
        {
            // Determines the number of decimal places of precision in the time value.
            // Needed because of Microsoft bug. Should be able to accept yyyy-MM-dd-HH:mm-ss
            // but instead wants yyyy-MM-dd-HH:mm-ss.FFF
            // From the bug info report:
            // 
            // DateTime.Parse accepts '2008-06-07 10:17:38' and throws if 'ParseExact(text, "yyyy-MM-dd HH:mm:ss", null)' is used 
            // but '2008-06-07 00:00:00' causes DateTime.Parse to throw and ParseExact(text, yyyy-MM-dd HH:mm:ss", null)' works fine.

            // Also, the trace server appears to return values with seven digits of fractional seconds (really 100 nanosecond precision).
            // While it is unlikely that we'll see this precision resolution on the "trace -j" output, it's better to be safe and accept the
            // large precision.
            int fractionDigits = CountDigits(text);

            string format = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            if (fractionDigits > 0)
            {
                // One f per fraction digit, so a three-digit fraction yields ss'.'fff and the
                // digit count must match the text exactly for ParseExact.
                format = format + "'.'" + new String('f', fractionDigits);
            }

            return format;
        }

        private static int CountDigits(string text)
        {
            // Returns the length of the text between the first and second dot; text without a dot
            // gives 0.
            var parts = text.Split('.');
            if (parts.Length >= 2)
                return parts[1].Length;
            return 0;
        }

        private static string NormalizeMilliseconds(string text)
        {
            string normalized = text;
            var parts = normalized.Split('.');
            // Only text with exactly one dot is rewritten; any other text passes through
            // unchanged.
            if (parts.Length == 2)
            {
                if (parts[1].Length > 7)
                {
                    // We found a bug in DateTime.ParseExact, it returns an incorrect value
                    // if the fraction lenght is greater than 7.
                    parts[1] = parts[1].Substring(0, 7);
                }
                normalized = parts[0] + "." + parts[1];
            }
            return normalized;
        }

        internal static DateTime ConvertToFiniteDateTime(string text, out bool stopTicking)
        {
            var value = DateTime.MinValue;
            stopTicking = false;

            try
            {
                // A 'd:' prefix sets stopTicking false and 't:' sets it true; the first three
                // characters are dropped before parsing, other text logs a warning, null text logs
                // an exception, and both give MinValue.
                if (text.StartsWith("d:"))
                {
                    value = Conversions.ConvertToDateTime(text.Substring(3));
                    stopTicking = false;
                }
                else if (text.StartsWith("t:"))
                {
                    value = Conversions.ConvertToDateTime(text.Substring(3));
                    stopTicking = true;
                }
                else
                {
                    TraceTopics.Statistics.warning("Bad FiniteDateTime. Using DateTime default. text={}", text);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "ConvertToFiniteDateTime: text={}", text);
            }

            return value;
        }
    }

    //------------------------------------------------------------------------------------
}
