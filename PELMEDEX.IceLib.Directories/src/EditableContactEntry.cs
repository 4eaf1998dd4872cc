using System;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Editable class to hold a contact entry value.
    /// </summary>
    public class EditableContactEntry : ContactEntry
    {
        /// <summary>
        /// Creates a new empty contact entry.
        /// </summary>
        public EditableContactEntry()
        {
            // A new entry starts with no id and no fields. The -1 passed to ContactEntryImpl has
            // no meaning given here.
            string entryId = string.Empty;
            var fields = new ContactFields();
            _ContactEntryImpl = new ContactEntryImpl(entryId, fields, -1);
        }

        /// <summary>
        /// Creates an <see cref="EditableContactEntry"/> from the specified <see cref="ContactEntry"/>.
        /// </summary>
        /// <param name="entry">Existing contact entry instance to create the new <see cref="EditableContactEntry"/> from.</param>
        /// <exception cref="ArgumentNullException">If entry is null.</exception>
        public EditableContactEntry(ContactEntry entry)
        {
            // Checked before MakeCopy so a null entry raises ArgumentNullException rather than a
            // null dereference.
            PELMEDEX.Guard.ArgumentNotNull(entry, "entry");
            // Works on a copy, so edits never reach the source entry.
            _ContactEntryImpl = entry.MakeCopy();
        }

        /// <summary>
        /// Adds enough bits to keep the specified rights level. 
        /// Sometimes the admin will turn on more bits, so don't assume it can only be that value.
        /// </summary>
        /// <param name="rights">The rights.</param>
        public void AddAccessRights(ContactAccessRights rights)
        {
            // Bitwise OR, so rights already set stay set. For example, 0b0101 | 0b0010 gives
            // 0b0111.
            ContactAccessRights newRights = this.AccessRights;
            newRights |= rights;
            this.AccessRights = newRights;
        }

        /// <summary>
        /// Subtracts enough bits to strip out the specified rights but keep the rest.
        /// </summary>
        /// <param name="rights">The rights.</param>
        public void SubtractAccessRights(ContactAccessRights rights)
        {
            ContactAccessRights newRights = this.AccessRights;
            // Clears only the given bits. For example, 0b0111 & ~0b0010 gives 0b0101. Bits that
            // were not set stay unaffected.
            newRights = (newRights & (~rights));
            this.AccessRights = newRights;
        }

        /// <summary>
        /// Gets or sets the entry id.
        /// </summary>
        /// <value>The entry id.</value>
        public new string EntryId
        {
            get { return base.EntryId; }
            // Setters write straight into the copied impl. Values are not checked here, except for
            // PrimaryNumberDesignation.
            set { _ContactEntryImpl.EntryId = value; }
        }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
        public new string FirstName
        {
            get { return base.FirstName; }
            set { _ContactEntryImpl.SetValue(ContactProperty.FirstName, value); }
        }
        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
        public new string LastName
        {
            get { return base.LastName; }
            set { _ContactEntryImpl.SetValue(ContactProperty.LastName, value); }
        }
        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The string version of the extension.</value>
        public new string Extension
        {
            // No setter. Extension, UserId, VoicemailLocation, OwnerId, Workgroups and Alias are
            // read-only even on an editable entry.
            get { return base.Extension; }
        }
        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public DirectoryPhoneNumber ExtensionAsPhoneNumber
        {
            // Returns the read-only phone number type, unlike the other phone properties, which
            // return editable ones.
            get { return _ContactEntryImpl.GetPhoneNumberField(ContactProperty.Extension); }
        }
        /// <summary>
        /// Gets the user id.
        /// </summary>
        /// <value>The user id.</value>
        public new string UserId
        {
            get { return base.UserId; }
        }
        /// <summary>
        /// Gets or sets the department.
        /// </summary>
        /// <value>The department.</value>
        public new string Department
        {
            get { return base.Department; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Department, value); }
        }
        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        /// <value>The company.</value>
        public new string Company
        {
            get { return base.Company; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Company, value); }
        }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public new string Title
        {
            get { return base.Title; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Title, value); }
        }
        /// <summary>
        /// Gets or sets the business address.
        /// </summary>
        /// <value>The business address.</value>
        public new string BusinessAddress
        {
            get { return base.BusinessAddress; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessAddress, value); }
        }
        /// <summary>
        /// Gets or sets the city of the business.
        /// </summary>
        /// <value>The city.</value>
        public new string BusinessCity
        {
            get { return base.BusinessCity; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessCity, value); }
        }
        /// <summary>
        /// Gets or sets the state of the business.
        /// </summary>
        /// <value>The state.</value>
        public new string BusinessState
        {
            get { return base.BusinessState; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessState, value); }
        }
        /// <summary>
        /// Gets or sets the zip code of the business.
        /// </summary>
        /// <value>The zip code.</value>
        public new string BusinessZipCode
        {
            get { return base.BusinessZipCode; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessZipCode, value); }
        }
        /// <summary>
        /// Gets or sets the country of the business.
        /// </summary>
        /// <value>The country.</value>
        public new string BusinessCountry
        {
            get { return base.BusinessCountry; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessCountry, value); }
        }
        /// <summary>
        /// Gets or sets email address of the business.
        /// </summary>
        /// <value>The email.</value>
        public new string BusinessEmail
        {
            get { return base.BusinessEmail; }
            set { _ContactEntryImpl.SetValue(ContactProperty.BusinessEmail, value); }
        }
        /// <summary>
        /// Gets or sets the assistant.
        /// </summary>
        /// <value>The assistant.</value>
        public new string Assistant
        {
            get { return base.Assistant; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Assistant, value); }
        }
        /// <summary>
        /// Gets or sets the home country.
        /// </summary>
        /// <value>The home country.</value>
        public new string HomeCountry
        {
            get { return base.HomeCountry; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeCountry, value); }
        }
        /// <summary>
        /// Gets or sets the home email address.
        /// </summary>
        /// <value>The home email.</value>
        public new string HomeEmail
        {
            get { return base.HomeEmail; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeEmail, value); }
        }
        /// <summary>
        /// Gets the business phone.
        /// </summary>
        /// <value>The business phone.</value>
        public EditableDirectoryPhoneNumber BusinessPhone
        {
            // The phone properties have no setters. Edits go through the returned
            // EditableDirectoryPhoneNumber, and whether that writes back to the entry depends on
            // GetEditablePhoneNumberField.
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.BusinessPhone); }
        }
        /// <summary>
        /// Gets the business phone2.
        /// </summary>
        /// <value>The business phone2.</value>
        public EditableDirectoryPhoneNumber BusinessPhone2
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.BusinessPhone2); }
        }
        /// <summary>
        /// Gets the home phone2.
        /// </summary>
        /// <value>The home phone2.</value>
        public EditableDirectoryPhoneNumber HomePhone2
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.HomePhone2); }
        }
        /// <summary>
        /// Gets the mobile phone.
        /// </summary>
        /// <value>The mobile phone.</value>
        public EditableDirectoryPhoneNumber MobilePhone
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.MobilePhone); }
        }
        /// <summary>
        /// Gets the fax.
        /// </summary>
        /// <value>The fax.</value>
        public EditableDirectoryPhoneNumber Fax
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.Fax); }
        }
        /// <summary>
        /// Gets the pager.
        /// </summary>
        /// <value>The pager.</value>
        public EditableDirectoryPhoneNumber Pager
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.Pager); }
        }
        /// <summary>
        /// Gets the assistant phone.
        /// </summary>
        /// <value>The assitant phone.</value>
        public EditableDirectoryPhoneNumber AssistantPhone
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.AssistantPhone); }
        }
        /// <summary>
        /// Gets or sets the webpage.
        /// </summary>
        /// <value>The webpage.</value>
        public new string Webpage
        {
            get { return base.Webpage; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Webpage, value); }
        }
        /// <summary>
        /// Gets or sets the primary number designation.
        /// </summary>
        /// <value>The primary number designation.</value>
        public new ContactPrimaryNumberDesignation PrimaryNumberDesignation
        {
            get { return base.PrimaryNumberDesignation; }
            set
            {
                // Rejects values that are not defined in the enum before they are stored.
                PELMEDEX.Guard.ArgumentIsValidEnumValue<ContactPrimaryNumberDesignation>(value, "value");
                _ContactEntryImpl.SetValue(ContactProperty.PrimaryNumberDesignation, value);
            }
        }
        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public new string Notes
        {
            get { return base.Notes; }
            set { _ContactEntryImpl.SetValue(ContactProperty.Notes, value); }
        }
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public new string DisplayName
        {
            get { return base.DisplayName; }
            set { _ContactEntryImpl.SetValue(ContactProperty.DisplayName, value); }
        }
        /// <summary>
        /// Gets or sets the home address.
        /// </summary>
        /// <value>The home address.</value>
        public new string HomeAddress
        {
            get { return base.HomeAddress; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeAddress, value); }
        }
        /// <summary>
        /// Gets or sets the home city.
        /// </summary>
        /// <value>The home city.</value>
        public new string HomeCity
        {
            get { return base.HomeCity; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeCity, value); }
        }
        /// <summary>
        /// Gets or sets the home state.
        /// </summary>
        /// <value>The home state.</value>
        public new string HomeState
        {
            get { return base.HomeState; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeState, value); }
        }
        /// <summary>
        /// Gets or sets the home zip code.
        /// </summary>
        /// <value>The home zip code.</value>
        public new string HomeZipCode
        {
            get { return base.HomeZipCode; }
            set { _ContactEntryImpl.SetValue(ContactProperty.HomeZipCode, value); }
        }
        /// <summary>
        /// Gets the home phone.
        /// </summary>
        /// <value>The home phone.</value>
        public EditableDirectoryPhoneNumber HomePhone
        {
            get { return _ContactEntryImpl.GetEditablePhoneNumberField(ContactProperty.HomePhone); }
        }
        /// <summary>
        /// Gets the voicemail location.
        /// </summary>
        /// <value>The voicemail location.</value>
        public new string VoicemailLocation
        {
            get { return base.VoicemailLocation; }
        }
        /// <summary>
        /// Gets the owner id.
        /// </summary>
        /// <value>The owner id.</value>
        public new string OwnerId
        {
            get { return base.OwnerId; }
        }
        /// <summary>
        /// Gets the workgroups.
        /// </summary>
        /// <value>The workgroups.</value>
        public new System.Collections.ObjectModel.ReadOnlyCollection<string> Workgroups
        {
            get { return base.Workgroups; }
        }
        /// <summary>
        /// Gets the alias.
        /// </summary>
        /// <value>The alias.</value>
        public new string Alias
        {
            get { return base.Alias; }
        }
        /// <summary>
        /// Gets or sets the access rights.
        /// </summary>
        /// <value>The access rights.</value>
        public new ContactAccessRights AccessRights
        {
            get { return base.AccessRights; }
            // Replaces all bits. Use AddAccessRights or SubtractAccessRights to keep rights that
            // are already set.
            set { _ContactEntryImpl.SetValue(ContactProperty.AccessRights, value); }
        }

        /// <summary>
        /// Gets or sets the status URI.
        /// </summary>
        /// <value>The status URI.</value>
        public string StatusUri
        {
            // Not on the base class, so it reads the field directly from the impl.
            get { return _ContactEntryImpl.GetStringField(ContactProperty.StatusUri); }
            set { _ContactEntryImpl.SetValue(ContactProperty.StatusUri, value); }
        }
    }
}
