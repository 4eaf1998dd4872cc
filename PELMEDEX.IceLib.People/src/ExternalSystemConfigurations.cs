/*
 * Holds external system configurations keyed by system name without regard to case. An instance is
 * built either by deserializing an XML document or by copying entries into an empty instance. Each
 * configuration carries only its system name, and the copy constructors put that name into a new
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People {
	public class ExternalSystemConfiguration {
		internal ExternalSystemConfiguration(XmlExternalSystemConfiguration src)
			: this(src.SystemName) { }
		internal ExternalSystemConfiguration(ExternalSystemConfiguration src)
			: this(src.SystemName) { }
		internal ExternalSystemConfiguration(string systemName) {
			SystemName = systemName;
		}

		public string SystemName { get; private set; }
	}

	public class ExternalSystemConfigurations : IEnumerable<KeyValuePair<string, ExternalSystemConfiguration>> {
		#region Private Fields
		/// <summary>
		/// Keys compare with OrdinalIgnoreCase, so names that differ only in case are one entry,
		/// and Add throws ArgumentException on such a duplicate.
		/// </summary>
		private readonly Dictionary<string, ExternalSystemConfiguration> _ExternalSystemConfigurations = new Dictionary<string, ExternalSystemConfiguration>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// A single static serializer is shared by every instance for parsing.
		/// </summary>
		private static readonly XmlSerializer _ExSysSerializer = new XmlExternalSystemConfigurationsSerializer();
		#endregion

		#region Constructors and Initializers
		/// <see href="internal" />
		internal ExternalSystemConfigurations(string xml) {
			Guard.ArgumentNotNullOrEmptyString(xml, "xml");

			// Strongly typed DotNet XML serialization of the XML passed in.
			var sysSettings = (XmlExternalSystemConfigurations)_ExSysSerializer.Deserialize(new StringReader(xml));

			// Each entry is keyed by its deserialized system name; a repeated name aborts
			// construction with the exception from Add.
			foreach (var sys in sysSettings.Systems) {
				var addedSys = new ExternalSystemConfiguration(sys);
				_ExternalSystemConfigurations.Add(addedSys.SystemName, addedSys);
			}
		}

		/// <see href="internal" />
		internal ExternalSystemConfigurations() {
		}

		/// <see href="internal" />
		internal ExternalSystemConfigurations Clone() {
			// Each entry is copied into a new ExternalSystemConfiguration under its existing key,
			// so the clone shares no configuration objects with this instance.
			var cloned = new ExternalSystemConfigurations();

			foreach (KeyValuePair<string, ExternalSystemConfiguration> pair in _ExternalSystemConfigurations) {
				var clonedSystem = new ExternalSystemConfiguration(pair.Value);
				cloned.AddSystem(pair.Key, clonedSystem);
			}
			return cloned;
		}

		/// <see href="internal" />
		internal void AddSystem(string systemName, ExternalSystemConfiguration system) {
			_ExternalSystemConfigurations.Add(systemName, system);
		}
		#endregion

		#region Getters
		/// <see cref="IEnumerable{T}" />
		public IEnumerator<KeyValuePair<string, ExternalSystemConfiguration>> GetEnumerator() {
			foreach (KeyValuePair<string, ExternalSystemConfiguration> pair in _ExternalSystemConfigurations) {
				yield return new KeyValuePair<string, ExternalSystemConfiguration>(pair.Key, pair.Value);
			}
		}
		/// <see cref="IEnumerable" />
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public ExternalSystemConfiguration this[string systemName] {
			get {
				lock (_ExternalSystemConfigurations) {
					if (_ExternalSystemConfigurations == null) return null;

					// An unknown name yields null rather than an exception.
					return _ExternalSystemConfigurations.TryGetValue(systemName, out ExternalSystemConfiguration i) ? i : null;
				}
			}
		}
		#endregion
	}
}
