using System;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Class that represents a contact from a contacts resource.
    /// </summary>
    /// <remarks>
    /// To get a ContactEntry instance, you must first retrieve
    /// a ContactDirectory instance.
    /// </remarks>
    public class ContactEntry : IComparable<ContactEntry>
    {
        internal ContactEntryImpl _ContactEntryImpl = null;

        
        /// <summary>
        /// Empty construstor.
        /// </summary>
        internal ContactEntry()        
        {
        }

        /// <summary>
        /// Constructor that takes a contact entry impl pointer.
        /// </summary>
        /// <param name="entryImpl">Implementation pointer.</param>
        internal ContactEntry(ContactEntryImpl entryImpl)
        {
            _ContactEntryImpl = entryImpl;
        }

        internal ContactEntryImpl Impl
        {
            get { return _ContactEntryImpl; }
        }

        internal ContactEntryImpl MakeCopy()
        {
            // The clone is taken from the implementation object, so callers can hold a copy apart
            // from this entry.
            return this.ContactEntryImpl.Clone();
        }

        #region Internal properties

        internal ContactEntryImpl ContactEntryImpl
        {
            get { return _ContactEntryImpl; }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns a string that represents this ContactEntry instance.
        /// </summary>
        public override string ToString()
        {
            string s = String.Format("Id {0}, Last: {1}, First: {2}, User: {3}", this.EntryId, this.LastName, this.FirstName, this.UserId);

            return s;
        }

        /// <summary>
        /// Tells you whether or not the possibleOwner string is the owner of the contact.
        /// </summary>
        /// <param name="possibleOwner">The possible owner as represented as a string value.</param>
        /// <returns>True, if the possibleOwner matches the owner of the contact; otherwise, false.</returns>
        public bool IsOwner(string possibleOwner)
        {
            bool isOwner = false;
            string owner = this.OwnerId;

            if (possibleOwner != null)
            {
                // Owner matching ignores case using ordinal comparison; a null candidate is never
                // an owner, even when OwnerId is also null.
                isOwner = string.Equals(owner, possibleOwner, StringComparison.OrdinalIgnoreCase);
            }

            return isOwner;
        }

        /// <summary>
        /// Returns whether or not a certain contact property is in the collection of properties.
        /// </summary>
        public bool IsPropertySet(ContactProperty contactProperty)
        {
            return (string.IsNullOrEmpty(_ContactEntryImpl.GetStringField(contactProperty)) == false);
        }

        /// <summary>
        /// Determines whether the access rights that this contact has specified are in the specified rights.
        /// </summary>
        /// <param name="rights">The specifed rights to check against.</param>
        /// <returns>True if the rights are present in the contact; otherwise, false.</returns>
        public bool HasAccess(ContactAccessRights rights)
        {
            ContactAccessRights value = this.AccessRights;
            // Returns true if any of the requested flags is present, not all of them. For example,
            // asking for Read|Write returns true when only Read is set.
            return (value & rights) > 0;
        }

        /// <summary>
        /// Get the best phone number to render as a string. Refer to PrimaryNumberDesignation for more details.
        /// If the PrimaryNumberDesignation is set, and the associated phone number enum is empty, this method
        /// will return the first available phone number of any type.  If none are available, it will return
        /// Phone.Empty.
        /// </summary>
        public DirectoryPhoneNumber GetDefaultPhoneNumber()
        {
            switch (this.PrimaryNumberDesignation)
            {
                case ContactPrimaryNumberDesignation.BusinessPhone:
                    if (!this.BusinessPhone.IsEmpty)
                    {
                        return this.BusinessPhone;
                    }
                    // When the designated number is empty, this falls through to the general
                    // search order, which starts again from Extension.
                    goto default; 
                case ContactPrimaryNumberDesignation.BusinessPhone2:
                    if (!this.BusinessPhone2.IsEmpty)
                    {
                        return this.BusinessPhone2;
                    }
                    goto default;
                case ContactPrimaryNumberDesignation.HomePhone:
                    if (!this.HomePhone.IsEmpty)
                    {
                        return this.HomePhone;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.HomePhone2:
                    if (!this.HomePhone2.IsEmpty)
                    {
                        return this.HomePhone2;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.MobilePhone:
                    if (!this.MobilePhone.IsEmpty)
                    {
                        return this.MobilePhone;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.AssistantPhone:
                    if (!this.AssistantPhone.IsEmpty)
                    {
                        return this.AssistantPhone;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.Pager:
                    if (!this.Pager.IsEmpty)
                    {
                        return this.Pager;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.Fax:
                    if (!this.Fax.IsEmpty)
                    {
                        return this.Fax;
                    }
                    goto default; 
                case ContactPrimaryNumberDesignation.Extension:
                    // The extension is a string field, so it is checked by Length rather than
                    // IsEmpty, and it is wrapped into a phone number using the Extension property.
                    if (this.Extension.Length > 0)
                    {
                        return new DirectoryPhoneNumber(this.Extension, String.Empty, false, this.Extension, this.Extension, ContactProperty.Extension);
                    }
                    goto default;
                case ContactPrimaryNumberDesignation.None:
                default:
                    // Fallback order: extension, business, home, business 2, home 2, mobile,
                    // assistant, pager, fax. This order differs from the order of the cases above.
                    if(this.Extension.Length > 0)
                    {
                        return new DirectoryPhoneNumber(this.Extension, String.Empty, false, this.Extension, this.Extension, ContactProperty.Extension);
                    }
                    if (!this.BusinessPhone.IsEmpty)
                    {
                        return this.BusinessPhone;
                    }
                    if (!this.HomePhone.IsEmpty)
                    {
                        return this.HomePhone;
                    }
                    if (!this.BusinessPhone2.IsEmpty)
                    {
                        return this.BusinessPhone2;
                    }
                    if (!this.HomePhone2.IsEmpty)
                    {
                        return this.HomePhone2;
                    }
                    if (!this.MobilePhone.IsEmpty)
                    {
                        return this.MobilePhone;
                    }
                    if (!this.AssistantPhone.IsEmpty)
                    {
                        return this.AssistantPhone;
                    }
                    if (!this.Pager.IsEmpty)
                    {
                        return this.Pager;
                    }
                    if (!this.Fax.IsEmpty)
                    {
                        return this.Fax;
                    }

                    // When no number is set, an empty number is returned instead of null, so
                    // callers can always check IsEmpty.
                    return new DirectoryPhoneNumber();
            }
        }

        /// <summary>
        /// Gets a displayable identifier for this contact.  First tries to determine
        /// if a DisplayName is set, if empty it tries the last and first name.  If that's empty it
        /// tries UserId, then Company, then the default phone number. If none of these are set, a
        /// String.Empty is returned.
        /// </summary>
        public string GetDisplayableIdentifier()
        {
            try
            {
                string identifier = string.Empty;

                if (!string.IsNullOrEmpty(this.DisplayName))
                {
                    identifier = this.DisplayName;
                }

                if (string.IsNullOrEmpty(identifier))
                {
                    if (!string.IsNullOrEmpty(this.LastName))
                    {
                        identifier = this.LastName;
                        if (!string.IsNullOrEmpty(this.FirstName))
                        {
                            try
                            {
                                // The localized format decides whether the last or first name
                                // comes first; a bad format string falls back to the last name
                                // alone.
                                identifier = string.Format(Localization.LoadString(_ContactEntryImpl.CultureInfo, "ContactEntryFirstLastNameConcatenation"), this.LastName, this.FirstName);
                            }
                            catch (FormatException e)
                            {
                                TraceTopics.Directories.warning("Format error occurred when concatenating first and last name, returning lastname only. Error={}", e.Message);
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(this.FirstName))
                    {
                        identifier = this.FirstName;
                    }

                    if (!string.IsNullOrEmpty(identifier))
                    {
                        // Trimming happens only for name-based identifiers; UserId, Company and
                        // the phone display string are returned as they are.
                        identifier = identifier.Trim();
                    }
                }

                if (string.IsNullOrEmpty(identifier) && !string.IsNullOrEmpty(this.UserId))
                {
                    identifier = this.UserId;
                }

                if (string.IsNullOrEmpty(identifier) && !string.IsNullOrEmpty(this.Company))
                {
                    identifier = this.Company;
                }

                if (string.IsNullOrEmpty(identifier))
                {
                    DirectoryPhoneNumber defaultPhoneNumber = this.GetDefaultPhoneNumber();
                    if (!defaultPhoneNumber.IsEmpty)
                    {
                        identifier = defaultPhoneNumber.DisplayString;
                    }
                }

                return identifier;
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e, "Error occurred retrieving displayable identifier for ContactEntry");
                // Any failure, such as a missing implementation object, gives an empty identifier
                // instead of an exception, because this is used for display.
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Gets the unique identifier for a contact as represented as a string value.
        /// </summary>
        public string EntryId { get { return _ContactEntryImpl.EntryId; } }

        /// <summary>
        /// Gets the first name of the contact.
        /// </summary>
        public string FirstName { get { return _ContactEntryImpl.GetStringField(ContactProperty.FirstName); } }

        /// <summary>
        /// Gets the last name of the contact.
        /// </summary>
        public string LastName { get { return _ContactEntryImpl.GetStringField(ContactProperty.LastName); } }

        /// <summary>
        /// Gets the extension of the contact.
        /// </summary>
        public string Extension { get { return _ContactEntryImpl.GetStringField(ContactProperty.Extension); } }

        /// <summary>
        /// Gets the extension as a phone number.
        /// </summary>
        public DirectoryPhoneNumber ExtensionAsPhoneNumber { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.Extension); } }

        /// <summary>
        /// Gets the user id of the contact as represented as a string value.
        /// </summary>
        public string UserId { get { return _ContactEntryImpl.GetStringField(ContactProperty.UserId); } }

        /// <summary>
        /// Gets the department of the contact as represented as a string value.
        /// </summary>
        public string Department { get { return _ContactEntryImpl.GetStringField(ContactProperty.Department); } }

        /// <summary>
        /// Gets the company of the contact as represented as a string value.
        /// </summary>
        public string Company { get { return _ContactEntryImpl.GetStringField(ContactProperty.Company); } }

        /// <summary>
        /// Gets the title of the contact as represented as a string value.
        /// </summary>
        public string Title { get { return _ContactEntryImpl.GetStringField(ContactProperty.Title); } }

        /// <summary>
        /// Gets the business address of the contact as represented as a string value.
        /// </summary>
        public string BusinessAddress { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessAddress); } }

        /// <summary>
        /// Gets the business city of the contact as represented as a string value.
        /// </summary>
        public string BusinessCity { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessCity); } }

        /// <summary>
        /// Gets the business state of the contact as represented as a string value.
        /// </summary>
        public string BusinessState { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessState); } }

        /// <summary>
        /// Gets the business zip code of the contact as represented as a string value.
        /// </summary>
        public string BusinessZipCode { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessZipCode); } }

        /// <summary>
        /// Gets the business country of the contact as represented as a string value.
        /// </summary>
        public string BusinessCountry { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessCountry); } }

        /// <summary>
        /// Gets the business email address of the contact as represented as a string value.
        /// </summary>
        public string BusinessEmail { get { return _ContactEntryImpl.GetStringField(ContactProperty.BusinessEmail); } }

        /// <summary>
        /// Gets the assistant of the contact.
        /// </summary>
        public string Assistant { get { return _ContactEntryImpl.GetStringField(ContactProperty.Assistant); } }

        /// <summary>
        /// Gets the home country of the contact as represented as a string value.
        /// </summary>
        public string HomeCountry { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeCountry); } }

        /// <summary>
        /// Gets the home email address of the contact as represented as a string value.
        /// </summary>
        public string HomeEmail { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeEmail); } }

        /// <summary>
        /// Gets the business phone number of the contact.
        /// </summary>
        public DirectoryPhoneNumber BusinessPhone { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.BusinessPhone); } }

        /// <summary>
        /// Gets the company phone number of the contact.
        /// </summary>
        public DirectoryPhoneNumber BusinessPhone2 { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.BusinessPhone2); } }

        /// <summary>
        /// Gets the second home phone number of the contact.
        /// </summary>
        public DirectoryPhoneNumber HomePhone2 { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.HomePhone2); } }

        /// <summary>
        /// Gets the mobile phone number of the contact.
        /// </summary>
        public DirectoryPhoneNumber MobilePhone { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.MobilePhone); } }

        /// <summary>
        /// Gets the fax number of the contact.
        /// </summary>
        public DirectoryPhoneNumber Fax { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.Fax); } }

        /// <summary>
        /// Gets the pager number of the contact.
        /// </summary>
        public DirectoryPhoneNumber Pager { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.Pager); } }

        /// <summary>
        /// Gets the business assistant's phone number.
        /// </summary>
        public DirectoryPhoneNumber AssistantPhone { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.AssistantPhone); } }

        /// <summary>
        /// Gets the webpage of the contact as represented as a string value.
        /// </summary>
        public string Webpage { get { return _ContactEntryImpl.GetStringField(ContactProperty.Webpage); } }

        /// <summary>
        /// Gets the primary number designation of the contact as represented as enumeration value.
        /// </summary>
        public ContactPrimaryNumberDesignation PrimaryNumberDesignation { get { return _ContactEntryImpl.GetPrimaryNumberDesignation(ContactProperty.PrimaryNumberDesignation); } }
        
        /// <summary>
        /// Gets any notes that are on the contact.
        /// </summary>
        public string Notes { get { return _ContactEntryImpl.GetStringField(ContactProperty.Notes); } }
        
        /// <summary>
        /// Gets the display name of the contact as represented as a string value.
        /// </summary>
        public string DisplayName { get { return _ContactEntryImpl.GetStringField(ContactProperty.DisplayName); } }

        /// <summary>
        /// Gets the home address of the contact as represented as a string value.
        /// </summary>
        public string HomeAddress { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeAddress); } }

        /// <summary>
        /// Gets the home city of the contact as represented as a string value.
        /// </summary>
        public string HomeCity { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeCity); } }

        /// <summary>
        /// Gets the home state of the contact as represented as a string value.
        /// </summary>
        public string HomeState { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeState); } }

        /// <summary>
        /// Gets the home zip code of the contact as represented as a string value.
        /// </summary>
        public string HomeZipCode { get { return _ContactEntryImpl.GetStringField(ContactProperty.HomeZipCode); } }

        /// <summary>
        /// Gets the home phone number of the contact.
        /// </summary>
        public DirectoryPhoneNumber HomePhone { get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.HomePhone); } }

        /// <summary>
        /// Gets the voicemail location of the contact as represented as a string value.
        /// </summary>
        public string VoicemailLocation { get { return _ContactEntryImpl.GetStringField(ContactProperty.VoicemailLocation); } }

        /// <summary>
        /// Gets the owner of the contact as represented as a string value.
        /// </summary>
        public string OwnerId { get { return _ContactEntryImpl.GetStringField(ContactProperty.OwnerId); } }

        /// <summary>
        /// Gets the workgroups of the contact.
        /// </summary>
        public ReadOnlyCollection<string> Workgroups { get { return _ContactEntryImpl.GetStringCollectionField(ContactProperty.Workgroups); } }

        /// <summary>
        /// Gets the alias that is on the contact.
        /// </summary>
        public string Alias { get { return _ContactEntryImpl.GetStringField(ContactProperty.Alias); } }

        /// <summary>
        /// Gets the tracker data associated with the contact.
        /// </summary>
        public string TrackerData { get { return _ContactEntryImpl.GetStringField(ContactProperty.TrackerData); } }

        /// <summary>
        /// Gets the access rights of the contact as represented as a contact access rights enumeration value.
        /// </summary>
        public ContactAccessRights AccessRights { get { return _ContactEntryImpl.GetAccessRightsField(ContactProperty.AccessRights); } }

        /// <summary>
        /// Gets the status uri as a string value.
        /// Status uri is "backstage" stuff and should not be displayed.
        /// If the status uri is not set, StatusUri will return the userid.
        /// </summary>
        public string StatusUri
        {
            get
            {
                // Return the status uri hidden from the user. If it is not set, return the user id.
                string statusUri = _ContactEntryImpl.GetStringField(ContactProperty.StatusUri);
                // A null or empty status uri falls back to the user id, so this can also be empty
                // when neither is set.
                if (!String.IsNullOrEmpty(statusUri))
                {
                    return statusUri;
                }

                return _ContactEntryImpl.GetStringField(ContactProperty.UserId);
            }
        }

        /// <summary>
        /// Gets the index of the contact within the collection.
        /// </summary>
        public string Index { get { return _ContactEntryImpl.GetStringField(ContactProperty.Index); } }

        /// <summary>
        /// Gets the external presence providers of the contact.
        /// </summary>
        public ExternalPresenceProviders ExternalPresenceProviders { get { return _ContactEntryImpl.ExternalPresenceProviders; } }

        /// <summary>
        /// Gets the Lync sip address of the contact.
        /// </summary>
        [Obsolete("LyncSipAddress is obsolete as of 4.0 SU 03.")]
        public string LyncSipAddress { get { return _ContactEntryImpl.GetStringField(ContactProperty.LyncSipAddress); } }

        /// <summary>
        /// Gets the contact sources that these contact has been registered with.
        /// </summary>
        public ContactSource ContactSources { get { return _ContactEntryImpl.GetContactSources(ContactProperty.ContactSources); } }

        /// <summary>
        /// Gets the external sources of the contact.
        /// </summary>
        public ExternalContactEntries ExternalContactEntries { get { return _ContactEntryImpl.ExternalContactEntries; } }

        /// <summary>
        /// Gets a list of skills the user has been assigned to.
        /// </summary>
        public ReadOnlyCollection<UserSkill> Skills { get { return _ContactEntryImpl.Skills.AsReadOnly(); } }

        #region IComparable<ContactEntry> Implementation
        
        /// <summary>
        /// Creates a hash value for this ContactEntry object
        /// so we can store it in a hash.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes only from EntryId and is case-sensitive, while ContactEntryHash
            // matches keys without regard to case.
            return _ContactEntryImpl.EntryId.GetHashCode();
        }

        /// <summary>
        /// Compares this instance with a specified object and indicates whether
        /// this instance preceeds, follows, or appears in the same position in the
        /// sort order as the speceified object.
        /// Returns an integer that indicates the relative position of this instance in the sort order as compared to the value parameter.
        /// </summary>
        /// <returns>
        /// Less than 0: this instance precedes value.
        /// 0: this instance has the same position in the sort order as value.
        /// Greater than 0: this instance follows value.
        /// </returns>
        public int CompareTo(ContactEntry rhs)
        {
            ContactEntry lhs = this;

            // Ordering is by hash code, not by name, so the order is arbitrary, and two different
            // entries can compare as equal.
            return lhs.GetHashCode().CompareTo(rhs.GetHashCode());
        }

        #endregion
    }
}
