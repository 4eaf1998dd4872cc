/*
 * Holds reporting settings: the first day of the week, a system logo file, a timeout period, and
 * the id, version and last-modified values. The constructor checks the logo file and user lengths
 * and the version and timeout ranges. It writes any failure to the Reporting trace topic and
 * rethrows. All setters are private, so an instance does not change after it is built. Clone makes
 * its copy through the same constructor.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Reporting system settings.
    /// </summary>
    internal class ReportingSystemSettings
    {
        internal ReportingSystemSettings(Guid id, DayOfWeek firstDayOfWeek, string systemLogoFile, string lastModifiedUser, DateTime lastModifiedDateTime, int version, int timeoutPeriod)
        {
            try
            {
                // Both text values may be null or empty. Their limits, 1024 for the logo file and
                // 100 for the user, apply only when they hold text.
                if (!String.IsNullOrEmpty(systemLogoFile))
                {
                    Guard.ArgumentAtMost(systemLogoFile.Length, "systemLogoFile", ReportingDatabaseConstants.ReportSystemSettingTable.SystemLogoFileMaxLength);
                }
                if (!String.IsNullOrEmpty(lastModifiedUser))
                {
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }
                // The bound of -1 makes 0 the lowest version that passes, the same range the other
                // types get from ArgumentIsNonNegative.
                Guard.ArgumentGreaterThan(version, -1, "version");
                // A timeout of zero passes, and no upper bound is set here.
                Guard.ArgumentIsNonNegative(timeoutPeriod, "timeoutPeriod");

                Id = id;
                FirstDayOfWeek = firstDayOfWeek;
                SystemLogoFile = systemLogoFile;
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTime = lastModifiedDateTime;
                Version = version;
                TimeoutPeriod = timeoutPeriod;
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the first day of the week.
        /// </summary>
        public DayOfWeek FirstDayOfWeek { get; private set; }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the LastModifiedDateTime.
        /// </summary>
        public DateTime LastModifiedDateTime { get; private set; }

        /// <summary>
        /// Gets the LastModifiedUser.
        /// </summary>
        public String LastModifiedUser { get; private set; }

        /// <summary>
        /// Gets the SystemLogoFile.
        /// </summary>
        public String SystemLogoFile { get; private set; }
        
        /// <summary>
        /// Gets the timeout period for the StoreProcedure
        /// </summary>
        public int TimeoutPeriod { get; private set; }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        public Int32 Version { get; private set; }

        public object Clone()
        {
            // This reruns the constructor, so the copy is checked again. Every value is a Guid,
            // enum, string, DateTime or int, so the copy shares nothing mutable with its source.
            return new ReportingSystemSettings(Id, FirstDayOfWeek, SystemLogoFile, LastModifiedUser, LastModifiedDateTime, Version, TimeoutPeriod);
        }
    }
}
