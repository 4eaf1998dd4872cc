/*
 * Checks recurrence patterns written as strings, each starting through FromPattern on the Monday
 * that begins January, for daily, weekly, monthly and yearly rules. It also checks a Schedule that
 * adds a time of day to a recurrence. The expected days are worked out by hand from that Monday
 * start.
 */
using System;
using System.Linq;
using PELMEDEX.Scheduling;
using PELMEDEX.Scheduling.Recurrence;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class SchedulingTests
    {
        private static readonly DateTime Jan1 = new DateTime(2024, 1, 1); // a Monday

        private static Recurrence FromPattern(string pattern)
        {
            var recurrence = new Recurrence { PatternString = pattern };
            recurrence.Range.StartOn = Jan1;
            return recurrence;
        }

        [Fact]
        public void DailyPatternRoundTripsAndStopsAfterItsCount()
        {
            // The pattern string round-trips unchanged. "#3|D2" gives days 1, 3 and 5, every
            // second day and three in all. Asking from day 4 returns only day 5, so the three are
            // counted from the range start, not from the date asked.
            var recurrence = FromPattern("#3|D2");

            Assert.Equal("#3|D2", recurrence.PatternString);
            Assert.Equal(new[] { 1, 3, 5 }, recurrence.GetOccurrencesMaxOneYear(Jan1).Select(d => d.Day).ToArray());
            Assert.Equal(new[] { 5 }, recurrence.GetOccurrencesMaxOneYear(Jan1.AddDays(3)).Select(d => d.Day).ToArray());
        }

        [Fact]
        public void WeeklyPatternSkipsTheWeeksBetween()
        {
            // Weeks here run Sunday to Saturday. Monday and Friday give 1 and 5, then the week of
            // Sunday 7 to Saturday 13 is skipped, then 15 and 19 follow. For Sunday and Saturday
            // the first week ends on Saturday 6, and the next included week starts on Sunday 14.
            var recurrence = FromPattern("|W2 MO FR");

            Assert.Equal(new[] { 1, 5, 15, 19 }, recurrence.GetOccurrencesMaxOneYear(Jan1).Take(4).Select(d => d.Day).ToArray());
            Assert.Equal(new[] { 6, 14, 20, 28 }, FromPattern("|W2 SU SA").GetOccurrencesMaxOneYear(Jan1).Take(4).Select(d => d.Day).ToArray());
        }

        [Fact]
        public void MonthlyLastFridayAndFixedDayPatterns()
        {
            // The last Friday of each month, one month apart: the 26th, the 23rd and the 29th in
            // the first three months.
            var lastFriday = FromPattern("|MP1 1- FR");
            Assert.Equal(new[] { new DateTime(2024, 1, 26), new DateTime(2024, 2, 23), new DateTime(2024, 3, 29) },
                lastFriday.GetOccurrencesMaxOneYear(Jan1).Take(3).ToArray());

            // Day 15 of each month, with an end before April, so only January, February and March
            // occur.
            var day15 = FromPattern("20240401T000000Z|MD1 15");
            Assert.Equal(new[] { 1, 2, 3 }, day15.GetOccurrencesMaxOneYear(Jan1).Select(d => d.Month).ToArray());
        }

        [Fact]
        public void YearlyPatternsGiveTheNextDate()
        {
            // The second Monday of March is the 11th, whether asked from the start of January or
            // from the 5th of March. The YM1 7 4 pattern, asked the day after its July 4
            // occurrence, moves on to the next year.
            Assert.Equal(new DateTime(2024, 3, 11), FromPattern("|YD1 2+ MO 3").GetNextOccurrence(Jan1));
            var inMarch = FromPattern("|YD1 2+ MO 3");
            inMarch.Range.StartOn = new DateTime(2024, 3, 5);
            Assert.Equal(new DateTime(2024, 3, 11), inMarch.GetNextOccurrence(inMarch.Range.StartOn));
            Assert.Equal(new DateTime(2025, 7, 4), FromPattern("|YM1 7 4").GetNextOccurrence(new DateTime(2024, 7, 5)));
        }

        [Fact]
        public void ScheduleMovesToTheNextDayOnceTodaysStartTimeHasPassed()
        {
            var schedule = new Schedule { RecurrenceSchedule = FromPattern("|D1"), StartTime = TimeSpan.FromHours(9) };

            // At 8, the 9 o'clock start that day is still ahead. At 10 it has passed, so the
            // result is 9 the next day.
            Assert.Equal(new DateTime(2024, 1, 1, 9, 0, 0), schedule.GetNextOccurrence(Jan1.AddHours(8)));
            Assert.Equal(new DateTime(2024, 1, 2, 9, 0, 0), schedule.GetNextOccurrence(Jan1.AddHours(10)));
        }
    }
}
