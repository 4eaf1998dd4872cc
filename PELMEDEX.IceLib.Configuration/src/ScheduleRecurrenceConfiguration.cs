using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Maps to the ScheduleRecurrence configuration object.
	/// Warning: manipulating individual properties will cause the runtime system to be 
	/// out of sync momentarily.  As such, the set functions will enforce privacy
	/// constraints.
	/// </summary>
	public class ScheduleRecurrenceConfiguration : EditableListConfigurationObject<ScheduleRecurrenceConfiguration.Property>
	{
		#region Private Members
		/// <summary>
		/// Every property getter reads through this field. After the CacheData setter swaps it,
		/// later reads see the new data, but a property wrapper fetched earlier may still point at
		/// the old one.
		/// </summary>
		private ScheduleRecurrenceConfigurationCacheData _CacheData = null;
		#endregion

		#region Internal Constructors
		internal ScheduleRecurrenceConfiguration(ScheduleRecurrenceConfigurationCacheData cacheData) :
			base(
				cacheData.ConfigurationManager,
				cacheData.Id)
		{
			_CacheData = cacheData;
		}
		#endregion

		#region Internal Properties
		internal ScheduleRecurrenceConfigurationCacheData ScheduleRecurrenceConfigurationCacheData
		{
			get
			{
				return (_CacheData);
			}
		}
		#endregion

		#region Public Enumerations

		/// <summary>
		/// Represents configuration object properties.
		/// </summary>
		public enum Property : int
		{
			/// <summary Configuration_Att_Desc_Dates />
			Dates,

			/// <summary Configuration_Att_Desc_Days />
			Days,

			/// <summary Configuration_Att_Desc_EndDate />
			EndDate,

			/// <summary Configuration_Att_Desc_EndTime />
			EndTime,

			/// <summary Configuration_Att_Desc_IsAllDay />
			IsAllDay,

			/// <summary Configuration_Att_Desc_IsDaySpan />
			IsDaySpan,

			/// <summary Configuration_Att_Desc_IsRelative />
			IsRelative,

			/// <summary Configuration_Att_Desc_Month />
			Month,

			/// <summary Configuration_Att_Desc_PatternType />
			PatternType,

			/// <summary Configuration_Att_Desc_RelativeDay />
			RelativeDay,

			/// <summary Configuration_Att_Desc_RelativeMonthlyInstance />
			RelativeMonthlyInstance,

			/// <summary Configuration_Att_Desc_StartDate />
			StartDate,

			/// <summary Configuration_Att_Desc_StartTime />
			StartTime,

			/// <summary Configuration_Att_Desc_WeeklyEndTime />
			WeeklyEndTime,

			/// <summary Configuration_Att_Desc_WeeklyStartTime />
			WeeklyStartTime,

			/// <summary Configuration_Att_Desc_Name/>
			DisplayName,

			/// <summary Configuration_Att_Desc_Id/>
			Id,
		}
		#endregion

		#region Public Rights Properties
		/// <summary>
		/// Rights associated with a particular configuration object.
		/// </summary>
		public static class Rights
		{
			/// <summary>
			/// Admin rights.
			/// </summary>
			public static RightsQueryFilter<ScheduleRecurrenceConfiguration> Admin
			{
				get;
				private set;
			}

			/// <summary>
			/// View rights.
			/// </summary>
			public static RightsQueryFilter<ScheduleRecurrenceConfiguration> View
			{
				get;
				private set;
			}

			static Rights()
			{
				// These filters are set once in the static constructor and cannot be replaced from
				// outside, because their setters are private.
				Admin = new RightsQueryFilter<ScheduleRecurrenceConfiguration> { Xml = "AdminRight", };
				View = new RightsQueryFilter<ScheduleRecurrenceConfiguration> { Xml = "ViewRight", };
			}
		}
		#endregion

		#region Internal CacheData Method
		/// <summary>
		/// CacheData for ScheduleRecurrence.
		/// </summary>
		internal override ICacheData CacheData
		{
			set
			{
				// The lock is taken on the instance being replaced, not on a fixed object. If
				// _CacheData is null at that point, lock throws.
				lock (_CacheData)
				{
					_CacheData = (ScheduleRecurrenceConfigurationCacheData)value;
				}
			}
			get
			{
				return (_CacheData);
			}
		}
		#endregion

		#region Public KeyValuePair Properties
		/// <summary>
		/// gets/set of Dates.
		/// This type is generic.  For implementation details, please refer to Dates or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, System.Collections.ObjectModel.Collection<Int32>> Dates
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, System.Collections.ObjectModel.Collection<Int32>>
												>(
													Property.Dates
												)
				);
			}
		}
		/// <summary>
		/// gets/set of Days.
		/// This type is generic.  For implementation details, please refer to Days or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, System.Collections.ObjectModel.Collection<Int32>> Days
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, System.Collections.ObjectModel.Collection<Int32>>
												>(
													Property.Days
												)
				);
			}
		}
		/// <summary>
		/// gets/set of EndDate.
		/// This type is generic.  For implementation details, please refer to EndDate or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Date> EndDate
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Date>
												>(
													Property.EndDate
												)
				);
			}
		}
		/// <summary>
		/// gets/set of EndTime.
		/// This type is generic.  For implementation details, please refer to EndTime or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Time> EndTime
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Time>
												>(
													Property.EndTime
												)
				);
			}
		}
		/// <summary>
		/// gets/set of IsAllDay.
		/// This type is generic.  For implementation details, please refer to IsAllDay or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Boolean> IsAllDay
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Boolean>
												>(
													Property.IsAllDay
												)
				);
			}
		}
		/// <summary>
		/// gets/set of IsDaySpan.
		/// This type is generic.  For implementation details, please refer to IsDaySpan or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Boolean> IsDaySpan
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Boolean>
												>(
													Property.IsDaySpan
												)
				);
			}
		}
		/// <summary>
		/// gets/set of IsRelative.
		/// This type is generic.  For implementation details, please refer to IsRelative or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Boolean> IsRelative
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Boolean>
												>(
													Property.IsRelative
												)
				);
			}
		}
		/// <summary>
		/// gets/set of Month.
		/// This type is generic.  For implementation details, please refer to Month or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Int32> Month
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>
												>(
													Property.Month
												)
				);
			}
		}
		/// <summary>
		/// gets/set of PatternType.
		/// This type is generic.  For implementation details, please refer to PatternType or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, RecurrencePatternType> PatternType
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, RecurrencePatternType>
												>(
													Property.PatternType
												)
				);
			}
		}
		/// <summary>
		/// gets/set of RelativeDay.
		/// This type is generic.  For implementation details, please refer to RelativeDay or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, RecurrenceRelativeDayType> RelativeDay
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, RecurrenceRelativeDayType>
												>(
													Property.RelativeDay
												)
				);
			}
		}
		/// <summary>
		/// gets/set of RelativeMonthlyInstance.
		/// This type is generic.  For implementation details, please refer to RelativeMonthlyInstance or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, RecurrenceRelativeMonthlyType> RelativeMonthlyInstance
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, RecurrenceRelativeMonthlyType>
												>(
													Property.RelativeMonthlyInstance
												)
				);
			}
		}
		/// <summary>
		/// gets/set of StartDate.
		/// This type is generic.  For implementation details, please refer to StartDate or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Date> StartDate
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Date>
												>(
													Property.StartDate
												)
				);
			}
		}
		/// <summary>
		/// gets/set of StartTime.
		/// This type is generic.  For implementation details, please refer to StartTime or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Time> StartTime
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Time>
												>(
													Property.StartTime
												)
				);
			}
		}
		/// <summary>
		/// gets/set of WeeklyEndTime.
		/// This type is generic.  For implementation details, please refer to WeeklyEndTime or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Time> WeeklyEndTime
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Time>
												>(
													Property.WeeklyEndTime
												)
				);
			}
		}
		/// <summary>
		/// gets/set of WeeklyStartTime.
		/// This type is generic.  For implementation details, please refer to WeeklyStartTime or the guide, Working with Configuration Objects.
		/// </summary>
		public GeneralConfigurationProperty<Property, Time> WeeklyStartTime
		{
			get
			{
				return (
					_CacheData
						.GetPropertyValue<GeneralConfigurationProperty<Property, Time>
												>(
													Property.WeeklyStartTime
												)
				);
			}
		}

		/// <summary>
		/// gets the list of properties changed; subject to the recovery file flag semantics
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<Property> PropertiesChanged
		{
			get
			{
				// This returns a read-only view over the cache data's change list, so callers
				// cannot change it through this property.
				return _CacheData.PropertiesChanged.AsReadOnly();
			}
		}
		#endregion

		#region Validate Methods
		/// <summary>
		/// Validates all properties.
		/// Returns true if all are valid. Returns false if an item is invalid, and sets validationIssue to the validationObject.
		/// </summary>
		internal override bool IsValid(out PELMEDEX.IceLib.Configuration.Validators.Validator validationIssue)
		{
			// The checks short-circuit in this order, so validationIssue reports the first invalid
			// property found, base checks first. Any later properties are not examined. The out
			// parameter is reassigned by each call that runs.
			if (base.IsValid(out validationIssue) &&
				Dates.IsValidImpl(out validationIssue) &&
				Days.IsValidImpl(out validationIssue) &&
				EndDate.IsValidImpl(out validationIssue) &&
				EndTime.IsValidImpl(out validationIssue) &&
				IsAllDay.IsValidImpl(out validationIssue) &&
				IsDaySpan.IsValidImpl(out validationIssue) &&
				IsRelative.IsValidImpl(out validationIssue) &&
				Month.IsValidImpl(out validationIssue) &&
				PatternType.IsValidImpl(out validationIssue) &&
				RelativeDay.IsValidImpl(out validationIssue) &&
				RelativeMonthlyInstance.IsValidImpl(out validationIssue) &&
				StartDate.IsValidImpl(out validationIssue) &&
				StartTime.IsValidImpl(out validationIssue) &&
				WeeklyStartTime.IsValidImpl(out validationIssue) &&
				WeeklyEndTime.IsValidImpl(out validationIssue))
			{
				return true;
			}
			return false;
		}
		#endregion

		// Because of the way ScheduleRecurrence is managed (subentry of DialingSchedule) it should 
		// not ever be directly committed.
		#region Public Methods

		/// <summary>
		/// Throws a NotSupportedException
		/// </summary>
		public override void Commit()
		{
			// This entry is a sub-entry that is saved only through its parent schedule. A direct
			// Commit is therefore rejected with a localized message, and changes made here persist
			// only when the parent is committed.
			throw new NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
		}

		/// <summary>
		/// Sets schedule to occur once only
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		public void SetOneTimeScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate)
		{
			// Time.MinTime for both times is the value used for "no time window" throughout these
			// helpers.
			SetOneTimeScheduleRecurrence(startDate, endDate, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets schedule to occur once only
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="startTime">The inclusive time to begin the schedule. When the occurrence is a day span, this is the start time of the first day.</param>
		/// <param name="endTime">The inclusive time to end the schedule. When the occurrence is a day span, this is the end time of the last day.</param>
		public void SetOneTimeScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime , PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			// Populate the Properties
			Dates.Value.Clear();
			// Every helper writes every recurrence field, not just the ones its pattern uses. This
			// means switching patterns, for example from weekly to monthly, leaves no stale Days,
			// Dates, Month or relative values behind. A new field added to the class must be reset
			// in each full overload as well.
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			// IsDaySpan is true only in SetWeeklyDaySpanScheduleRecurrence. Every other helper
			// sets it to false so that Days is not read as a from/to pair.
			IsDaySpan.Value = false;
			IsRelative.Value = false;
			// Month is meaningful only for yearly patterns. It is reset to 0 here so that a
			// previous yearly setting does not survive the switch.
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.OneTime;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			// WeeklyStartTime and WeeklyEndTime are used only by the day-span helper. They are
			// reset here so that span edge times do not survive a change of pattern.
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets the schedule to occur daily
		/// </summary>
		/// <param name="startDate">The inclusive date to start the schedule (inclusive).</param>
		public void SetDailyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate)
		{
			SetDailyScheduleRecurrence(startDate, Date.MinDate, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur daily.
		/// </summary>
		/// <param name="startDate">The inclusive date to start the schedule (inclusive).</param>
		/// <param name="endDate">The inclusive date to end the schedule (inclusive).</param>
		public void SetDailyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate)
		{
			SetDailyScheduleRecurrence(startDate, endDate, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur daily.
		/// </summary>
		/// <param name="startDate">The inclusive date to start the schedule (inclusive).</param>
		/// <param name="startTime">The inclusive time to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time to end the schedule (inclusive).</param>
		public void SetDailyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetDailyScheduleRecurrence(startDate, Date.MinDate, startTime, endTime);
		}

		/// <summary>
		/// Sets the schedule to occur daily.
		/// </summary>
		/// <param name="startDate">The inclusive date to start the schedule (inclusive).</param>
		/// <param name="endDate">The inclusive date to end the schedule (inclusive).</param>
		/// <param name="startTime">The inclusive time to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time to end the schedule (inclusive).</param>
		public void SetDailyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			IsRelative.Value = false;
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Daily;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets the schedule to occur weekly, including day spans.
		/// </summary>
		/// <param name="fromDay">The day of week to start the day span (Inclusive).</param>
		/// <param name="fromTime">The time in the day to start the day span (Inclusive).</param>
		/// <param name="toDay">The day of the week to end the day span (Inclusive).</param>
		/// <param name="toTime">The time in the day to end the day span (Inclusive).</param>
		/// <param name="startDate">The date to start the schedule (Inclusive).</param>
		public void SetWeeklyDaySpanScheduleRecurrence(Int32 fromDay, PELMEDEX.IceLib.Configuration.DataTypes.Time fromTime, Int32 toDay, PELMEDEX.IceLib.Configuration.DataTypes.Time toTime, PELMEDEX.IceLib.Configuration.DataTypes.Date startDate)
		{
			// This forwards to the full overload with an open end date (Date.MinDate) and no time
			// window (Time.MinTime). fromDay and toDay are passed through as the stored
			// Sunday-first day numbers.
			SetWeeklyDaySpanScheduleRecurrence(fromDay, fromTime, toDay, toTime, startDate, Date.MinDate, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly, including day spans.
		/// </summary>
		/// <param name="fromDay">The day of week to start the day span (Inclusive).</param>
		/// <param name="fromTime">The time in the day to start the day span (Inclusive).</param>
		/// <param name="toDay">The day of the week to end the day span (Inclusive).</param>
		/// <param name="toTime">The time in the day to end the day span (Inclusive).</param>
		/// <param name="startDate">The date to start the schedule (Inclusive).</param>
		/// <param name="endDate">The date to end the schedule (Inclusive).</param>
		public void SetWeeklyDaySpanScheduleRecurrence(Int32 fromDay, PELMEDEX.IceLib.Configuration.DataTypes.Time fromTime, Int32 toDay, PELMEDEX.IceLib.Configuration.DataTypes.Time toTime, PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate)
		{
			SetWeeklyDaySpanScheduleRecurrence(fromDay, fromTime, toDay, toTime, startDate, endDate, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly, including day spans.
		/// </summary>
		/// <param name="fromDay">The day of week to start the day span (Inclusive).</param>
		/// <param name="fromTime">The time in the day to start the day span (Inclusive).</param>
		/// <param name="toDay">The day of the week to end the day span (Inclusive).</param>
		/// <param name="toTime">The time in the day to end the day span (Inclusive).</param>
		/// <param name="startDate">The date to start the schedule (Inclusive).</param>
		/// <param name="startTime">The inclusive time to start the schedule (Inclusive).</param>
		/// <param name="endTime">The inclusive time to end the schedule (Inclusive).</param>
		public void SetWeeklyDaySpanScheduleRecurrence(Int32 fromDay, PELMEDEX.IceLib.Configuration.DataTypes.Time fromTime, Int32 toDay, PELMEDEX.IceLib.Configuration.DataTypes.Time toTime, PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetWeeklyDaySpanScheduleRecurrence(fromDay, fromTime, toDay, toTime, startDate, Date.MinDate, startTime, endTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly, including day spans.
		/// </summary>
		/// <param name="fromDay">The day of week to start the day span (Inclusive).</param>
		/// <param name="fromTime">The time in the day to start the day span (Inclusive).</param>
		/// <param name="toDay">The day of the week to end the day span (Inclusive).</param>
		/// <param name="toTime">The time in the day to end the day span (Inclusive).</param>
		/// <param name="startDate">The date to start the schedule (Inclusive).</param>
		/// <param name="endDate">The date to end the schedule (Inclusive).</param>
		/// <param name="startTime">The inclusive time to start the schedule (Inclusive).</param>
		/// <param name="endTime">The inclusive time to end the schedule (Inclusive).</param>
		public void SetWeeklyDaySpanScheduleRecurrence(Int32 fromDay, PELMEDEX.IceLib.Configuration.DataTypes.Time fromTime, Int32 toDay, PELMEDEX.IceLib.Configuration.DataTypes.Time toTime, PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			Days.Value.Clear();
			// For a day span, Days holds exactly two entries in a fixed order: index 0 is the
			// start day and index 1 is the end day. The order carries the meaning, so fromDay must
			// be added before toDay. The two values are added as given, with no check or
			// reordering.
			Days.Value.Add(fromDay);
			Days.Value.Add(toDay);
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = true;
			IsRelative.Value = false;
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Weekly;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			// In a day span, WeeklyStartTime and WeeklyEndTime hold the times on the from-day and
			// the to-day. StartTime and EndTime stay the per-occurrence window. Swapping the two
			// pairs would mix up the span edges with the window.
			WeeklyEndTime.Value = toTime;
			WeeklyStartTime.Value = fromTime;
		}

		/// <summary>
		/// Sets the schedule to occur weekly.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="runMonday">True to include Monday.  False to omit Monday.</param>
		/// <param name="runTuesday">True to include Tuesday.  False to omit Tuesday.</param>
		/// <param name="runWednesday">True to include Wednesday.  False to omit Wednesday.</param>
		/// <param name="runThursday">True to include Thursday.  False to omit Thursday.</param>
		/// <param name="runFriday">True to include Friday.  False to omit Friday.</param>
		/// <param name="runSaturday">True to include Saturday.  False to omit Saturday.</param>
		/// <param name="runSunday">True to include Sunday.  False to omit Sunday.</param>
		public void SetWeeklyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Boolean runMonday, System.Boolean runTuesday, System.Boolean runWednesday, System.Boolean runThursday, System.Boolean runFriday, System.Boolean runSaturday, System.Boolean runSunday)
		{
			// This forwards to the full weekly overload. The day flags keep their Monday-first
			// parameter order until the Sunday-first mapping is applied there.
			SetWeeklyScheduleRecurrence(startDate, Date.MinDate, runMonday, runTuesday, runWednesday, runThursday, runFriday, runSaturday, runSunday, Time.MinTime,  Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive)</param>
		/// <param name="runMonday">True to include Monday.  False to omit Monday.</param>
		/// <param name="runTuesday">True to include Tuesday.  False to omit Tuesday.</param>
		/// <param name="runWednesday">True to include Wednesday.  False to omit Wednesday.</param>
		/// <param name="runThursday">True to include Thursday.  False to omit Thursday.</param>
		/// <param name="runFriday">True to include Friday.  False to omit Friday.</param>
		/// <param name="runSaturday">True to include Saturday.  False to omit Saturday.</param>
		/// <param name="runSunday">True to include Sunday.  False to omit Sunday.</param>
		public void SetWeeklyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, Date endDate, System.Boolean runMonday, System.Boolean runTuesday, System.Boolean runWednesday, System.Boolean runThursday, System.Boolean runFriday, System.Boolean runSaturday, System.Boolean runSunday)
		{
			SetWeeklyScheduleRecurrence(startDate, endDate, runMonday, runTuesday, runWednesday, runThursday, runFriday, runSaturday, runSunday, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="runMonday">True to include Monday.  False to omit Monday.</param>
		/// <param name="runTuesday">True to include Tuesday.  False to omit Tuesday.</param>
		/// <param name="runWednesday">True to include Wednesday.  False to omit Wednesday.</param>
		/// <param name="runThursday">True to include Thursday.  False to omit Thursday.</param>
		/// <param name="runFriday">True to include Friday.  False to omit Friday.</param>
		/// <param name="runSaturday">True to include Saturday.  False to omit Saturday.</param>
		/// <param name="runSunday">True to include Sunday.  False to omit Sunday.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetWeeklyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Boolean runMonday, System.Boolean runTuesday, System.Boolean runWednesday, System.Boolean runThursday, System.Boolean runFriday, System.Boolean runSaturday, System.Boolean runSunday, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetWeeklyScheduleRecurrence(startDate, Date.MinDate, runMonday, runTuesday, runWednesday, runThursday, runFriday, runSaturday, runSunday, startTime, endTime);
		}

		/// <summary>
		/// Sets the schedule to occur weekly.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive)</param>
		/// <param name="runMonday">True to include Monday.  False to omit Monday.</param>
		/// <param name="runTuesday">True to include Tuesday.  False to omit Tuesday.</param>
		/// <param name="runWednesday">True to include Wednesday.  False to omit Wednesday.</param>
		/// <param name="runThursday">True to include Thursday.  False to omit Thursday.</param>
		/// <param name="runFriday">True to include Friday.  False to omit Friday.</param>
		/// <param name="runSaturday">True to include Saturday.  False to omit Saturday.</param>
		/// <param name="runSunday">True to include Sunday.  False to omit Sunday.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetWeeklyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, Date endDate, System.Boolean runMonday, System.Boolean runTuesday, System.Boolean runWednesday, System.Boolean runThursday, System.Boolean runFriday, System.Boolean runSaturday, System.Boolean runSunday, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			// Clear the collections
			Dates.Value.Clear();
			// Both collections are emptied before the flags are applied, so the result depends
			// only on this call. If every flag is false, Days ends up empty.
			Days.Value.Clear();

			// Add data to the collections
			// Lotus & Microsoft write in terms of Sunday begins the week, 1,2,3,4,5,6,7
			if (runSunday)
			{
				// Days are stored Sunday-first, so Sunday is 1 and Saturday is 7. The runX flags
				// come in Monday-first order, so each one maps to its stored number here rather
				// than by position. For example, runMonday and runFriday give Days = {2, 6}.
				// Changing this mapping would shift every stored weekday by one.
				Days.Value.Add(1);
			}
			if (runMonday)
			{
				Days.Value.Add(2);
			}
			if (runTuesday)
			{
				Days.Value.Add(3);
			}
			if (runWednesday)
			{
				Days.Value.Add(4);
			}
			if (runThursday)
			{
				Days.Value.Add(5);
			}
			if (runFriday)
			{
				Days.Value.Add(6);
			}
			if (runSaturday)
			{
				Days.Value.Add(7);
			}

			// Populate the Properties
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			IsRelative.Value = false;
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Weekly;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets the schedule to occur monthly; does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Collections.ObjectModel.Collection<Int32> dates)
		{
			// This forwards to the full fixed-date monthly overload with an open end date and no
			// time window. The null rule for dates still applies in the target overload.
			SetMonthlyScheduleRecurrence(startDate, Date.MinDate, dates, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur monthly; does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, System.Collections.ObjectModel.Collection<Int32> dates)
		{
			SetMonthlyScheduleRecurrence(startDate, endDate, dates, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur monthly; does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Collections.ObjectModel.Collection<Int32> dates, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetMonthlyScheduleRecurrence(startDate, Date.MinDate, dates, startTime, endTime);
		}
		
		/// <summary>
		/// Sets the schedule to occur monthly; does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="dates">The days of the month to run the schedule (inclusive).</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, System.Collections.ObjectModel.Collection<Int32> dates, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			// The caller's collection is copied element by element into Dates, so later changes to
			// the caller's collection do not reach this entry. Dates is cleared first so that
			// earlier values are not kept alongside the new ones. Duplicate and out-of-range day
			// numbers are stored as given. A null dates argument throws from ToList after Dates
			// has already been cleared, which leaves the entry partly reset.
			dates.ToList().ForEach(Dates.Value.Add);
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			IsRelative.Value = false;
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Monthly;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets up a monthly schedule on a specified relative day in the month — Such as the third tuesday — does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay)
		{
			// This forwards to the full relative monthly overload with an open end date and no
			// time window.
			SetMonthlyScheduleRecurrence(startDate, Date.MinDate, relativeMonthlyInstance, relativeDay, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets up a monthly schedule on a specified relative day in the month — Such as the third tuesday — does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay)
		{
			SetMonthlyScheduleRecurrence(startDate, endDate, relativeMonthlyInstance, relativeDay, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets up a monthly schedule on a specified relative day in the month — Such as the third tuesday — does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetMonthlyScheduleRecurrence(startDate, Date.MinDate, relativeMonthlyInstance, relativeDay, startTime, endTime);
		}

		/// <summary>
		/// Sets up a monthly schedule on a specified relative day in the month — Such as the third tuesday — does not span months.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetMonthlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			// The relative form sets IsRelative to true and leaves Dates empty. Which days run
			// then depends on RelativeMonthlyInstance and RelativeDay, not on any fixed date list.
			IsRelative.Value = true;
			Month.Value = 0;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Monthly;
			RelativeDay.Value = relativeDay;
			RelativeMonthlyInstance.Value = relativeMonthlyInstance;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets the schedule to occur yearly on a specified date, in a specified month — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Collections.ObjectModel.Collection<Int32> dates, Int32 month)
		{
			// This forwards to the full fixed-date yearly overload with an open end date and no
			// time window.
			SetYearlyScheduleRecurrence(startDate, Date.MinDate, dates, month, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur yearly on a specified date, in a specified month — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, System.Collections.ObjectModel.Collection<Int32> dates, Int32 month)
		{
			SetYearlyScheduleRecurrence(startDate, endDate, dates, month, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets the schedule to occur yearly on a specified date, in a specified month — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, System.Collections.ObjectModel.Collection<Int32> dates, Int32 month, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetYearlyScheduleRecurrence(startDate, Date.MinDate, dates, month, startTime, endTime);
		}

		/// <summary>
		/// Sets the schedule to occur yearly on a specified date, in a specified month — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="dates">The dates of the month to run the schedule (inclusive).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, System.Collections.ObjectModel.Collection<Int32> dates, Int32 month, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			// Same copy rule as the monthly overload: Dates is cleared, then refilled from the
			// caller's collection. A null dates argument throws here with Dates already emptied
			// and the other fields still unchanged.
			dates.ToList().ForEach(Dates.Value.Add);
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			IsRelative.Value = false;
			// Month is passed through without a range check. Every non-yearly helper resets it to
			// 0, so 0 means no month.
			Month.Value = month;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Yearly;
			RelativeDay.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType.None;
			RelativeMonthlyInstance.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType.None;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}

		/// <summary>
		/// Sets up a yearly schedule on a specified relative day in a specified month — Such as the third tuesday — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, Int32 month)
		{
			// This forwards to the full relative yearly overload with an open end date and no time
			// window.
			SetYearlyScheduleRecurrence(startDate, Date.MinDate, relativeMonthlyInstance, relativeDay, month, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets up a yearly schedule on a specified relative day in a specified month — Such as the third tuesday — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, Int32 month)
		{
			SetYearlyScheduleRecurrence(startDate, endDate, relativeMonthlyInstance, relativeDay, month, Time.MinTime, Time.MinTime);
		}

		/// <summary>
		/// Sets up a yearly schedule on a specified relative day in a specified month — Such as the third tuesday — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, Int32 month, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			SetYearlyScheduleRecurrence(startDate, Date.MinDate, relativeMonthlyInstance, relativeDay, month, startTime, endTime);
		}

		/// <summary>
		/// Sets up a yearly schedule on a specified relative day in a specified month — Such as the third tuesday — does not span years.
		/// </summary>
		/// <param name="startDate">The date to start the schedule (inclusive).</param>
		/// <param name="endDate">The date to end the schedule (inclusive).</param>
		/// <param name="relativeMonthlyInstance">The instance of the month to run on (Ex: the first week of the month, the third week of the month, the last week of the month).</param>
		/// <param name="relativeDay">The day of the week to run on (Ex: Every monday, every weekday, first monday of the month).</param>
		/// <param name="month">The enumeration representing the month to run the schedule.</param>
		/// <param name="startTime">The inclusive time of day to start the schedule (inclusive).</param>
		/// <param name="endTime">The inclusive time of day to end the schedule (inclusive).</param>
		public void SetYearlyScheduleRecurrence(PELMEDEX.IceLib.Configuration.DataTypes.Date startDate, PELMEDEX.IceLib.Configuration.DataTypes.Date endDate, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeMonthlyType relativeMonthlyInstance, PELMEDEX.IceLib.Configuration.DataTypes.RecurrenceRelativeDayType relativeDay, Int32 month, PELMEDEX.IceLib.Configuration.DataTypes.Time startTime, PELMEDEX.IceLib.Configuration.DataTypes.Time endTime)
		{
			Dates.Value.Clear();
			Days.Value.Clear();
			EndDate.Value = endDate;
			EndTime.Value = endTime;
			IsDaySpan.Value = false;
			// Relative yearly combines Month with RelativeMonthlyInstance and RelativeDay, and
			// clears Dates. IsRelative is what marks which of the two yearly forms applies.
			IsRelative.Value = true;
			Month.Value = month;
			PatternType.Value = PELMEDEX.IceLib.Configuration.DataTypes.RecurrencePatternType.Yearly;
			RelativeDay.Value = relativeDay;
			RelativeMonthlyInstance.Value = relativeMonthlyInstance;
			StartDate.Value = startDate;
			StartTime.Value = startTime;
			WeeklyEndTime.Value = Time.MinTime;
			WeeklyStartTime.Value = Time.MinTime;
		}
		#endregion
	}
}
