using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides data on the completion of the asynchronous <see cref="Plugin.GetDetails(Int32,System.Object)"/> operation.
    /// </summary>
    internal class GetPluginDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {

        #region Public properties
       
        /// <summary>
        /// Gets a collection of <see cref="PluginDetails"/> for the specified number of detail lines.
        /// </summary>
        public ReadOnlyCollection<PluginDetails> PluginDetails
        {
            get
            {
                // Throws the stored error, or signals cancellation, before any details are handed
                // out.
                RaiseExceptionIfNecessary();
                return _PluginDetails.AsReadOnly();
            }
        }

        #endregion

        #region Internal constructors  

        /// <summary>
        /// This constructor creates a <see cref="GetPluginDetailsCompletedEventArgs"/> that represents the completion of the
        /// <see cref="Plugin.GetDetails(Int32,System.Object)"/> operation.
        /// </summary>
        public GetPluginDetailsCompletedEventArgs(System.Collections.Generic.IEnumerable<PluginDetails> pluginDetails, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A successful completion must carry at least one detail; a cancelled or failed one
            // may pass none.
            if (!cancelled && error == null)
            {
                Guard.ArgumentCollectionNotNullOrEmpty(pluginDetails, "pluginDetails");
                // Copies the input so later changes by the caller are not seen here.
                _PluginDetails = new System.Collections.Generic.List<PluginDetails>(pluginDetails);
            }
        }
        #endregion

        #region Private fields

        private readonly System.Collections.Generic.List<PluginDetails> _PluginDetails;

        #endregion
    }
}
