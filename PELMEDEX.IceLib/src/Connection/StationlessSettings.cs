/*
 * Extends StationSettings with a proxy-station-for-license value, stored as empty rather than
 * null. The value round-trips through a parameter dictionary under the key
 * "proxystationforlicense": SetParameters writes it and the internal dictionary constructor reads
 * it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    public class StationlessSettings : StationSettings
    {
        private String _ProxyStationForLicense = string.Empty;

        public StationlessSettings()
        {
        }

        internal StationlessSettings(IDictionary<String,String> parameters) : base(parameters)
        {
            // TryGetValue leaves the field null when the key is missing, so it is reset to empty.
            if (!parameters.TryGetValue("proxystationforlicense", out _ProxyStationForLicense))
            {
                _ProxyStationForLicense = string.Empty;
            }
        }

        public StationlessSettings(String proxyStationForLicense)
        {
            _ProxyStationForLicense = String.IsNullOrEmpty(proxyStationForLicense)
                                          ? string.Empty
                                          : proxyStationForLicense;
        }

        /// <summary>
        /// Always reports the session computer name, whatever the base class stores.
        /// </summary>
        public override string StationId
        {
            get { return IceLib.Internal.EnvironmentUtilities.SessionComputerName; }
        }

        public String ProxyStationForLicense
        {
            get { return _ProxyStationForLicense; }
            set { _ProxyStationForLicense = String.IsNullOrEmpty(value) ? string.Empty : value; }
        }

        /// <summary>
        /// Copies only the proxy station and SupportedMedia into the new instance.
        /// </summary>
        public override StationSettings Clone()
        {
            return new StationlessSettings(ProxyStationForLicense)
                       {
                           SupportedMedia = SupportedMedia
                       };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                                 "[{0}: SupportedMedia={1}, ProxyStationForLicense={2}]",
                                 GetType().Name, SupportedMedia,
                                 ProxyStationForLicense);
        }

        /// <summary>
        /// Writes the key after the base entries, so it overwrites any earlier value, and returns
        /// true whatever the base call returns.
        /// </summary>
        internal override bool SetParameters(IDictionary<String,String> parameters)
        {
            base.SetParameters(parameters);
            parameters["proxystationforlicense"] = ProxyStationForLicense;
            return true;
        }
    }
}
