/*
 * Writes a message to the Windows Application event log under a source named by systemName. The
 * source is registered on first use, and a new EventLog object bound to that source is created for
 * each write.
 */
using System.Diagnostics;

namespace PELMEDEX.Diagnostics
{
    public static class EventLogUtilities
    {
        public static void WriteEvent(string systemName, string message, EventLogEntryType eventType)
        {
            EventLog eventLog = GetEventLog(systemName);

            eventLog.WriteEntry(message, eventType);
        }

        #region Private Methods

        private static EventLog GetEventLog(string systemName)
        {
            if (!EventLog.SourceExists(systemName))
            {
                // Registers the source against the Application log, which matches the log opened
                // below.
                EventLog.CreateEventSource(systemName, "Application");
            }

            var eventLog = new EventLog("Application")
                               {
                                   Source = systemName
                               };

            return eventLog;
        }

        #endregion
    }
}
