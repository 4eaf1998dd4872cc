using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    #region CreateSidebarChatCompletedEventArgs (internal class)
    /// <summary>
    /// This class defines the CreateSidebarChatCompletedEventArgs class, and member properties and methods.
    /// </summary>
    class CreateSidebarChatCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateSidebarChatCompletedEventArgs(InteractionId sidebarChatId, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only do list check if the actions completed successfully
            if (!cancelled && error == null)
            {
                // The parameter name passed is "interactions", not the actual parameter's name, so
                // the exception reports that name.
                PELMEDEX.Guard.ArgumentNotNull(sidebarChatId, "interactions");
            }
            _SidebarChatId = sidebarChatId;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property to get the Sidebar Chat.
        /// </summary>
        public InteractionId SidebarChatId
        {
            // Throws the stored error, or reports cancellation, before handing back the id,
            // following the AsyncCompletedEventArgs pattern.
            get { this.RaiseExceptionIfNecessary(); return _SidebarChatId; }
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Field used to store the value of the SidebarChatId Property
        /// </summary>
        private readonly InteractionId _SidebarChatId = null;
        #endregion

    }
    #endregion
}
