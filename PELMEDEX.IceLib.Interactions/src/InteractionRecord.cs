namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a user's status on a particular interaction.
    /// </summary>
    public class InteractionRecord
    {

        #region Private Members

        /// <summary>
        /// These fields never change after construction, so a record can be shared across threads
        /// without locking.
        /// </summary>
        readonly bool _Paused;
        readonly bool _Intercom;
        readonly string _User = string.Empty;

        #endregion

        #region Constructors and Disposers

        /// <summary>
        /// Only this assembly creates records, and all three values are fixed here for the life of
        /// the instance. A null user is stored as given, so the empty-string field default does not
        /// apply.
        /// </summary>
        internal InteractionRecord(string user, bool paused, bool intercom) 
        {
            _User = user;
            _Paused = paused;
            _Intercom = intercom;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the user of the session.
        /// </summary>
        /// <value>The user.</value>
        public string User 
        { 
            get 
            { 
                return _User; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="InteractionRecord"/> is paused.
        /// </summary>
        /// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
        public bool Paused 
        { 
            get 
            { 
                return _Paused; 
            }            
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="InteractionRecord"/> is inside/handled by an outside connection.
        /// </summary>
        /// <value><c>true</c> if the interaction is handled; otherwise, <c>false</c>.</value>
        public bool Intercom 
        { 			
            get 
            { 
                return _Intercom; 
            } 
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Invariant culture keeps the text stable across machines, so booleans always print as
            // True or False whatever the thread's culture is.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[User={0}, Paused={1}, Intercom={2}]", _User, _Paused, _Intercom);
        }

        #endregion
    }
}
