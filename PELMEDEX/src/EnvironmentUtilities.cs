using System;

namespace PELMEDEX
{
    /// <summary>
    /// Provides some convenience methods/properties for determining the current environment/platform.
    /// </summary>
    public static class EnvironmentUtilities
    {
        /// <summary>
        /// These are the Windows NT version numbers: 6.0 for Vista, 6.1 for 7 and 6.2 for 8. Later
        /// releases compare as greater than or equal.
        /// </summary>
        private static readonly Version WindowsVista = new Version(6, 0);
        private static readonly Version Windows7 = new Version(6, 1);
        private static readonly Version Windows8 = new Version(6, 2);

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Eight. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <returns>Whether or not the current environment OS is at least Windows Eight.</returns>
        public static bool IsWindowsEightOrHigher()
        {
            // Environment.OSVersion is what the runtime reports for this process. Without an
            // application manifest, Windows 8.1 and later may report 6.2, which still passes this
            // check.
            return IsWindowsEightOrHigher(Environment.OSVersion);
        }

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Eight. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <param name="operatingSystem"></param>
        /// <returns>Whether or not the current environment OS is at least Windows Eight.</returns>
        public static bool IsWindowsEightOrHigher(OperatingSystem operatingSystem)
        {
            // Passing an OperatingSystem in lets callers and tests check versions other than the
            // current machine's.
            return IsWindowsNTVersionOrHigher(operatingSystem, Windows8);
        }

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Seven. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <returns>Whether or not the current environment OS is at least Windows Seven.</returns>
        public static bool IsWindowsSevenOrHigher()
        {
            return IsWindowsSevenOrHigher(Environment.OSVersion);
        }

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Seven. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <returns>Whether or not the current environment OS is at least Windows Seven.</returns>
        public static bool IsWindowsSevenOrHigher(OperatingSystem operatingSystem)
        {
            return IsWindowsNTVersionOrHigher(operatingSystem, Windows7);
        }

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Vista. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <returns>Whether or not the current environment OS is at least Windows Vista.</returns>
        public static bool IsWindowsVistaOrHigher()
        {
            return IsWindowsVistaOrHigher(Environment.OSVersion);
        }

        /// <summary>
        /// Gets whether or not the environment OS is at least Windows Vista. A check of the OperatingSystem value,
        /// as well as the Version value is performed.
        /// </summary>
        /// <returns>Whether or not the current environment OS is at least Windows Vista.</returns>
        public static bool IsWindowsVistaOrHigher(OperatingSystem operatingSystem)
        {
            return IsWindowsNTVersionOrHigher(operatingSystem, WindowsVista);
        }

        private static bool IsWindowsNTVersionOrHigher(OperatingSystem operatingSystem, Version version)
        {
            // Any platform other than Win32NT returns false, whatever its version number. A null
            // operatingSystem throws.
            if (operatingSystem.Platform != PlatformID.Win32NT)
                return false;

            // Version compares component by component, and unset parts count as lower. For
            // example, 6.1.7601 is greater than or equal to 6.1, so it passes the Windows 7 check.
            return operatingSystem.Version >= version;
        }
    }
}
