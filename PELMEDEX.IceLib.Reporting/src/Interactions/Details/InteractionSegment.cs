using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Reporting.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Contains details belonging to one segment in an interaction.
    /// </summary>
    public class InteractionSegment
    {
        /// <summary>
        /// Creates a new instance of the InteractionSegment class.
        /// </summary>
        /// <param name="interaction">Interaction in which this segment belongs.</param>
        /// <param name="type">Segment type.</param>
        /// <param name="serverTime">Time on the Interaction Center server that the interaction happened.</param>
        /// <param name="parameters">Collection of parameteres to parse within the interaction segment.</param>
        public InteractionSegment(Interaction interaction, InteractionSegmentType type, DateTime serverTime, IEnumerable<InteractionSegmentParameterValue> parameters)
        {
            // The guard on serverTime never fires because DateTime is a value type; it is kept
            // only for symmetry.
            PELMEDEX.Guard.ArgumentNotNull(interaction, "interaction");
            PELMEDEX.Guard.ArgumentNotNull(type, "type");
            PELMEDEX.Guard.ArgumentNotNull(serverTime, "serverTime");
            PELMEDEX.Guard.ArgumentNotNull(parameters, "parameters");

            Interaction = interaction;
            Type = type;
            ServerTime = serverTime;
            // Copies the parameters so that later changes to the caller's sequence don't affect
            // this segment.
            Parameters = new ReadOnlyCollection<InteractionSegmentParameterValue>(new List<InteractionSegmentParameterValue>(parameters));

            LocalParties = Enumerable.Empty<LocalParty>();
            ConferenceParties = Enumerable.Empty<ConferenceParty>();

            // A LocalParty value starting with '<' is conference XML; otherwise it is a quoted
            // list of names.
            if (Parameters.Any(p => p.ParameterType == InteractionSegmentParameterType.LocalParty))
            {
                var localParties = GetParameterValue(InteractionSegmentParameterType.LocalParty, Parameters);
                if (localParties.StartsWith("<"))
                {
                    ConferenceParties = ConferenceParty.ParseFromXmlString(localParties);
                }
                else
                {
                    LocalParties = LocalParty.ParseFromString(interaction, localParties);
                }
            }

            // When AlertParties is present it replaces any local parties taken from LocalParty,
            // but it leaves conference parties unchanged.
            if (Parameters.Any(p => p.ParameterType == InteractionSegmentParameterType.AlertParties))
            {
                var localParties = GetParameterValue(InteractionSegmentParameterType.AlertParties, Parameters);
                LocalParties = LocalParty.ParseFromString(interaction, localParties);
            }
        }

        /// <summary>
        /// Interaction in which this segment is contained.
        /// </summary>
        public Interaction Interaction { get; private set; }

        /// <summary>
        /// Segment type.
        /// </summary>
        public InteractionSegmentType Type { get; private set; }

        /// <summary>
        /// Collection of key/value pairs found in the interaction segment.
        /// </summary>
        public ReadOnlyCollection<InteractionSegmentParameterValue> Parameters { get; private set; }

        /// <summary>
        /// Duration of this segment, in milliseconds.
        /// </summary>
        public int Duration
        {
            get
            {
                // Only the first Duration parameter counts. A non-numeric value throws
                // FormatException when the property is read.
                return !Parameters.Any(p => p.ParameterType == InteractionSegmentParameterType.Duration) ? 0 : int.Parse(Parameters.Where(p => p.ParameterType == InteractionSegmentParameterType.Duration).First().Value);
            }
        }

        /// <summary>
        /// Duration as a string.
        /// </summary>
        public string DurationAsString { get { return ConvertMillisecondsToFormattedString(Duration); } }

        /// <summary>
        /// A negative input throws in the conversion below.
        /// </summary>
        internal static string ConvertMillisecondsToFormattedString(int durationInMs)
        {
            // Example: 148,000 ms gives 0:02:28.
            var span = new TimeSpan(0, 0, 0, 0, durationInMs);
            return ConvertTimeSpanToString(span);
        }

        internal static string ConvertTimeSpanToFullString(TimeSpan duration)
        {
            // Example: 0:00:02:28 (0 days, 2 minutes, 28 seconds)
            string message = string.Format("{0}:{1:00}:{2:00}:{3:00}",
                duration.Days,
                duration.Hours,
                duration.Minutes,
                duration.Seconds);
            return message;
        }

        /// <summary>
        /// Whole days are counted into the hours (25 hours shows as 25:00:00); a negative span
        /// throws.
        /// </summary>
        internal static string ConvertTimeSpanToString(TimeSpan duration)
        {
            // Example: 00:02:28 (2 minutes, 28 seconds)
            var date = new DateTime(duration.Ticks);
            return string.Format("{0:00}:{1:mm:ss}", (int)duration.TotalHours, date);
        }

        /// <summary>
        /// Server time of this segment.
        /// </summary>
        public DateTime ServerTime { get; private set; }

        /// <summary>
        /// Client time of this segment.
        /// </summary>
        public DateTime ClientTime
        {
            // With no ClientUtc parameter this falls back to the current local time, so the result
            // changes from call to call.
            get
            {
                var clientTime = GetParameterValue(InteractionSegmentParameterType.ClientUtc, Parameters);
                if (!string.IsNullOrEmpty(clientTime))
                {
                    return TimeFunctions.GetTime(clientTime);
                }
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Server time in datetime format for the user's culture.
        /// </summary>
        public string ServerTimeAsDateTimeString { get { return TimeFunctions.GenerateDateTimeString(ServerTime.ToLocalTime()); } }

        /// <summary>
        /// Client time in datetime format for the user's culture.
        /// </summary>
        public string ClientTimeAsDateTimeString { get { return TimeFunctions.GenerateDateTimeString(ClientTime.ToLocalTime()); } }

        /// <summary>
        /// Collection of local parties involved in this segment.
        /// </summary>
        public IEnumerable<LocalParty> LocalParties { get; private set; }

        /// <summary>
        /// Collection of conference parties involved in this segment.
        /// </summary>
        public IEnumerable<ConferenceParty> ConferenceParties { get; private set; }

        /// <summary>
        /// The workgroup where the interaction was sitting.
        /// </summary>
        public string Workgroup
        {
            // Strips the queue-type prefixes so that only the queue name is left.
            get
            {
                var workgroup = GetParameterDisplayValue(InteractionSegmentParameterType.Queue, Parameters);
                workgroup = workgroup.Replace("user queue:", string.Empty);
                workgroup = workgroup.Replace("workgroup queue:", string.Empty);
                return workgroup.Trim();
            }
        }

        /// <summary>
        /// An endcode indicates what happened to the segment this interaction was in.
        /// </summary>
        public string EndCode { get { return GetParameterDisplayValue(InteractionSegmentParameterType.EndCode, Parameters); } }

        /// <summary>
        /// Whether or not this segment has a wrapup code applied to it.
        /// </summary>
        public bool HasWrapupCode { get { return Parameters.Any(p => p.ParameterType == InteractionSegmentParameterType.WrapupCode); } }

        /// <summary>
        /// The wrapup code (part of distribution parameter).
        /// </summary>
        public string WrapupCode
        {
            get { return !HasWrapupCode ? string.Empty : GetParameterDisplayValue(InteractionSegmentParameterType.WrapupCode, Parameters); }
        }

        /// <summary>
        /// The first matching parameter wins; returns empty when none matches.
        /// </summary>
        private static string GetParameterValue(InteractionSegmentParameterType parameterToFind, IEnumerable<InteractionSegmentParameterValue> parameters)
        {
            return !parameters.Any(p => p.ParameterType == parameterToFind) ? string.Empty : parameters.Where(p => p.ParameterType == parameterToFind).First().Value;
        }

        /// <summary>
        /// Prefers the display value and falls back to the raw value when the display value is null
        /// or empty.
        /// </summary>
        private static string GetParameterDisplayValue(InteractionSegmentParameterType parameterToFind, IEnumerable<InteractionSegmentParameterValue> parameters)
        {
            if (!parameters.Any(p => p.ParameterType == parameterToFind))
            {
                return string.Empty;
            }
            var parameter = parameters.Where(p => p.ParameterType == parameterToFind).First();
            return !string.IsNullOrEmpty(parameter.DisplayValue) ? parameter.DisplayValue : parameter.Value;
        }
    }
}
