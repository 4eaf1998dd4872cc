using System;
using System.Xml.Serialization;

// ReSharper disable CheckNamespace
namespace PELMEDEX.IceLib.Connection.Extensions
{
    #region Classes

    /// <summary>
    /// Contains password information.
    /// </summary>
    public class PasswordEventArgs : EventArgs
    {
        #region Event Args

        /// <summary>
        /// Gets the notifier for the password.
        /// </summary>
        /// <returns>The notifier for this password.</returns>
        [Obsolete("No longer used.", true)]
        [XmlIgnore()]
        public IPasswordNotify PasswordNotify { get; set; }

        #endregion
    }

    #endregion
}
