using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// This class defines the EFaqQueryCompletedEventArgs class, and member properties and methods.
    /// </summary>
    public class EFaqQueryCompletedEventArgs : AsyncCompletedEventArgs
    {

       #region Constructor/Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public EFaqQueryCompletedEventArgs(EFaqQueryResults eFaqQueryResults, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only do list check if the actions completed successfully
            if (!cancelled && error == null)
            {
                PELMEDEX.Guard.ArgumentNotNull(eFaqQueryResults, "eFaqQueryResults");
            }
            _EFaqQueryResults = eFaqQueryResults;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Property to get the queried eFAQ.
        /// </summary>
        public EFaqQueryResults EFaqQueryResults
        {
            // Reading results throws the stored error, or reports cancellation, instead of
            // returning null quietly.
            get { this.RaiseExceptionIfNecessary(); return _EFaqQueryResults; }
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Field used to store the value of the EFaqQueryResults Property
        /// </summary>
        private readonly EFaqQueryResults _EFaqQueryResults = null;
        #endregion

    }
}
