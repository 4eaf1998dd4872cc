using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Scheduling.Recurrence
{
	/// <summary>
	/// Represents an occurrence of an event repeated over a given interval, for example: A Daily recurrence every 5 days.
	/// It holds a pattern sub object that describes how the occur. (Daily, Weekly, Monthly, Yearly) This contains properties specific
	/// to each pattern, for example: Weekly contains DaysOfWeek which is an Enum flags that can hold Monday and Tuesday at the same time.
	/// The needed patterns are available as sub classes of RecurrencePatternBase. RecurrenceNone is used to express no pattern is applied 
	/// (usage of no pattern is to capture a single range occurrence, for example: February 26 2011)
	/// 
	/// Every recurrence holds a range, described by RecurrenceRange.
	/// </summary>
	/// <example>
	/// <code>
	/// //Weekly on Monday and Tuesday for 12 Occurances.
	/// RecurrenceRange rangeX = RecurrenceRange.CreateXTimes(new DateTime(2011, 6, 18), 12);
	/// Recurrence recurrenceX = new Recurrence(new RecurrenceWeekly(DayOfWeek.Monday | DayOfWeek.Tuesday), rangeX);
	/// //Monthly every third Wednesday of the month start May 23, 2011 and never ends.
	/// RecurrenceRange rangeXTimes = RecurrenceRange.CreateNoEndDate(new DateTime(2011, 5, 23));
	/// Recurrence recurrenceXTimes = new Recurrence(new RecurrenceMonthly(RecurrenceMonthlyFirstByDayPattern.ThirdDay, DayOfWeek.Wednesday, 1), rangeXTimes);
	/// //Every October 25 every year starting from today ending on April 30, 2011.
	/// RecurrenceRange rangeEndBy = RecurrenceRange.CreateEndByDate(DateTime.Today, (new DateTime(2011,4,30)), RecurrenceRangeIncludesSpecifiedTime.EndOfDay);
	/// Recurrence recurrenceEndBy = new Recurrence(new RecurrenceYearly(RecurrenceYearlyType.ByDate, 10, 25), rangeEndBy);
	/// </code>
	/// </example>
	[Serializable]
	public class Recurrence
	{
		private RecurrencePatternBase _RecurrencePattern;
		private RecurrenceRange _Range;

		/// <summary>
		/// Constructs an instance of the Recurrence class with no pattern optional pattern and range.
		/// </summary>
		public Recurrence()
		{
			_RecurrencePattern = new RecurrenceNone();
			_Range = new RecurrenceRange();
		}

		/// <summary>
		/// Gets the Recurrence type of the pattern.
		/// </summary>
		public RecurrenceType Type
		{
			get
			{
				if (_RecurrencePattern == null)
				{
					return RecurrenceType.None;
				}

				return _RecurrencePattern.RecurrenceType;
			}
		}

		/// <summary>
		/// Gets the recurrence pattern.
		/// </summary>
		[XmlElement(Type = typeof(AbstractXmlSerializer<RecurrencePatternBase>))]
		public RecurrencePatternBase RecurrencePattern
		{
			get { return _RecurrencePattern; }
			set
			{
				Guard.ArgumentNotNull(value, "value");
				_RecurrencePattern = value;
			}
		}

		/// <summary>
		/// Gets the recurrence range.
		/// </summary>
		public RecurrenceRange Range
		{
			get { return _Range; }
			set
			{
				Guard.ArgumentNotNull(value, "value");
				_Range = value;
			}
		}

		/// <summary>
		/// Gets/Sets the pattern string.
		/// </summary>
		[XmlIgnore]
		public string PatternString
		{
			get
			{
				return string.Format("{0}|{1}", _Range.PatternString, _RecurrencePattern != null ? _RecurrencePattern.PatternString : string.Empty).Trim();
			}

			set
			{
				string[] patternParts = value.Split('|');
				if (patternParts.Length != 2)
				{
					throw new FormatException("String pattern is invalid! Must have range pattern and recurrence pattern separated by |");
				}

				_Range = new RecurrenceRange();
				_Range.PatternString = patternParts[0];

				if (patternParts[1].StartsWith("D"))
				{
					_RecurrencePattern = RecurrenceDaily.FromString(patternParts[1]);
				}
				else if (patternParts[1].StartsWith("W"))
				{
					_RecurrencePattern = RecurrenceWeekly.FromString(patternParts[1]);
				}
				else if (patternParts[1].StartsWith("M"))
				{
					_RecurrencePattern = RecurrenceMonthly.FromString(patternParts[1]);
				}
				else if (patternParts[1].StartsWith("Y"))
				{
					_RecurrencePattern = RecurrenceYearly.FromString(patternParts[1]);
				}
			}
		}

		/// <summary>
		/// Gets a user friendly string description of the recurrence.
		/// </summary>
		/// <returns>User friendly string.</returns>
		public override string ToString()
		{
			if ((_Range != null) && (_RecurrencePattern != null))
			{
				if (_RecurrencePattern.RecurrenceType == RecurrenceType.None)
				{
					return _RecurrencePattern.ToString();
				}
				else
				{
					return String.Format(CultureInfo.InvariantCulture, "{0}, {1}", _RecurrencePattern.ToString(), _Range.ToString());
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns the next occurrence after a given date.
		/// </summary>
		/// <param name="afterDate">Reference date. The next occurrence returned is after this date (This is exclusive).</param>
		/// <returns>The next occurrence.</returns>
		public DateTime? GetNextOccurrence(DateTime afterDate)
		{
			List<DateTime> nextOccurrences = GetAllOccurrencesInRangeMaxOneYear(afterDate, DateTime.MaxValue, 1);

			if ((nextOccurrences != null) && (nextOccurrences.Count > 0))
			{
				return nextOccurrences[0];
			}

			return default(DateTime?);
		}

		/// <summary>
		/// Returns all occurrences after a date.
		/// </summary>
		/// <param name="afterDate">The reference date (This is exclusive).</param>
		/// <returns>All occurrences after the reference date.</returns>
		public List<DateTime> GetOccurrencesMaxOneYear(DateTime afterDate)
		{
			return GetAllOccurrencesInRangeMaxOneYear(afterDate, DateTime.MaxValue, Int32.MaxValue);
		}

		/// <summary>
		/// Returns the next occurrence.
		/// </summary>
		/// <returns>The next occurrence.</returns>
		public DateTime? GetNextOccurrence()
		{
			return GetNextOccurrence(DateTime.Today);
		}

		/// <summary>
		/// Gets all occurrences in the given range or up to one year from the start range.
		/// </summary>
		/// <param name="startRange">Date to start looking for occurrences.</param>
		/// <param name="endRange">Date range to end looking for occurrences.</param>
		/// <param name="maxOccurrences">The max number of occurrences to get.</param>
		/// <returns>All the occurrences in the given range or up to one year.</returns>
		private List<DateTime> GetAllOccurrencesInRangeMaxOneYear(DateTime startRange, DateTime endRange, int maxOccurrences)
		{
			List<DateTime> retVal = new List<DateTime>();

			Guard.ArgumentGreaterThan(endRange, startRange, "endRange");

			DateTime rangeStart;
			if (startRange > _Range.StartOn)
			{
				rangeStart = startRange.Date;
			}
			else
			{
				rangeStart = _Range.StartOn.Date;
			}

			DateTime rangeEnd = endRange;
			if ((_Range.Type == RecurrenceRangeType.EndBy) && (_Range.EndBy < rangeEnd))
			{
				rangeEnd = _Range.EndBy.Date;
			}

			if (rangeStart.AddYears(1) < rangeEnd)
			{
				rangeEnd = rangeStart.AddYears(1).Date; //Cap to 1 year from start range.
			}

			int numberOfOccurrencesNeeded = int.MaxValue;
			if (maxOccurrences > 0)
			{
				numberOfOccurrencesNeeded = maxOccurrences;
			}
			int numberOfOccurrencesAllowed = int.MaxValue;
			if (_Range.Type == RecurrenceRangeType.EndAfterXOccurances)
			{
				numberOfOccurrencesAllowed = _Range.Occurrences;
			}

			DateTime lastDate = _RecurrencePattern.GetFirstDate(_Range.StartOn);
			int occurrenceCount = 1;

			//Get all occurrences
			if ((rangeStart.Date <= lastDate.Date) && (lastDate.Date <= rangeEnd.Date))
			{
				retVal.Add(lastDate.Date);
			}

			while ((retVal.Count < numberOfOccurrencesNeeded) && (occurrenceCount < numberOfOccurrencesAllowed) && (lastDate < rangeEnd))
			{
				lastDate = _RecurrencePattern.GetNextOccurrence(lastDate, rangeEnd);
				if (lastDate != DateTime.MaxValue)
				{
					occurrenceCount++;
				}
				if (((rangeStart.Date <= lastDate.Date) && (lastDate.Date <= rangeEnd.Date)) && (lastDate != DateTime.MaxValue))
				{
					retVal.Add(lastDate);
				}
			}

			return retVal;
		}
	}
}
