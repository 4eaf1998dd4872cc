/*
 * Holds checked values for updating the reporting system settings. These are an optional logo file
 * name checked against its column limit, a first day of week, and a version and timeout that must
 * both be zero or more. All checks run before assignment, and failures are traced and rethrown.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportingSystemSettingsParameters
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportingSystemSettingsParameters"/> class.
		/// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <para><paramref name="timeoutPeriod"/> is less than zero.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="version"/> is less than zero.</para>
        /// </exception>
		public UpdateReportingSystemSettingsParameters(Guid id, string systemLogoFile, DayOfWeek firstDayOfWeek, int version, int timeoutPeriod)
        {
            try
			{
                if (!string.IsNullOrEmpty(systemLogoFile))
                {
                    Guard.ArgumentAtMost(systemLogoFile.Length, "systemLogoFile", ReportingDatabaseConstants.ReportSystemSettingTable.SystemLogoFileMaxLength);
                }
				// For an int, greater than -1 is the same range as non-negative: 0 passes and -1
				// fails, matching the timeoutPeriod check below.
				Guard.ArgumentGreaterThan(version, -1, "version");
				Guard.ArgumentIsNonNegative(timeoutPeriod, "timeoutPeriod");
				
				// id and firstDayOfWeek are stored without any check in this constructor.
				Id = id;
				SystemLogoFile = systemLogoFile;
				FirstDayOfWeek = firstDayOfWeek;
				Version = version;
				TimeoutPeriod = timeoutPeriod;
            }
			catch (Exception e)
			{
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		#region Public Properties

		public DayOfWeek FirstDayOfWeek
		{
			get; private set;
		}

		public Guid Id
		{
			get; private set;
		}

		public string SystemLogoFile
		{
			get; private set;
		}

		public int TimeoutPeriod
		{
			get; private set;
		}

		public int Version
		{
			get; private set;
		}

		public override string ToString()
		{
			// The text form shows only FirstDayOfWeek and SystemLogoFile, not Id, Version or
			// TimeoutPeriod. A null logo file formats as empty text.
			return string.Format("UpdateReportingSystemSettingsParameters: FirstDayOfWeek={0}, SystemLogoFile={1}",
				FirstDayOfWeek, SystemLogoFile);
		}

		#endregion
	}
}
