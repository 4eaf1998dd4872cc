using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Contains the most common, useful station settings, most notably, the name of the workstation.
	/// </summary>
	public class WorkstationSettings : StationSettings
	{
		private const string _StationParameter = "station";

		/// <summary>
		/// Defaults to the computer name of the current session.
		/// </summary>
		private string _Workstation = PELMEDEX.IceLib.Internal.EnvironmentUtilities.SessionComputerName;

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public WorkstationSettings()
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="WorkstationSettings"/> class with the specified parameters.
		/// </summary>
		/// <param name="workstation">
		/// The name of the workstation.
		/// </param>
		/// <param name="supportedMedia">
		/// The media the server can use to communicate with the client.
		/// </param>
		public WorkstationSettings(string workstation, SupportedMedia supportedMedia)
			: base(supportedMedia)
		{
			Guard.ArgumentNotNull(workstation, "workstation");
			Guard.ArgumentIsValidEnumValue<SupportedMedia>(supportedMedia, "supportedMedia");

			_Workstation = workstation;
		}

		private WorkstationSettings(WorkstationSettings copy)
			: base(copy.SupportedMedia)
		{
			_Workstation = copy.Workstation;
			this.InternalPersistStationLogin = copy.InternalPersistStationLogin;
			this.StationConnectionMode = copy.StationConnectionMode;
		}
		
		internal WorkstationSettings(IDictionary<string, string> parameters)
			: base(parameters)
		{
			// A missing station parameter throws ArgumentException, which aborts loading the whole
			// StoredCredentials.
			if (!parameters.TryGetValue(_StationParameter, out _Workstation))
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// The station ID defined as the same value of Workstation.
		/// </summary>
		public override string StationId
		{
			get
			{
				return Workstation;
			}
		}

		/// <summary>
		/// Gets or sets the workstation name.
		/// </summary>
		public string Workstation
		{
			get
			{
				return _Workstation;
			}
			set
			{
				// Null becomes empty, whereas the public constructor rejects null outright.
				_Workstation = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets whether to persist the station as logged in or logged out.
		/// If true, the station will also be logged out when the bridge
		/// session ends.
		/// </summary>
		public bool PersistStationLogin
		{
			get
			{
				return InternalPersistStationLogin;
			}
			set
			{
				InternalPersistStationLogin = value;
			}
		}

		/// <summary>
		/// Copies the station information in a new object.
		/// </summary>
		/// <returns>
		/// A copy of the <see cref="StationSettings"/>.
		/// </returns>
		public override StationSettings Clone()
		{
			return new WorkstationSettings(this);
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"[{0}: Workstation={1}, SupportedMedia={2}]",
				GetType().Name,
				this.Workstation,
				this.SupportedMedia);
		}

		internal override bool SetParameters(IDictionary<string, string> parameters)
		{
			// Base parameters are written first, so the station key set here wins if the base also
			// writes it.
			base.SetParameters(parameters);

			parameters[_StationParameter] = Workstation;

			return true;
		}
	}
}
