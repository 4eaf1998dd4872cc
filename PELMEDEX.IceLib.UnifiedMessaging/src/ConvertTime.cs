/*
 * Converts between unsigned seconds since 1970 and local DateTime values. It measures from a 1970
 * origin converted to local time and shifts by the daylight-saving delta when the value falls in
 * daylight time.
 */
using System;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Summary for class ConvertTime
	/// </summary>
	internal static class ConvertTime
	{
		private static readonly DateTime origin =
			TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0));
			
		public static DateTime ToDateTime(uint time_t)
		{
			// Seconds become ticks at 10,000,000 per second, so a value of 60 adds one minute.
			DateTime theTime = origin + new TimeSpan(time_t * 10000000L);
			if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(theTime))
			{
				DaylightTime d = TimeZone.CurrentTimeZone.GetDaylightChanges(theTime.Year);
				theTime += d.Delta;
			}
			return theTime;
		}
		
		public static uint To_time_t(DateTime time)
		{
			if (time < origin)
				throw new ArgumentException(Localization.LoadStringWithThreadCulture("INVALID_SYSTEM_TIME_ERROR"), "time");
				
			DateTime newTime = time;
			if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(newTime))
			{
				DaylightTime d = TimeZone.CurrentTimeZone.GetDaylightChanges(newTime.Year);
				newTime -= d.Delta;
			}
			// Integer division drops any sub-second ticks before the cast.
			long delta = newTime.Ticks - origin.Ticks;
			long secs = delta / 10000000L;
			return (uint)(secs); 
		}
	}
}
