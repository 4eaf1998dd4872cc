using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an error that occurred during a call to <see cref="InteractionsManager.MakeCall(StationlessCall,string,string,bool,string)"/> 
    /// or <see cref="InteractionsManager.MakeCallAsync(StationlessCall,string,string,bool,Object,System.ComponentModel.AsyncCompletedEventHandler,Object)"/>
    /// and is created by the <see cref="Interaction"/> object.
    /// </summary>
    [Serializable]
    public class MakeCallException : IceLibException
    {
        #region Private Fields

        private readonly Interaction _Interaction;
        private readonly IsdnCauseCode _IsdnCauseCode;
        private readonly MakeCallFailureCode _MakeCallFailureCode;

        #endregion

        #region Internal Constructors

        /// <summary>
        /// Failure details travel with the exception, so a caller can tell from the codes and the
        /// interaction why the call failed.
        /// </summary>
        internal MakeCallException(string lErrText, Interaction interaction, IsdnCauseCode causeCode, MakeCallFailureCode failureCode)
            : base(lErrText)
        {
            // The interaction is not checked and may be null.
            _Interaction = interaction;
            _IsdnCauseCode = causeCode;
            _MakeCallFailureCode = failureCode;
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="Interaction"/> object to which the <see cref="MakeCallException"/> applies.
        /// </summary>
        /// <value>
        /// The <see cref="Interaction"/> object to which the <see cref="MakeCallException"/> applies.
        /// </value>
        public Interaction Interaction
        {
            get { return _Interaction; }
        }

        /// <summary>
        /// Gets the ISDN cause code.
        /// </summary>
        /// <value>The ISDN cause code.</value>
        public IsdnCauseCode IsdnCauseCode
        {
            get { return _IsdnCauseCode; }
        }

        /// <summary>
        /// Gets the call failure reason.
        /// </summary>
        /// <value>The call failure reason.</value>
        public MakeCallFailureCode MakeCallFailureCode
        {
            get { return _MakeCallFailureCode; }
        }
    }
}
