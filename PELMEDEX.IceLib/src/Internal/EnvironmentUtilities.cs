/*
 * Determines what kind of Windows session the process runs in, which computer name to report for
 * that session, and whether FIPS mode is enforced. SessionType asks SystemMetrics whether the
 * session is remote, then reads the client protocol through WTSQuerySessionInformation; for RDP it
 * also searches the session's processes to tell a remote application from a full desktop.
 * SessionComputerName combines SessionType with a per-user or machine-wide registry opt-in. Every
 * WTS query goes through Query<T>, which turns a failed call into a fixed default, and
 * IsFipsEnabled caches its first answer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace PELMEDEX.IceLib.Internal
{
    static class EnvironmentUtilities
    {
        /// <summary>
        /// Compared, ignoring case and extension, against the names of processes in the current
        /// session; a match makes an RDP session count as a remote application.
        /// </summary>
        const string _RemoteApplicationParentProcessName = "rdpshell";
        /// <summary>
        /// This subkey is read first under HKEY_CURRENT_USER and, if no usable value is found
        /// there, under HKEY_LOCAL_MACHINE.
        /// </summary>
        const string _UseLocalWorkstationKey = @"SOFTWARE\Interactive Intelligence\CommonApplication";
        const string _UseLocalWorkstationName = "UseLocalWorkstationNameForRemoteDesktop";

        /// <summary>
        /// Null until IsFipsEnabled first completes; after that it holds the answer for the life of
        /// the process, including a false that came from a failed check.
        /// </summary>
        private static bool? _IsFipsEnabled;

        /// <summary>
        /// Turns a WTS-allocated native buffer into a managed value. It must copy out everything it
        /// needs, because Query&lt;T&gt; frees the buffer as soon as it returns.
        /// </summary>
        private delegate T BufferReader<T>(IntPtr placeToRead);

        /// <summary>
        /// These numbers are not WTS protocol codes: protocol 1 (ICA) maps to TerminalServices = 2,
        /// so the two sets of numbers cannot be cast to each other.
        /// </summary>
        public enum TerminalServicesSessionType
        {
            Console = 0,
            RemoteDesktop = 1,
            TerminalServices = 2
        }

        /// <summary>
        /// TerminalServices sessions always report the client name. Console and RemoteDesktop
        /// sessions report the client name only when the registry opt-in is set, and the local
        /// machine name otherwise, so the opt-in applies to Console sessions as well.
        /// </summary>
        public static string SessionComputerName
        {
            get
            {
                var sessionType = SessionType;
                string name;
                switch (sessionType)
                {
                    case TerminalServicesSessionType.TerminalServices:
                        name = TerminalServicesClientName;
                        break;
                    case TerminalServicesSessionType.Console:
                    case TerminalServicesSessionType.RemoteDesktop:
                    default:
                        if (ShouldUseLocalWorkstationMachineName())
                        {
                            name = TerminalServicesClientName;
                            TraceTopics.SystemInfo.note("Setting to use Local Workstation's MachineName for RemoteDesktop connections was set.");
                        }
                        else
                        {
                            name = Environment.MachineName;
                        }
                        break;
                }
                TraceTopics.SystemInfo.note(@"Retrieving the name of the computer/remote client: SessionComputerName = '{}' because SessionType='{}'", name, sessionType);
                return name;
            }
        }

        /// <summary>
        /// Nothing is cached here: every read repeats the WTS query and, for RDP, a full process
        /// enumeration.
        /// </summary>
        public static TerminalServicesSessionType SessionType
        {
            get
            {
                using (TraceTopics.SystemInfo.scope("Determining SessionType"))
                {
                    if (!SystemMetrics.IsRemoteSession)
                    {
                        TraceTopics.SystemInfo.verbose("Not a remote session, so it's definitely Console");
                        return TerminalServicesSessionType.Console;
                    }

                    // A failed query returns -1, which falls to the default branch, so a remote
                    // session whose protocol cannot be read counts as TerminalServices.
                    switch (TerminalServicesClientProtocolType)
                    {
                        case 0:
                            TraceTopics.SystemInfo.verbose("WTS protocol is console, so Console.");
                            return TerminalServicesSessionType.Console;
                        case 1:
                            TraceTopics.SystemInfo.verbose("WTS protocol is ICA, assuming Citrix/TerminalServices.");
                            return TerminalServicesSessionType.TerminalServices;
                        case 2:
                            // For example, protocol 2 with a process named rdpshell in this
                            // session gives TerminalServices; without such a process it gives
                            // RemoteDesktop.
                            if (FindProcessNameInSession(TerminalServicesSessionId, _RemoteApplicationParentProcessName))
                            {
                                TraceTopics.SystemInfo.verbose("WTS protocol is RDP, but the application is running as a Remote Application, assuming TerminalServices.");
                                return TerminalServicesSessionType.TerminalServices;
                            }

                            TraceTopics.SystemInfo.verbose("WTS protocol is RDP, and application is not running as a Remote Application, assuming RemoteDesktop.");
                            return TerminalServicesSessionType.RemoteDesktop;
                        default:
                            // Assume TS
                            TraceTopics.SystemInfo.verbose("Default handler, assuming TerminalServices");
                            return TerminalServicesSessionType.TerminalServices;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when BCrypt reports FIPS mode and a disallowed MD5 hash actually
        /// throws. An exception from the MD5 check other than InvalidOperationException escapes,
        /// and then nothing is cached.
        /// </summary>
        public static bool IsFipsEnabled
        {
            get
            {
                if (_IsFipsEnabled != null)
                    return _IsFipsEnabled.Value;

                // By default not in FIPS mode.
                var fipsEnabled = false;

                // If the API returns an error, then just return the current
                // state.
                // Where bcrypt is missing (as under Mono), the call fails like an API error and
                // the default stands, as Query<T> does for terminal services.
                uint fipsStatus;
                try
                {
                    fipsStatus = NativeMethods.BCryptGetFipsAlgorithmMode(out fipsEnabled);
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    fipsStatus = 1U;
                }
                if (fipsStatus != 0U)
                {
                    TraceTopics.SystemInfo.warning(@"Attempted to check FIPS mode, but was not able to, assuming disabled.");
                }
                else
                {
                    // If fipsEnabled == true, then it might not be enforced.
                    // Try to perform a cryptographic operation that isn't allowed in
                    // FIPS mode. For example, creating an instance of the MD5CryptoServiceProvider
                    // will never throw an exception. Calling ComputeHash() will throw an
                    // InvalidOperationException if the enforceFIPSPolicy setting is set to true.
                    // This will work on .NET 2.0+ as well.
                    if (fipsEnabled)
                    {
                        try
                        {
                            var md5CryptoServiceProvider = new MD5CryptoServiceProvider();
                            md5CryptoServiceProvider.ComputeHash(_FipsHashCheckBytes);
                            fipsEnabled = false;
                            TraceTopics.SystemInfo.verbose("FIPS mode is enabled; however, the enforceFIPSPolicy setting is set to false.  We will report FIPS as disabled.");
                        }
                        catch (InvalidOperationException)
                        {
                            // an exception was thrown, FIPS is enabled and enforced.
                            // fipsEnabled already equals true, do nothing.
                        }
                    }

                    TraceTopics.SystemInfo.verbose(@"FIPS mode is {}.", (fipsEnabled ? "enabled" : "disabled"));
                }

                // The value is cached without a lock, so concurrent first reads may each run the
                // check before one of them stores the result.
                _IsFipsEnabled = fipsEnabled;
                return fipsEnabled;
            }
        }

        /// <summary>
        /// Enumerates every process on the machine, skips those in other sessions, and returns true
        /// at the first name that equals processName ignoring case after the extension is removed;
        /// otherwise returns false.
        /// </summary>
        static bool FindProcessNameInSession(int sessionId, string processName)
        {
            var foundProcessInSession = false;
            TraceTopics.SystemInfo.verbose("Searching the process list for a process named '{}' within session '{}'.", processName, sessionId);
            var processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                if (process.SessionId != sessionId)
                {
                    continue;
                }

                var name = Path.GetFileNameWithoutExtension(process.ProcessName);
                if (string.Compare(name, processName, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    continue;
                }

                foundProcessInSession = true;
                break;
            }
            return foundProcessInSession;
        }

        /// <summary>
        /// Only the value 1 means yes. A user value that exists and converts to an integer decides
        /// the result even when it is 0, so HKLM is consulted only when that is not the case. For
        /// example, HKCU = 0 with HKLM = 1 gives false, while a missing or non-numeric HKCU value
        /// with HKLM = 1 gives true.
        /// </summary>
        static bool ShouldUseLocalWorkstationMachineName()
        {
            var useLocalWorkstation = false;
            var keyFound = false;
            try
            {
                // First grab the logged in account's registry
                var userRegistryKey = Registry.CurrentUser.OpenSubKey(_UseLocalWorkstationKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (userRegistryKey != null)
                {
                    var useLocalWorkstationValue = userRegistryKey.GetValue(_UseLocalWorkstationName);
                    if (useLocalWorkstationValue != null)
                    {
                        // A DWORD or a numeric string such as "1" converts. Text such as "yes"
                        // throws FormatException, which is logged and leaves keyFound false, so
                        // the machine value is tried next.
                        var workstationValue = Convert.ChangeType(useLocalWorkstationValue, TypeCode.Int32);
                        if (workstationValue != null)
                        {
                            keyFound = true;
                            useLocalWorkstation = ((int)workstationValue == 1);
                        }
                    }
                }

            }
            catch (SecurityException ex)
            {
                TraceTopics.SystemInfo.exception(ex, "Unable to gain read access to the logged in user's registry, does the user have access?");
            }
            catch (FormatException ex)
            {
                TraceTopics.SystemInfo.exception(ex, "Unable to convert the {} value from the user's registry, value is not of the correct DWORD type.", _UseLocalWorkstationName);
            }
            catch (Exception ex)
            {
                TraceTopics.SystemInfo.exception(ex);
            }

            try
            {
                // If a user specific key wasn't found, try local machine
                if (!keyFound)
                {
                    var localMachineRegistryKey = Registry.LocalMachine.OpenSubKey(_UseLocalWorkstationKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (localMachineRegistryKey != null)
                    {
                        var useLocalWorkstationValue = localMachineRegistryKey.GetValue(_UseLocalWorkstationName);
                        if (useLocalWorkstationValue != null)
                        {
                            var workstationValue = Convert.ChangeType(useLocalWorkstationValue, TypeCode.Int32);
                            if (workstationValue != null)
                            {
                                useLocalWorkstation = ((int)workstationValue == 1);
                            }
                        }
                    }
                }
            }
            catch (SecurityException ex)
            {
                TraceTopics.SystemInfo.exception(ex, "Unable to gain read access to the local machine's registry, does the user have access?");
            }
            catch (FormatException ex)
            {
                TraceTopics.SystemInfo.exception(ex, "Unable to convert the {} value from the local machine's registry, value is not of the correct DWORD type.", _UseLocalWorkstationName);
            }
            catch (Exception ex)
            {
                TraceTopics.SystemInfo.exception(ex);
            }

            return useLocalWorkstation;
        }

        /// <summary>
        /// Any bytes would do here; only whether hashing them throws matters.
        /// </summary>
        static readonly byte[] _FipsHashCheckBytes = Encoding.UTF8.GetBytes("FIPS");

        /// <summary>
        /// Read as an ANSI string, and the empty string when the query fails.
        /// </summary>
        static string TerminalServicesClientName
        {
            get
            {
                return QueryString(NativeMethods.WTS_INFO_CLASS.WTSClientName);
            }
        }

        /// <summary>
        /// Read as a 16-bit value, and -1 when the query fails.
        /// </summary>
        static int TerminalServicesClientProtocolType
        {
            get
            {
                return QueryInt16(NativeMethods.WTS_INFO_CLASS.WTSClientProtocolType);
            }
        }

        static int TerminalServicesSessionId
        {
            get
            {
                return QueryInt32(NativeMethods.WTS_INFO_CLASS.WTSSessionId);
            }
        }

        static string QueryString(NativeMethods.WTS_INFO_CLASS infoToQuery)
        {
            return Query(infoToQuery, Marshal.PtrToStringAnsi, String.Empty);
        }

        static int QueryInt16(NativeMethods.WTS_INFO_CLASS infoToQuery)
        {
            return Query(infoToQuery, ptr => Marshal.ReadInt16(ptr), -1);
        }

        static int QueryInt32(NativeMethods.WTS_INFO_CLASS infoToQuery)
        {
            return Query(infoToQuery, Marshal.ReadInt32, -1);
        }

        /// <summary>
        /// Queries the current session on the current server. The reader runs before the finally
        /// block frees the buffer, so the value it returns has already been copied out. A false
        /// return, DllNotFoundException or MissingMemberException yields defaultValue, and
        /// WTSFreeMemory is called even when the query failed and the buffer is still IntPtr.Zero.
        /// </summary>
        static T Query<T>(NativeMethods.WTS_INFO_CLASS infoToQuery, BufferReader<T> bufferReader, T defaultValue)
        {
            try
            {
                var buffer = IntPtr.Zero;

                try
                {
                    uint bytesReturned;
                    if (NativeMethods.WTSQuerySessionInformation(NativeMethods.WTS_CURRENT_SERVER_HANDLE, NativeMethods.WTS_CURRENT_SESSION, infoToQuery, out buffer, out bytesReturned))
                    {
                        return bufferReader(buffer);
                    }
                }
                finally
                {
                    NativeMethods.WTSFreeMemory(buffer);
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (MissingMemberException)
            {
            }

            return defaultValue;
        }
    }
}
