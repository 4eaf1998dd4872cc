using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Connection.Internal;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// The object containing credentials that can be saved and loaded in order to connect to Interaction Center.
	/// </summary>
	public sealed class StoredCredentials
	{
		/// <summary>
		/// These element and attribute names are shared by AddXml and the XML constructor. Renaming
		/// one breaks reading files that were written earlier.
		/// </summary>
		private const string _XmlAppName = "application";
		private const string _XmlUpdated = "updated";
		private const string _XmlPersistPassword = "haspassword";
		private const string _XmlParameter = "parameter";
		private const string _XmlParamName = "name";
		private const string _XmlParamType = "type";
		private const string _XmlSessionSettings = "SessionSettings";
		private const string _XmlHostSettings = "HostSettings";
		private const string _XmlAuthSettings = "AuthSettings";
		private const string _XmlStationSettngs = "StationSettings";
		private const string _XmlLocalCustomSettings = "LocalCustomSettings";
		private static readonly string _XmlParamMachineNameExplicitlySet = "machinenameexplicitlyset";
		
		internal static readonly string _XmlRoot = "StoredCredentials";

		private string _ApplicationName;
		/// <summary>
		/// Defaults to the construction time. The XML constructor overwrites it only when an
		/// "updated" attribute is present.
		/// </summary>
		private DateTime _Updated = DateTime.Now;
		private SessionSettings _SessionSettings;
		private HostSettings _HostSettings;
		private AuthSettings _AuthSettings;
		private StationSettings _StationSettings;
		private bool _HasPersistedPassword;
		private bool _MachineNameExplicitlySet;
		private readonly Dictionary<string, string> _LocalCustomSettings = new Dictionary<string, string>();

		/// <summary>
		/// Constructs a stored credentials class.
		/// </summary>
		public StoredCredentials()
		{
			// The application name comes from a fresh SessionSettings. Host settings stay null
			// until they are assigned.
			_SessionSettings = new SessionSettings();
			_ApplicationName = _SessionSettings.ApplicationName;

			_HostSettings = null;
			_AuthSettings = new WindowsAuthSettings();
			_StationSettings = new StationlessSettings();
			_HasPersistedPassword = false;
		}

		/// <summary>
		/// Constructs a stored credentials for the given application name and session.
		/// </summary>
		/// <param name="applicationName">
		/// The name of the application.
		/// </param>
		/// <param name="session">
		/// The session to create stored credentials for.
		/// </param>
		/// <param name="persistPassword">
		/// True to persist the plain password; false otherwise.
		/// </param>
		public StoredCredentials(string applicationName, Session session, bool persistPassword)
		{
			Guard.ArgumentNotNull(applicationName, "applicationName");
			Guard.ArgumentNotNull(session, "session");

			Initialize(
				applicationName,
				session.GetSessionSettings(),
				session.GetHostSettings(),
				session.GetAuthSettings(),
				session.GetStationSettings(),
				persistPassword,
				null);
		}

		/// <summary>
		/// Constructs a stored credentials for the given application name and session.
		/// </summary>
		/// <param name="applicationName">
		/// The name of the application.
		/// </param>
		/// <param name="sessionSettings">
		/// Settings for connecting to the I3 server.
		/// </param>
		/// <param name="hostSettings">
		/// Settings for connecting to I3 services.
		/// </param>
		/// <param name="authSettings">
		/// Settings for authenticating the session.
		/// </param>
		/// <param name="stationSettings">
		/// Settings for prepping the session (such as station ID and supported media).
		/// </param>
		/// <param name="persistPassword">
		/// True to persist the plain password; false otherwise.
		/// </param>
		public StoredCredentials(string applicationName, SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, bool persistPassword)
		{
			Guard.ArgumentNotNull(applicationName, "applicationName");
			Guard.ArgumentNotNull(sessionSettings, "sessionSettings");
			Guard.ArgumentNotNull(hostSettings, "hostSettings");
			Guard.ArgumentNotNull(authSettings, "authSettings");
			Guard.ArgumentNotNull(stationSettings, "stationSettings");

			Initialize(applicationName, sessionSettings, hostSettings, authSettings, stationSettings, persistPassword, null);
		}

		/// <summary>
		/// Constructs a stored credentials for the given application name and session.
		/// </summary>
		/// <param name="applicationName">
		/// The name of the application.
		/// </param>
		/// <param name="sessionSettings">
		/// Settings for connecting to the I3 server.
		/// </param>
		/// <param name="hostSettings">
		/// Settings for connecting to I3 services.
		/// </param>
		/// <param name="authSettings">
		/// Settings for authenticating the session.
		/// </param>
		/// <param name="stationSettings">
		/// Settings for prepping the session (such as station ID and supported media).
		/// </param>
		/// <param name="persistPassword">
		/// True to persist the plain password; false otherwise.
		/// </param>
		/// <param name="localCustomSettings">
		/// Settings (in addition to session's standard settings) to persist (in memory only) as long as these very credentials are kept active.
		/// These settings are passed to <see cref="Session.Connect(Endpoint)"/>.
		/// </param>
		public StoredCredentials(string applicationName, SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, bool persistPassword, IDictionary<string, string> localCustomSettings)
		{
			Guard.ArgumentNotNull(applicationName, "applicationName");
			Guard.ArgumentNotNull(sessionSettings, "sessionSettings");
			Guard.ArgumentNotNull(hostSettings, "hostSettings");
			Guard.ArgumentNotNull(authSettings, "authSettings");
			Guard.ArgumentNotNull(stationSettings, "stationSettings");
			Guard.ArgumentNotNull(localCustomSettings, "localCustomSettings");

			Initialize(applicationName, sessionSettings, hostSettings, authSettings, stationSettings, persistPassword, localCustomSettings);
		}

		/// <summary>
		/// A null localCustomSettings leaves the existing dictionary untouched. A duplicate key in
		/// the enumerable makes Add throw.
		/// </summary>
		private void Initialize(string applicationName, SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, bool persistPassword, IEnumerable<KeyValuePair<string, string>> localCustomSettings)
		{
			_ApplicationName = applicationName;
			_SessionSettings = sessionSettings;
			_HostSettings = hostSettings;
			_AuthSettings = authSettings;
			_StationSettings = stationSettings;
			_HasPersistedPassword = persistPassword;

			if (localCustomSettings != null)
			{
				_LocalCustomSettings.Clear();
				foreach (KeyValuePair<string, string> nextPair in localCustomSettings)
				{
					_LocalCustomSettings.Add(nextPair.Key, nextPair.Value);
				}
			}
		}

		/// <summary>
		/// Attributes with unrecognised names are ignored. Each child element is either the
		/// LocalCustomSettings element or a settings element whose "type" attribute names the class
		/// to construct.
		/// </summary>
		internal StoredCredentials(XmlNode xml)
		{
			// Handle attributes
			foreach (XmlAttribute attr in xml.Attributes)
			{
				if (_XmlAppName == attr.Name)
				{
					_ApplicationName = attr.Value;
				}
				if (_XmlUpdated == attr.Name)
				{
					// An unparseable timestamp becomes a DateTime of zero ticks instead of failing
					// the load.
					if (!DateTime.TryParse(attr.Value, out _Updated))
					{
						_Updated = new DateTime(0);
					}
				}
				if (_XmlPersistPassword == attr.Name)
				{
					// TryParse already yields false on failure, so a malformed value reads as no
					// persisted password.
					if (!Boolean.TryParse(attr.Value, out _HasPersistedPassword))
					{
						_HasPersistedPassword = false;
					}
				}
			}

			// Handle nodes
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			string typeName;
			Type settingType;
			object[] args;
			object settings;

			// The parameters dictionary is reused for every child element and cleared first, so no
			// values carry over between elements.
			foreach (XmlNode xmlSettings in xml.SelectNodes("child::*"))
			{
				parameters.Clear();
				foreach (XmlNode param in xmlSettings.SelectNodes("child::parameter"))
				{
					// Every parameter element needs a "name" attribute, or GetNamedItem returns
					// null and this throws. A repeated name keeps the last value.
					parameters[param.Attributes.GetNamedItem(_XmlParamName).Value] = param.InnerText;
				}

				// Handled before the type lookup, because this element's type attribute names a
				// Dictionary, not a settings class.
				if (_XmlLocalCustomSettings == xmlSettings.Name)
				{
					_LocalCustomSettings.Clear();
					foreach (KeyValuePair<string, string> pair in parameters)
					{
						_LocalCustomSettings.Add(pair.Key, pair.Value);
					}
					continue;
				}
				
				typeName = xmlSettings.Attributes.GetNamedItem(_XmlParamType).Value;
				// Throws when the type cannot be resolved. The name is written as FullName without
				// an assembly, so only types visible to Type.GetType that way load.
				settingType = Type.GetType(typeName, true);
				// Restricts construction to the four settings families, so the XML cannot
				// instantiate arbitrary types.
				if (!IsSettingsType(settingType))
				{
					ArgumentException typeException = new ArgumentException(
						String.Format("Unexpected settings type in stored credentials: {0}", typeName));
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(typeException, "Loading stored credentials failed for application: {}", _ApplicationName);
					throw typeException;
				}
				args = new object[1];
				args[0] = parameters;

				try
				{
					// Calls a constructor taking the parameter dictionary. NonPublic is needed
					// because these constructors are internal, for example
					// WorkstationSettings(IDictionary).
					settings = Activator.CreateInstance(
						settingType, BindingFlags.Instance | BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.NonPublic,
						null, args, null);
				}
				catch (Exception e)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(e, "Loading stored credentials failed for application: {}", _ApplicationName);
					throw;
				}

				if (settings is SessionSettings)
				{
					// Net rule: when the attribute is present, the stored name is kept only if it
					// was explicitly set and is not the default. When the attribute is absent, the
					// name is reset only if it is the default.
					bool machineNameInStoreAndExplicitlySet = false;

					string machineNameExplicitlySet = xmlSettings.Attributes[_XmlParamMachineNameExplicitlySet] != null
						? xmlSettings.Attributes[_XmlParamMachineNameExplicitlySet].Value
						: null;

					if (machineNameExplicitlySet != null)
					{
						machineNameInStoreAndExplicitlySet = true;
						// A malformed value leaves _MachineNameExplicitlySet false, so the name is
						// reset.
						Boolean.TryParse(machineNameExplicitlySet, out _MachineNameExplicitlySet);
					}

					_SessionSettings = settings as SessionSettings;

					if (machineNameInStoreAndExplicitlySet)
					{
						if (!_MachineNameExplicitlySet || (_MachineNameExplicitlySet && _SessionSettings.IsMachineNameDefault()))
						{
							_SessionSettings.ResetMachineName();
						}
					}
					else if (_SessionSettings.IsMachineNameDefault())
					{
						_SessionSettings.ResetMachineName();
					}
				}
				else if (settings is HostSettings)
				{
					_HostSettings = settings as HostSettings;
				}
				else if (settings is AuthSettings)
				{
					_AuthSettings = settings as AuthSettings;
					// Marks the auth settings as restored and passes the password flag read from
					// the root attributes. This relies on attributes being parsed before child
					// elements.
					_AuthSettings.LoadedFromStoredCredentials = true;
					_AuthSettings.HasPersistedPassword = _HasPersistedPassword;
				}
				else if (settings is StationSettings)
				{
					_StationSettings = settings as StationSettings;
				}
				else
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.verbose("Processed unhandled type while loading from XML: {0}", settings.GetType().Name);
				}
			}
		}

		/// <summary>
		/// Matches subclasses too, such as WindowsAuthSettings for AuthSettings.
		/// </summary>
		private static bool IsSettingsType(Type settingType)
		{
			return typeof(SessionSettings).IsAssignableFrom(settingType)
				|| typeof(HostSettings).IsAssignableFrom(settingType)
				|| typeof(AuthSettings).IsAssignableFrom(settingType)
				|| typeof(StationSettings).IsAssignableFrom(settingType);
		}

		/// <summary>
		/// Gets or sets the <see cref="SessionSettings"/> object containing the client session
		/// settings for the stored credentials.
		/// </summary>
		public SessionSettings SessionSettings
		{
			get
			{
				return _SessionSettings;
			}
			set
			{
				try
				{
					// Null values are traced and rethrown, so these properties never hold null
					// after the setter runs.
					Guard.ArgumentNotNull(value, "value");

					_SessionSettings = value;
				}
				catch (Exception ex)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="HostSettings"/> object containing the Interaction Center
		/// server host settings for the stored credentials.
		/// </summary>
		public HostSettings HostSettings
		{
			get
			{
				return _HostSettings;
			}
			set
			{
				try
				{
					Guard.ArgumentNotNull(value, "value");

					_HostSettings = value;
				}
				catch (Exception ex)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}


	/// <summary>
		/// Gets or sets the <see cref="AuthSettings"/> object containing the client session
		/// authentication settings for the stored credentials.
		/// </summary>
		public AuthSettings AuthSettings
		{
			get
			{
				return _AuthSettings;
			}
			set
			{
				try
				{
					Guard.ArgumentNotNull(value, "value");

					_AuthSettings = value;
				}
				catch (Exception ex)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}


		/// <summary>
		/// Gets or sets the <see cref="StationSettings"/> object containing the client session
		/// station settings for the stored credentials.
		/// </summary>
		public StationSettings StationSettings
		{
			get
			{
				return _StationSettings;
			}
			set
			{
				try
				{
					Guard.ArgumentNotNull(value, "value");

					_StationSettings = value;
				}
				catch (Exception ex)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets or sets the Application name for the stored credentials.
		/// </summary>
		public String ApplicationName
		{
			get
			{
				return _ApplicationName;
			}
			set
			{
				try
				{
					Guard.ArgumentNotNull(value, "value");

					_ApplicationName = value;
				}
				catch (Exception ex)
				{
					PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="PELMEDEX.IceLib.Connection.Session">Session</see> last updated timestamp for the stored credentials.
		/// </summary>
		public DateTime Updated
		{
			get
			{
				return _Updated;
			}
			internal set
			{
				_Updated = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the stored credentials have a persisted password/pass-code.
		/// </summary>
		public Boolean HasPersistedPassword
		{
			get
			{
				return _HasPersistedPassword;
			}
			set
			{
				_HasPersistedPassword = value;
			}
		}

		/// <summary>
		/// These settings are passed to <see cref="Session.Connect(Endpoint)"/> when the current credentials of this
		/// object are used to conect.
		/// </summary>
		public IDictionary<string, string> LocalCustomSettings
		{
			get { return _LocalCustomSettings; }
		}

		/// <summary>
		/// Overrides the normal ToString to list the application name, the timestamp and all contained settings.
		/// </summary>
		/// <returns>
        /// The string representation of this class.
        /// </returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("StoredCredential{0}", Environment.NewLine);
			sb.AppendFormat("ApplicationName={0}{1}", _ApplicationName, Environment.NewLine);
			sb.AppendFormat("Updated={0}{1}", _Updated, Environment.NewLine);
			sb.AppendFormat("HasPersistedPassword={0}{1}", _HasPersistedPassword, Environment.NewLine);
			sb.AppendFormat("SessionSettings={0}{1}", _SessionSettings, Environment.NewLine);
			sb.AppendFormat("HostSettings={0}{1}", _HostSettings, Environment.NewLine);
			sb.AppendFormat("AuthSettings={0}{1}", _AuthSettings, Environment.NewLine);
			sb.AppendFormat("StationSettings={0}{1}", _StationSettings, Environment.NewLine);
			sb.AppendFormat("LocalCustomSettings={0}", Environment.NewLine);
			foreach (KeyValuePair<string, string> pair in _LocalCustomSettings)
			{
				sb.AppendFormat("\t{0}={1}{2}", pair.Key, pair.Value, Environment.NewLine);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes the root attributes, then the session, host, auth, station and local custom
		/// elements in that order. Any SetParameters returning false throws ApplicationException
		/// partway through.
		/// </summary>
		internal void AddXml(ref XmlElement parentElem)
		{
			// Setup for adding xml
			XmlDocument xmlDoc = parentElem.OwnerDocument;

			// Parent node
			XmlElement storedCredsElem = xmlDoc.CreateElement(_XmlRoot);
			
			// Attributes
			XmlAttribute attr = xmlDoc.CreateAttribute(_XmlAppName);
			attr.Value = ApplicationName;
			storedCredsElem.SetAttributeNode(attr);

			attr = xmlDoc.CreateAttribute(_XmlUpdated);
			// Written with the current culture and parsed the same way on load. A machine with a
			// different culture may read it back as zero ticks.
			attr.Value = Updated.ToString();
			storedCredsElem.SetAttributeNode(attr);

			attr = xmlDoc.CreateAttribute(_XmlPersistPassword);
			attr.Value = this.HasPersistedPassword.ToString();
			storedCredsElem.SetAttributeNode(attr);

			// Used by add settings to add parameters and additional node attributes
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			Dictionary<string, string> additionalAttributes = new Dictionary<string, string>();

			// Session Settings
			if (_SessionSettings.SetParameters(parameters, false))
			{
				// Only the session element carries this attribute. The XML constructor reads it
				// back to decide whether to reset the machine name.
				additionalAttributes[_XmlParamMachineNameExplicitlySet] = _SessionSettings.MachineNameExplicitlySet.ToString();
				AddSettingsXml(ref storedCredsElem, _XmlSessionSettings, _SessionSettings.GetType(), parameters, additionalAttributes);

				// Append setting element to the main element
				parentElem.AppendChild(storedCredsElem);

				// Reset for re-use
				parameters.Clear();
				// Clearing prevents the machinenameexplicitlyset attribute from being written onto
				// later elements.
				additionalAttributes.Clear();
			}
			else
			{
				throw new ApplicationException("SessionSettings.SetParameters()");
			}

			// Host Settings
			if (_HostSettings.SetParameters(parameters))
			{
				AddSettingsXml(ref storedCredsElem, _XmlHostSettings, _HostSettings.GetType(), parameters, additionalAttributes);

				// Append setting element to the main element
				parentElem.AppendChild(storedCredsElem);

				// Reset for re-use
				parameters.Clear();
				additionalAttributes.Clear();
			}
			else
			{
				throw new ApplicationException("HostSettings.SetParameters()");
			}

			// AuthSettings
			if (_AuthSettings.RetrieveInitialParameters(null, parameters,
				(_HasPersistedPassword ? PasswordUsage.SaveToFile : PasswordUsage.None)))
			{
				AddSettingsXml(ref storedCredsElem, _XmlAuthSettings, _AuthSettings.GetType(), parameters, additionalAttributes);

				// Append setting element to the main element
				parentElem.AppendChild(storedCredsElem);

				// Reset for re-use
				parameters.Clear();
				additionalAttributes.Clear();
			}
			else
			{
				throw new ApplicationException("AuthSettings.SetParameters()");
			}

			// StationSettings
			if (_StationSettings.SetParameters(parameters))
			{
				AddSettingsXml(ref storedCredsElem, _XmlStationSettngs, _StationSettings.GetType(), parameters, additionalAttributes);

				// Append setting element to the main element
				parentElem.AppendChild(storedCredsElem);

				// Reset for re-use
				parameters.Clear();
				additionalAttributes.Clear();
			}
			else
			{
				throw new ApplicationException("StationSettings.SetParameters()");
			}

			// The dictionary's type name is written but never used on load, because the
			// constructor recognises this element by its name.
			AddSettingsXml(ref storedCredsElem, _XmlLocalCustomSettings, _LocalCustomSettings.GetType(),
				_LocalCustomSettings, additionalAttributes);
			parentElem.AppendChild(storedCredsElem);
		}

		/// <summary>
		/// Adds a Settings node with proper xml.
		/// </summary>
		/// <param name="storedCredsElem">The element to add to.</param>
		/// <param name="settingsName">The settings name.</param>
		/// <param name="settingsType">The settings type for determining node attributes.</param>
		/// <param name="parameters">The paramters to set programmatically.</param>
		/// <param name="additionalAttributes">The additional attributes added to the root node.</param>
		private static void AddSettingsXml(ref XmlElement storedCredsElem,
			string settingsName, Type settingsType,
			IEnumerable<KeyValuePair<string, string>> parameters, IEnumerable<KeyValuePair<string, string>> additionalAttributes)
		{
			// Setup for adding xml
			XmlDocument xmlDoc = storedCredsElem.OwnerDocument;

			// Settings node
			XmlElement xmlSettings = xmlDoc.CreateElement(settingsName);

			// Attributes
			XmlAttribute attr = xmlDoc.CreateAttribute(_XmlParamType);
			// FullName omits the assembly name; Type.GetType must be able to resolve it when
			// loading.
			attr.Value = settingsType.FullName;
			xmlSettings.SetAttributeNode(attr);

			if (additionalAttributes != null)
			{
				foreach (KeyValuePair<string, string> pair in additionalAttributes)
				{
					attr = xmlDoc.CreateAttribute(pair.Key);
					attr.Value = pair.Value;
					xmlSettings.SetAttributeNode(attr);
				}
			}

			// Child nodes
			XmlElement paramElement;
			// An empty dictionary produces a settings element with no parameter children.
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				paramElement = xmlDoc.CreateElement(_XmlParameter);
				attr = xmlDoc.CreateAttribute(_XmlParamName);
				attr.Value = pair.Key;
				paramElement.SetAttributeNode(attr);
				paramElement.InnerText = pair.Value;
				// Add to parent
				xmlSettings.AppendChild(paramElement);
			}
			// Append to the main stored cred element
			storedCredsElem.AppendChild(xmlSettings);
		}
	}
}
