using System;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Represents options associated to fax transmission.
	/// </summary>
	public class FaxTransmitOptions : ICloneable
	{
		/// <summary>
		/// Constructs a FaxTransmitOptions with default values set.
		/// The defaults are explained in the corresponding proeprty.
		/// </summary>
		public FaxTransmitOptions()
		{
			
		}

		/// <summary>
		/// Returns a user friendly string representation of FaxTransmitOptions.
		/// </summary>
		/// <returns>A string that contains PageHeader, Retries, RetryDelay, MaxTransmissionRate, DeviceGroup, ResendCoverOnRetry, and StationId.</returns>
		public override string ToString()
		{
			// Uses the current culture, unlike the invariant format in FaxResult and FaxStatus.
			return String.Format("FaxTransmitOptions {{ PageHeader={0}, Retries={1}, RetryDelay={2}, MaxTransmissionRate={3}, DeviceGroup={4}, ResendCoverOnRetry={5}, StationId={6} }}", _PageHeader, _Retries, _RetryDelay, _MaxTransmissionRate, _DeviceGroup, _ResendCoverOnRetry, _StationId);
		}

        #region Properties
		/// <summary>
		/// Gets  or sets the page header for pages submitted with this fax.
		/// </summary>
		public string PageHeader
		{
			get
			{
				return _PageHeader;
			}
			set
			{
				_PageHeader = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of times to retry a failed send attempt.
		/// </summary>
        /// <remarks>
        /// Defaults to 0.
        /// </remarks>
		public int Retries
		{
			get
			{
				return _Retries;
			}
			set
			{
				// Negative retries are rejected; 0 means no retries.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				_Retries = value;
			}
		}

		/// <summary>
		/// Gets or sets the amount of time in minutes to wait between
		/// attempts at transmitting this fax.
		/// </summary>
        /// <remarks>
        /// Defaults to 0.
        /// </remarks>
		public int RetryDelay
		{
			get
			{
				return _RetryDelay;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				_RetryDelay = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum transmission rate of the fax.
		/// 
		/// Do not use for hardware fax.
		/// </summary>
		/// <remarks>
		/// Defaults to 0.
		/// </remarks>
		public int MaxTransmissionRate
		{
			get
			{
				return _MaxTransmissionRate; 
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				_MaxTransmissionRate = value;
			}
		}

		/// <summary>
		/// Gets or sets the device group that will be used to send the
		/// fax.
		/// 
		/// Only devices that are both logged on and in the device group
		/// will be considered for sending.
		/// 
		/// If this is set to an empty string, no devices will attempt to
		/// send the fax.  If this is set to "*", then all devices will
		/// attempt to send the fax.
		/// </summary>
		/// <example>
		/// str = "*"; All devices
		/// 
		/// str = ""; No devices
		/// 
		/// str = "FaxGroup1"; All devices in the FaxGroup1 group
		/// 
		/// str = "FaxGroup1,FaxGroup2,FaxGroup3"; All devices in the
		/// FaxGroup1, FaxGroup2, and FaxGroup3 groups.
		/// </example>
		/// <remarks>
		/// Defaults to "*".
		/// </remarks>
		public string DeviceGroup
		{
			get
			{
				return _DeviceGroup;
			}
			set
			{
				_DeviceGroup = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the cover
		/// page on retries if the first attempt fails.
		/// </summary>
		/// <remarks>
		/// Defaults to true.
		/// </remarks>
		public bool ResendCoverOnRetry
		{
			get
			{
				return _ResendCoverOnRetry;
			}
			set
			{
				_ResendCoverOnRetry = value;
			}
		}

		/// <summary>
		/// Gets or sets the StationID to send this fax as.
		/// 
		/// This value is typically written to the fax header as well.
		/// 
		/// If it is null or an empty string, then the StationID is left
		/// up to the Fax Service.
		/// </summary>
		/// <remarks>
		/// This value defaults to an empty string.
		/// </remarks>
		public string StationId
		{
			get
			{
				return _StationId;
			}
			set
			{
				_StationId = value;
			}
		}
        #endregion

		#region Copy Constructor and IClonable Implementation
		/// <summary>
		/// Constructs a FaxTransmitOptions based on the state of another instance
		/// of FaxTransmitOptions.
		/// </summary>
		/// <param name="options"></param>
		protected FaxTransmitOptions ( FaxTransmitOptions options )
		{
			Guard.ArgumentNotNull ( options, "options" );

			_PageHeader = options.PageHeader;
			// Reads the backing fields directly; the values were checked when the source was set,
			// so they need no further checks here.
			_Retries = options._Retries;
			_RetryDelay = options._RetryDelay;
			_MaxTransmissionRate = options._MaxTransmissionRate;
			_DeviceGroup = options.DeviceGroup;
			_ResendCoverOnRetry = options.ResendCoverOnRetry;
			_StationId = options.StationId;
		}

		/// <summary>
		/// Creates a exact copy of FaxTransmitOptions.
		/// </summary>
		/// <returns>A new instance with the same options.</returns>
		public Object Clone()
		{
			return new FaxTransmitOptions ( this );
		}
		#endregion

		#region Fields
		private int	_Retries;
		private int _RetryDelay;
		private int _MaxTransmissionRate;
		private string _PageHeader = string.Empty;
		/// <summary>
		/// "*" lets all devices that are logged on send; an empty string would let none send.
		/// </summary>
		private string _DeviceGroup = "*";
		private bool _ResendCoverOnRetry = true; 

        private string _StationId = string.Empty;
		#endregion
	}
}
