/*
 * Runs the "SearchDirectories" mailbox function and turns its reply into a read-only list of
 * MailboxDirectoryDefinition. The search term, search type, directory list and distribution-list
 * flag are sent as four named parameters. The overrides ask the base class for protocol version
 * "2" and for results grouped by the "id" attribute. GetResults then walks each grouped entry. An
 * entry that carries a result code either throws or is skipped, and every other entry becomes one
 * definition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    internal class SearchDirectoriesFunction
        : MailboxFunction<ICollection<MailboxDirectoryDefinition>>
    {
        /// <summary>
        /// Created once in the constructor and reused for every entry to turn the wire "type"
        /// attribute into a MailboxDirectoryType.
        /// </summary>
        private readonly MailboxDirectoryTypePropertyConverter _MailboxDirectoryTypePropertyConverter;

        private const string _GroupResultsByAttribute = "id";
        private const string _FunctionName = "SearchDirectories";
        private const string _SearchTermParameterName = "search_term";
        private const string _SearchTypeParameterName = "search_type";
        private const string _DirectoriesParameterName = "directories";
        private const string _IncludeDistributionListsParameterName = "show_distribution_lists";
        private const string _AddressSearchTypeValue = "address";
        private const string _NameSearchTypeValue = "name";
        private const string _ResultCodeAttribute = "result_code";
        private const string _DisplayNameAttribute = "displayName";
        private const string _EmailAddressAttribute = "emailAddress";
        private const string _DirectoryEntryAttribute = "Directory Entry";
        private const string _MailboxAttribute = "Mailbox";
        private const string _MailboxTypeAttribute = "type";

        private readonly SearchDirectoriesParameters _SearchDirectoriesParameters;

        internal override string GroupResultsByAttribute
        {
            get { return _GroupResultsByAttribute; }
        }

        internal override string FunctionName
        {
            get { return _FunctionName; }
        }

        /// <summary>
        /// Overrides the protocol version with "2" for this function only.
        /// </summary>
        internal override string XmlProtocolVersionNumber
        {
            get { return "2"; }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
                string searchType;
                // Only Address maps to "address". Name and any other enum value fall to the
                // default and are sent as "name".
                switch(_SearchDirectoriesParameters.SearchType)
                {
                    case SearchDirectoryType.Address:
                        searchType = _AddressSearchTypeValue;
                        break;

                    default:
                        searchType = _NameSearchTypeValue;
                        break;
                }
                parameters.AddParameterValues(_SearchTermParameterName, new[] {_SearchDirectoriesParameters.SearchTerm});
                parameters.AddParameterValues(_SearchTypeParameterName, new[] {searchType});
                parameters.AddParameterValues(_DirectoriesParameterName, new[] {_SearchDirectoriesParameters.SearchDirectories});
                // Boolean.ToString gives "True" or "False", and lowering it sends "true" or
                // "false".
                parameters.AddParameterValues(_IncludeDistributionListsParameterName, new[] { _SearchDirectoriesParameters.IncludeDistributionLists.ToString().ToLower() });
                return parameters;
            }
        }

        public SearchDirectoriesFunction(
            ConfigurationManager configurationManager,
            SearchDirectoriesParameters searchDirectoriesParameters)
            : base(configurationManager)
        {
            Guard.ArgumentNotNull(searchDirectoriesParameters, "searchDirectoriesParameters");
            _SearchDirectoriesParameters = searchDirectoriesParameters;
            _MailboxDirectoryTypePropertyConverter = new MailboxDirectoryTypePropertyConverter();
        }

        /// <summary>
        /// Result codes are checked before any fields are read. Code "1" throws
        /// ResultLimitExceededException and "2" throws IceLibException with a localized message.
        /// Both use the session culture and end the whole call, so no partial list is returned.
        /// </summary>
        internal override ICollection<MailboxDirectoryDefinition> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
        {
            List<MailboxDirectoryDefinition> results = new List<MailboxDirectoryDefinition>();
            // Loops over a list copy of the dictionary entries, in the dictionary's own
            // enumeration order.
            foreach (KeyValuePair<string, ExecuteFunctionResult> queryResult in executeFunctionResults.ToList())
            {
                // Check the result code for errors
                ExecuteFunctionResult queryAttributes = queryResult.Value;
                if (queryAttributes.Attributes.ContainsKey(_ResultCodeAttribute))
                {
                    string resultCodeAttributeValue = queryAttributes.Attributes[_ResultCodeAttribute];

                    switch (resultCodeAttributeValue)
                    {
                            //IVMConstants::RESULT_CODE_LIMIT_EXCEEDED
                        case "1":
                            throw new ResultLimitExceededException(ConfigurationManager.Session.CultureInfo);

                            //IVMConstants::RESULT_CODE_OTHER
                        case "2":
                            throw new IceLibException(Localization.LoadString(ConfigurationManager.Session.CultureInfo, "SEARCH_DIRECTORIES_UNKNOWN_ERROR"));
                    }
                    // Any entry with a result_code attribute is left out of the results, whatever
                    // its value. Codes such as "0" or "3" are skipped silently rather than thrown.
                    continue;
                }

                // Each missing text attribute becomes an empty string, never null. An entry with
                // only "displayName" still yields a definition with three empty fields.
                string displayName = queryAttributes.Attributes.ContainsKey(_DisplayNameAttribute) 
                    ? queryAttributes.Attributes[_DisplayNameAttribute] 
                    : string.Empty;

                string emailAddress = queryAttributes.Attributes.ContainsKey(_EmailAddressAttribute) 
                    ? queryAttributes.Attributes[_EmailAddressAttribute] 
                    : string.Empty;

                string directoryEntry = queryAttributes.Attributes.ContainsKey(_DirectoryEntryAttribute) 
                    ? queryAttributes.Attributes[_DirectoryEntryAttribute] 
                    : string.Empty;

                string mailbox = queryAttributes.Attributes.ContainsKey(_MailboxAttribute)
                    ? queryAttributes.Attributes[_MailboxAttribute]
                    : string.Empty;

                // A missing "type" attribute defaults to Person. When present, the value goes
                // through the converter and is cast back to the enum.
                MailboxDirectoryType mailboxType = queryAttributes.Attributes.ContainsKey(_MailboxTypeAttribute)
                    ? (MailboxDirectoryType)_MailboxDirectoryTypePropertyConverter.WireProtocolToEnumImpl(queryAttributes.Attributes[_MailboxTypeAttribute])
                    : MailboxDirectoryType.Person;

                results.Add(new MailboxDirectoryDefinition(displayName, emailAddress, directoryEntry, mailbox, mailboxType));
            }
            // Wraps the list so callers get a read-only view. With no usable entries it is empty,
            // never null.
            return results.AsReadOnly();
        }
    }
}
