namespace PELMEDEX.IceLib.Connection
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using PELMEDEX.IceLib.Internal;
    using PELMEDEX.Security;

    /// <summary>
    /// The ICAuthSettings class defines the password authentication to connect to Interaction Center (IC).<para/>
    ///
    /// To initiate this, the the SignInAsync method must be called with an ICAuthSettings object containing the credentials.
    /// </summary>
	public class ICAuthSettings : AuthSettings
	{
		#region Constructors

		/// <summary>
		/// Auth params constructor.
		/// </summary>
		public ICAuthSettings()
			: base()
		{
		}

		/// <summary>
		/// Auth params constructor.
		/// </summary>
		public ICAuthSettings(string userName, string password)
			: base()
		{
			Guard.ArgumentNotNull(userName, "userName");
			Guard.ArgumentNotNull(password, "password");

			_UserName = userName;
            _Password = password.ConvertToSecureString();

		}

		/// <summary>
		/// Auth params constructor.
		/// </summary>
		public ICAuthSettings(string userName, SecureString password)
			: base()
		{
			Guard.ArgumentNotNull(userName, "userName");
			Guard.ArgumentNotNull(password, "password");

			_UserName = userName;
			_Password = password;
		}

		/// <summary>
		/// Auth params constructor.
		/// </summary>
		internal ICAuthSettings(IDictionary<string, string> parameters)
			: base()
		{
			Guard.ArgumentNotNull(parameters, "parameters");

			// The user name key is required; a missing password key gives an empty password.
			if (!parameters.TryGetValue(_UsernameKey, out _UserName))
			{
				throw new ArgumentException();
			}

			string password;
			if (!parameters.TryGetValue(_PasswordKey, out password))
			{
				_Password = new SecureString();
			}
			else
			{
				_Password = password.ConvertToSecureString();
			}
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		/// <value>The user name.</value>
		public string UserName
		{
			get
			{
				return _UserName;
			}

			set
			{
				_UserName = value == null ? String.Empty : value;
			}
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			// Returns the password as plain text, so only internal code can read it.
			internal get { return _Password.ConvertToUnsecureString(); }

			set
			{
				var passwordString = value == null ? string.Empty : value;

				_Password = passwordString.ConvertToSecureString();
			}
		}

		/// <summary>
		/// Gets or sets the secure password.
		/// </summary>
		/// <value>The secure password.</value>
		public SecureString SecurePassword
		{
			internal get
			{
				return _Password;
			}

			set
			{
				_Password = value ?? new SecureString();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates a deep copy of this object.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override AuthSettings Clone()
		{
			// Round-trips through a plain string to copy the secure password, and carries over the
			// stored-credential flags.
			return new ICAuthSettings(UserName == null ? String.Empty : UserName, Password == null ? String.Empty : Password) { LoadedFromStoredCredentials = LoadedFromStoredCredentials, HasPersistedPassword = HasPersistedPassword };
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}: UserName={1}, Password=****]", GetType().Name, UserName);
		}
		#endregion

		internal override bool RetrieveInitialParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
		{
			parameters[_UsernameKey] = UserId;

			// Only save the password when we're using the save to file option
			if (passwordUsage == PasswordUsage.SaveToFile)
			{
				parameters[_PasswordKey] = _Password.ConvertToUnsecureString();
			}

			return true;
		}

		internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
		{
			parameters[_UsernameKey] = UserId;
			// Starts empty so the key is always present even if no SRP request is made.
			parameters[_PasswordKey] = string.Empty;      // for backward compatibility

			try
			{
				if (passwordUsage != PasswordUsage.None)
				{
					parameters[_PasswordKey] = _SrpAuthHelper.SRPCreateInitialRequest(session, _UserName, _Password);
				}
			}
			catch (IceLibConnectionException ex)
			{
				// Authentication failed: the authentication info is not valid
				if (ex.ConnectionErrorType == ConnectionErrorTypeCode.AuthenticationSetupError &&
					LoadedFromStoredCredentials && !HasPersistedPassword)
				{
					throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED_NOPASSWD"), ex) { ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION };
				}

				throw;
			}

			return true;
		}

		internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
		{
			parameters[_UsernameKey] = UserId;
			parameters[_PasswordKey] = string.Empty;      // for backward compatibility

			try
			{
				// Only the first challenge string is used; a missing or empty challenge is treated
				// as a failed authentication.
				if (challenge != null && challenge.Length > 0 && challenge[0] != null && challenge[0].Length > 0)
				{
					parameters[_PasswordKey] = _SrpAuthHelper.SRPCreateResponse(session, _UserName, _Password, challenge[0]);
				}
				else
				{
					throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED")) { ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION };
				}
			}
			catch (IceLibConnectionException ex)
			{
				if (ex.ConnectionErrorType == ConnectionErrorTypeCode.AuthenticationSetupError &&
					LoadedFromStoredCredentials && !HasPersistedPassword)
				{
					throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED_NOPASSWD"), ex) { ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION };
				}
				else
				{
					throw;
				}
			}

			return true;
		}

		internal override string UserId
		{
			get { return UserName; }
		}

		#region Variables

		private string _UserName = string.Empty;
		private SecureString _Password = new SecureString();
		private readonly SrpAuthHelper _SrpAuthHelper = new SrpAuthHelper();

		private const string _PasswordKey = "passwd";
		private const string _UsernameKey = "userid";
		#endregion
	}
}
