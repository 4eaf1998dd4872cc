/*
 * Holds the endpoint a connection targets and a flag for ignoring alternate servers, and saves the
 * endpoint to and restores it from a string dictionary. SetParameters writes the host and port,
 * joined by a newline, under the "hostendpoint" key. The internal dictionary constructor splits
 * that value apart again and applies it to the endpoint the field starts with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

#pragma warning disable 1591      // Ignore documentation comments for now...
namespace PELMEDEX.IceLib.Connection
{
    public class HostSettings
    {
        /// <summary>
        /// Starts as the default host and port. The dictionary constructor overwrites this
        /// instance's values rather than building a new endpoint.
        /// </summary>
        private HostEndpoint _HostEndpoint = new HostEndpoint();
        private bool _IgnoreAlternateServerList = false;

        public HostSettings()
        {
        }

        public HostSettings(HostEndpoint hostEndpoint)
        {
            _HostEndpoint = hostEndpoint;
        }

        internal HostSettings(IDictionary<string, string> parameters)
        {
            string str;
            if (parameters.TryGetValue("hostendpoint", out str))
            {
                // The stored form is "host\nport", so "server1\n3952" gives arr[0] = "server1" and
                // arr[1] = "3952". Host is set before Port, so any port parsed out of the host
                // text is then replaced by the stored port.
                string[] arr = parameters["hostendpoint"].Split('\n');
                _HostEndpoint.Host = arr[0];
                _HostEndpoint.Port = Convert.ToInt32(arr[1]);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// If true, use only the host and port in the <see cref="HostSettings"/>, and ignore any 
        /// lists of alternate servers that may be available.
        /// </summary>
        public bool IgnoreAlternateServerList
        {
            get
            {
                return _IgnoreAlternateServerList;
            }

            set
            {
                _IgnoreAlternateServerList = value;
            }
        }

        protected internal bool SetParameters(IDictionary<string, string> parameters)
        {
            // Writes nothing and returns false when there is no endpoint or its host is empty.
            if (this.HostEndpoint != null && !string.IsNullOrEmpty(this.HostEndpoint.Host))
            {
                // The host goes before the newline so that the dictionary constructor finds it in
                // arr[0].
                parameters["hostendpoint"] = _HostEndpoint.Host + '\n' + _HostEndpoint.Port.ToString();
                return true;
            }

            return false;
        }

        public HostEndpoint HostEndpoint
        {
            get
            {
                return _HostEndpoint;
            }

            set
            {
                try
                {
                    // A null value is traced and then rethrown, so the current endpoint stays in
                    // place.
                    Guard.ArgumentNotNull(value, "value");
                    _HostEndpoint = value;
                }
                catch (Exception ex)
                {
                    IceLib.Internal.TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        public HostSettings Clone()
        {
            // The new settings share this endpoint instance, not a copy, so later changes to the
            // endpoint show in both.
            return new HostSettings(this.HostEndpoint)
            {
                _IgnoreAlternateServerList = this._IgnoreAlternateServerList
            };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}: Host={1}, Port={2}]", GetType().Name, this.HostEndpoint.Host, this.HostEndpoint.Port);
        }
    }
}
