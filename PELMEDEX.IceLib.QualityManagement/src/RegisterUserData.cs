using System;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>Represents the result of registering a user with the recorder.</summary>
    [Obsolete("Registering recorder users is no longer required.")]
    public class RegisterUserData
    {
        #region Private Fields

        readonly int _UniqueId;
        readonly string _IndividualId;
        readonly bool _IsIRAdmin;
        readonly bool _CanSearch;
        readonly bool _CanUseQuestionnaires;
        #endregion

        #region Constructors

        [Obsolete("Registering recorder users is no longer required.")]
        public RegisterUserData(int uniqueId, string individualId, bool isIRAdmin, bool canSearch, bool canUseQuestionnaires)
        {
            // A null individual id is rejected, but an empty string is allowed.
            if (individualId == null)
            {
                throw new ArgumentNullException("individualId");
            }
            // The unique id is local to the session, so it is meaningful only within the session
            // that registered the user.
            _UniqueId = uniqueId;
            _IndividualId = individualId;
            // The permission flags are fixed at construction and cannot change afterwards.
            _IsIRAdmin = isIRAdmin;
            _CanSearch = canSearch;
            _CanUseQuestionnaires = canUseQuestionnaires;
        }
        #endregion

        #region Public Properties

        /// <summary>Gets a boolean that indicates whether or not the specified user is an IR administrator.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public bool IsIRAdmin { get { return _IsIRAdmin; } }

        /// <summary>Gets a boolean that indicates whether or not the specified user can search recordings.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public bool CanSearch { get { return _CanSearch; } }

        /// <summary>Gets a boolean that indicates whether or not the specified user can share questionnaires.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public bool CanUseQuestionnaires { get { return _CanUseQuestionnaires; } }

        /// <summary>Gets the session local unique identifier for the user.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public int UniqueId { get { return _UniqueId; } }

        /// <summary>Gets the user's individual identifier.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public string IndividualId { get { return _IndividualId; } }
        #endregion
    }
}
