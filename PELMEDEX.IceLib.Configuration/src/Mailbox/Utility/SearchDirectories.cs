using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    /// <summary>
    /// The event arguments for a SearchDirectories operation.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class SearchDirectoriesCompletedEventArgs
        : AsyncCompletedEventArgs
    {
        private readonly ICollection<MailboxDirectoryDefinition> _MailboxDirectories;
        internal SearchDirectoriesCompletedEventArgs(
            ICollection<MailboxDirectoryDefinition> mailboxDirectories,
            Exception error,
            bool cancelled,
            object userState)
            : base(error, cancelled, userState)
        {
            // A null collection is allowed only when the operation failed or was cancelled. After
            // a successful run it must be present.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(mailboxDirectories, "mailboxDirectories");
            }
            _MailboxDirectories = mailboxDirectories;
        }

        /// <summary>
        /// Gets the collection of mailbox directories.
        /// </summary>
        public ICollection<MailboxDirectoryDefinition> MailboxDirectories
        {
            get
            {
                // Throws the stored error if there was one, or throws if the call was cancelled,
                // so a null collection from a failed run never reaches the caller.
                RaiseExceptionIfNecessary();
                return _MailboxDirectories;
            }
        }
    }

    /// <summary>
    /// Defines the parameters available for use when using the UtilityManager.SearchDirectories method.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class SearchDirectoriesParameters
    {
        private readonly string _SearchTerm;
        private readonly SearchDirectoryType _SearchType;
        private readonly string _SearchDirectories;
        private readonly bool _IncludeDistributionLists;

        /// <summary>
        /// Gets the search term to use to find entries in the directories.
        /// </summary>
        /// <remarks>
        /// Searches are performed using an explicit "begins with wildcard" and "is exactly" matching semantics, so
        /// you should not include a wildcard character to get the default search.  For example, if you specify "William",
        /// only entries whose name matches exactly "William" will be found.  If you specify "William*", all entries
        /// whose name beings with "William" will be found.
        /// </remarks>
        public string SearchTerm
        {
            get { return _SearchTerm; }
        }

        /// <summary>
        /// Gets the type of search to perform.
        /// </summary>
        public SearchDirectoryType SearchType
        {
            get { return _SearchType; }
        }

        /// <summary>
        /// Gets a pipe delimited list of directories to search.
        /// </summary>
        public string SearchDirectories
        {
            get { return _SearchDirectories; }
        }

        /// <summary>
        /// Gets whether to include distribution lists in the search result.
        /// </summary>
        public bool IncludeDistributionLists
        {
            get { return _IncludeDistributionLists; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchDirectoriesParameters"/> class.
        /// </summary>
        /// <param name="searchTerm">The search term to use to find entries in the directories.</param>
        /// <param name="searchType">The type of search to perform.</param>
        /// <param name="searchDirectories">A pipe delimited list of directories to search.</param>
        /// <remarks>
        /// Searches are performed using an explicit "begins with wildcard" and "is exactly" matching semantics, so
        /// you should not include a wildcard character to get the default search.  For example, if you specify "William",
        /// only entries whose name matches exactly "William" will be found.  If you specify "William*", all entries
        /// whose name beings with "William" will be found.
        /// </remarks>
        public SearchDirectoriesParameters(string searchTerm, SearchDirectoryType searchType, string searchDirectories)
        {
            Guard.ArgumentNotNullOrEmptyString(searchTerm, "searchTerm");
            // Values outside the defined SearchDirectoryType members are rejected here.
            Guard.ArgumentIsValidEnumValue(searchType, "searchType");
            Guard.ArgumentNotNullOrEmptyString(searchDirectories, "searchDirectories");
            _SearchTerm = searchTerm;
            _SearchType = searchType;
            _SearchDirectories = searchDirectories;
            // The three-argument form always leaves distribution lists out of the results.
            _IncludeDistributionLists = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchDirectoriesParameters"/> class.
        /// </summary>
        /// <param name="searchTerm">The search term to use to find entries in the directories.</param>
        /// <param name="searchType">The type of search to perform.</param>
        /// <param name="searchDirectories">A pipe delimited list of directories to search.</param>
        /// <param name="includeDistributionLists">True to include distribution lists in the search result.</param>
        /// <remarks>
        /// Searches are performed using an explicit "begins with wildcard" and "is exactly" matching semantics, so
        /// you should not include a wildcard character to get the default search.  For example, if you specify "William",
        /// only entries whose name matches exactly "William" will be found.  If you specify "William*", all entries
        /// whose name beings with "William" will be found.
        /// </remarks>
        public SearchDirectoriesParameters(string searchTerm, SearchDirectoryType searchType, string searchDirectories, bool includeDistributionLists)
        {
            Guard.ArgumentNotNullOrEmptyString(searchTerm, "searchTerm");
            Guard.ArgumentIsValidEnumValue(searchType, "searchType");
            Guard.ArgumentNotNullOrEmptyString(searchDirectories, "searchDirectories");
            _SearchTerm = searchTerm;
            _SearchType = searchType;
            _SearchDirectories = searchDirectories;
            _IncludeDistributionLists = includeDistributionLists;
        }

        /// <summary>
        /// Returns a string that describes the parameters.
        /// </summary>
        /// <returns>A string that describes the parameters.</returns>
        public override string ToString()
        {
            // IncludeDistributionLists does not appear in this trace string.
            return string.Format("SearchTerm={0}, SearchType={1}, SearchDirectories={2}",
                                 _SearchTerm,
                                 _SearchType,
                                 _SearchDirectories);
        }
    }
}
