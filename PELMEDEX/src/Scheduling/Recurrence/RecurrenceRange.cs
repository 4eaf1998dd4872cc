/*
 * Holds when a recurrence stops (never, after a number of occurrences, or at an end date) together
 * with the date it starts. PatternString writes only the end condition, as "#N" or an eight-digit
 * date followed by "T000000Z", and its setter parses the same forms, so StartOn stays outside the
 * pattern text. ToString gives an English summary with dates in the current culture's short
 * format.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

namespace PELMEDEX.Scheduling.Recurrence
{
    // The range of the recurrence pattern
	[System.Serializable]
	public class RecurrenceRange
	{
		// Type of end or either end by date or x occurrences
        RecurrenceRangeType _RangeType;

		// If EndAfterXOccurences, how many occurrences are there
		int _MaxOccurrences;

		// If EndBy, on that day, which day is the end of the pattern
		DateTime _EndBy;
		/// <summary>
		/// The three constructors without a start date set this to DateTime.Today at construction.
		/// </summary>
		DateTime _StartOn;

		public RecurrenceRangeType Type
		{
			get { return _RangeType; }
            set { _RangeType = value; }
		}

		public int Occurrences
		{
			get { return _MaxOccurrences; }
            set { _MaxOccurrences = value; }
		}

		public DateTime EndBy
		{
			get { return _EndBy; }
            set { _EndBy = value; }
		}

        public DateTime StartOn
        {
            get { return _StartOn; }
            set { _StartOn = value; }
        }

        [XmlIgnore()]
        public string PatternString
        {
            get
            {
                if (_RangeType == RecurrenceRangeType.None)
                    return "";
                else if (_RangeType == RecurrenceRangeType.EndAfterXOccurances)
                    return "#" + _MaxOccurrences.ToString();
                else
                {
                    // Covers EndBy and any other type that is neither None nor
                    // EndAfterXOccurances. The time of day is dropped, and the 'T' before the
                    // fixed zero time is what the setter splits on.
                    return _EndBy.ToString("yyyyMMdd") + "T000000Z";
                }
            }
            set
            {
                string s = value;
                // Null text throws NullReferenceException here. Empty or blank text, which the
                // getter writes for None, sets None and leaves the count and dates as they were.
                if (s.Trim() == "")
                {
                    // Default range
                    _RangeType = RecurrenceRangeType.None;
                    return;
                }
                if (s.Substring(0, 1) == "#")
                {
                    // Max Occurrences
                    _RangeType = RecurrenceRangeType.EndAfterXOccurances;
                    try
                    {
                        // "#5" gives 5 and "#2.9" truncates to 2; a bare "#" or non-numeric text
                        // fails to parse and gives 10.
                        _MaxOccurrences = (int)Convert.ToDouble(s.Substring(1));
                    }
                    catch
                    {
                        _MaxOccurrences = 10;
                    }
                }
                else
                {
                    _RangeType = RecurrenceRangeType.EndBy;
                    // Only text with exactly one 'T' is parsed, reading year, month and day from
                    // the first eight characters. A short date part or an impossible date such as
                    // month 13 throws inside the try, and every failure ends on today's date.
                    string[] p = s.Split('T');
                    if (p.Length == 2)
                    {
                        try
                        {
                            _EndBy = new DateTime(Convert.ToInt32(p[0].Substring(0, 4)), Convert.ToInt32(p[0].Substring(4, 2)), Convert.ToInt32(p[0].Substring(6, 2)));
                        }
                        catch
                        {
                            _EndBy = DateTime.Today;
                        }
                    }
                    else
                    {
                        _EndBy = DateTime.Today;
                    }
                }
            }
        }

        // when set up a range in this fashion, we have no end
        public RecurrenceRange()
		{
            _StartOn = DateTime.Today;
            _RangeType = RecurrenceRangeType.None;
		}

        // When set up in this fashion, we range for the specified number of occurrences
        public RecurrenceRange(int occurrences)
        {
            _MaxOccurrences = occurrences;
			_RangeType = RecurrenceRangeType.EndAfterXOccurances;
            _StartOn = DateTime.Today;
        }

        // When set up in this fashion, we end on the specified date, with no limit on occurrences
		public RecurrenceRange(DateTime endOn)
		{
			_RangeType = RecurrenceRangeType.EndBy;
			_EndBy = endOn;
			_StartOn = DateTime.Today;
		}

        public RecurrenceRange(DateTime startOn, int occurrences)
        {
            _MaxOccurrences = occurrences;
            _RangeType = RecurrenceRangeType.EndAfterXOccurances;
            _StartOn = startOn;
        }

        public RecurrenceRange(DateTime startOn, DateTime endOn)
        {
            _RangeType = RecurrenceRangeType.EndBy;
            _EndBy = endOn;
            _StartOn = startOn;
        }

        public override string ToString()
        {
            switch (_RangeType)
            {
                case RecurrenceRangeType.None:
                    // ToShortDateString formats with the current culture before string.Format
                    // runs, so the invariant culture affects only the occurrence count.
                    return string.Format(CultureInfo.InvariantCulture, "Valid After {0}", _StartOn.ToShortDateString());
                case RecurrenceRangeType.EndAfterXOccurances:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(CultureInfo.InvariantCulture, "Valid After {0}", _StartOn.ToShortDateString());
                        sb.Append(", ");
                        sb.AppendFormat(CultureInfo.InvariantCulture, "Ends after {0} occurrences", _MaxOccurrences);
                        return sb.ToString();
                    }
                case RecurrenceRangeType.EndBy:
                    return string.Format(CultureInfo.InvariantCulture, "Valid between {0} and {1}", _StartOn.ToShortDateString(), _EndBy.ToShortDateString());
                default:
                    // Any RangeType outside the three handled values yields empty text.
                    return string.Empty;
            }
        }
    }
}
