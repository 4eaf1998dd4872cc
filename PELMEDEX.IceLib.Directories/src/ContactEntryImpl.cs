/*
 * Holds one directory contact entry as a ContactFields table of encoded strings and turns those
 * strings into typed values: phone numbers, access rights, primary-number designations, contact
 * sources and '|'-separated lists. Tracker data is moved out of the field table into a
 * CompressedString at construction and after any merge that changes it, and GetStringField reads
 * it back from there. Decoded phone numbers are cached per property; DoMergeDiff drops cache
 * entries for changed fields, and PrepareForSave writes edited numbers back into the table before
 * the entry is stored. CompareProperty and MatchesFilter read through the same typed getters to
 * sort and filter entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Threading;

using PELMEDEX.IceLib.Connection;
using System.Linq;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Thread Safe. 
    /// </summary>
    internal class ContactEntryImpl
    {
        /// <summary>
        /// Takes ownership of the passed ContactFields, which becomes both the field table and the
        /// lock object; its TrackerData slot is emptied by the CompressTrackerData call at the end.
        /// </summary>
        internal ContactEntryImpl(string entryId, ContactFields fields, int specialIndex)
        {
            _EntryId = entryId;
            _Fields = fields;
            // Locking on the field table means every ContactEntryImpl wrapping the same
            // ContactFields instance shares one lock.
            _SyncLock = this._Fields;
            _SpecialIndex = specialIndex;
            _PhoneNumberFields = new Dictionary<ContactProperty, DirectoryPhoneNumber>();

            CompressTrackerData();
        }

        /// <summary>
        /// The culture info used to decode string field values to language specific strings.
        /// </summary>
        internal CultureInfo CultureInfo { get; set; }

        internal bool IsDeleted { get; private set; }

        /// <summary>
        /// The Special Index for ServerCached Contact Objects
        /// </summary>
        internal int SpecialIndex
        {
            get
            {
                return _SpecialIndex;
            }
        }

        /// <summary>
        /// Moves the TrackerData string out of the field table into a CompressedString, or clears
        /// the compressed copy when the slot is null. An empty string counts as present, so it
        /// produces a CompressedString holding the empty string. Code that writes TrackerData into
        /// _Fields must call this afterwards, as DoMergeDiff does, because GetStringField keeps
        /// returning the table's value first.
        /// </summary>
        internal void CompressTrackerData()
        {
            string trackerData;

            if (_Fields.TryGetValue(ContactProperty.TrackerData, out trackerData))
            {
                _TrackerData = new CompressedString();

                _TrackerData.String = trackerData;

                // Removing the slot keeps tracker data out of field enumeration, so DoMergeDiff's
                // per-field passes and ContactFields.Count never see it.
                _Fields.Remove(ContactProperty.TrackerData);
            }
            else
            {
                _TrackerData = null;
            }
        }

        /// <summary>
        /// Get or set the EntryId
        /// </summary>
        internal string EntryId
        {
            get
            {
                return _EntryId;
            }
            set
            {
                _EntryId = value;
            }
        }

        /// <summary>
        /// Exposes the live table, not a copy; writes through it bypass _SyncLock and leave the
        /// phone number cache untouched.
        /// </summary>
        internal ContactFields Fields
        {
            get { return _Fields; }
        }

        /// <summary>
        /// Stores the string as is; null clears the field, since ContactFields treats a null slot
        /// as absent. No phone number cache entry is dropped here, so a cached decode of this
        /// property stays until a merge changes it.
        /// </summary>
        internal void SetValue(ContactProperty property, string propertyValue)
        {
            lock (_SyncLock)
            {
                _Fields[property] = propertyValue;
            }
        }

        /// <summary>
        /// Missing fields are null slots, which string.Format renders as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Impl: Id {0}, Last: {1}, First: {2}, User: {3}", _EntryId,
                _Fields[ContactProperty.LastName],
                _Fields[ContactProperty.FirstName],
                _Fields[ContactProperty.UserId]
                );
        }

        /// <summary>
        /// Set the value of the given field.
        /// Note that the ContactProperty passed in MUST map to the correct .NET type
        /// depending on the property. Type checking for this is NOT done.
        /// ContactProperty.PrimaryNumber => ContactPrimaryNumberDesignation
        /// ContactProperty.AccessRights  => ContactAccessRights
        /// </summary>
        /// <param name="property"></param>
        /// <param name="propertyValue"></param>
        internal void SetValue(ContactProperty property, ContactPrimaryNumberDesignation propertyValue)
        {
            lock (_SyncLock)
            {
                // None becomes the empty string, which ConvertToPrimaryNumberDesignation reads
                // back as None.
                _Fields[property] = ConvertPrimaryNumberDesignationToString(propertyValue);
            }
        }

        internal void SetValue(ContactProperty property, ContactAccessRights propertyValue)
        {
            lock (_SyncLock)
            {
                // Stored as the decimal integer value of the flags, read back by
                // GetAccessRightsField.
                _Fields[property] = EncodeAccessRights(propertyValue);
            }
        }

        internal void SetValue(ContactProperty property, ContactSource propertyValue)
        {
            lock (_SyncLock)
            {
                // Always produces at least the "Unknown" entry, as built by
                // ConvertContactSourceDesignationToString.
                _Fields[property] = ConvertContactSourceDesignationToString(propertyValue);
            }
        }

        /// <summary>
        /// Clone the implementation (makes a complete "deep" copy).
        /// </summary>
        /// <returns></returns>
        internal ContactEntryImpl Clone()
        {
            string entryIdClone = _EntryId;
            //  Make a deep copy of the fields collection.
            ContactFields fieldsClone = new ContactFields(_Fields);

            // The new instance's constructor finds no TrackerData slot in the copied table,
            // because this entry's constructor already removed it, so the compressed tracker
            // object is assigned in the initializer, which runs after the constructor.
            ContactEntryImpl clonedImpl = new ContactEntryImpl(entryIdClone, fieldsClone, this.SpecialIndex) { _TrackerData = this._TrackerData };

            return clonedImpl;
        }

        /// <summary>
        /// Updates this entry in place from newData and returns the changed properties, or null
        /// when nothing changed or the ids differ, so callers cannot tell those two cases apart by
        /// the return value. A field set here but missing in newData is overwritten with the empty
        /// string rather than removed. Example: this has LastName "Smith" and FirstName "Ann",
        /// newData has LastName "Smyth" and Title "X"; the result lists LastName and FirstName (now
        /// "") from the update pass, then Title. Exceptions are traced and rethrown.
        /// </summary>
        public List<Enum> DoMergeDiff(ContactEntryImpl newData)
        {
            using (PELMEDEX.IceLib.Internal.TraceTopics.Directories.scope())
            {
                try
                {
                    List<Enum> diffs = new List<Enum>();

                    PELMEDEX.IceLib.Internal.TraceTopics.Directories.status("Contact Entry id: New={}: Orig={}", newData.EntryId, this.EntryId);

                    // Ids are compared ignoring case under the current culture; a mismatch returns
                    // before anything in this entry is touched.
                    if (0 != string.Compare(newData.EntryId, this.EntryId, true))
                    {
                        PELMEDEX.IceLib.Internal.TraceTopics.Directories.error("Contact Entry Ids do not line up!");
                        return null;
                    }
                    // Add on this scratch table also parses Skills and external XML values into
                    // its own companion objects, which are discarded; the real parse is repeated
                    // on _Fields below.
                    ContactFields differences = new ContactFields();

                    string newValue;

                    lock (_SyncLock)
                    {
                        // Check for Changed Values, looping over ones currently set in this (i.e. orig).
                        foreach (KeyValuePair<ContactProperty, string> fieldValue in this._Fields)
                        {
                            // Only non-null slots in newData count as present; an empty string
                            // there is a real value and is compared normally.
                            if (newData.Fields.TryGetValue(fieldValue.Key, out newValue))
                            {
                                if (fieldValue.Value != newValue)
                                {
                                    differences.Add(fieldValue.Key, newValue);
                                }
                            }
                            else
                            {
                                // Absent in newData means cleared: storing "" rather than null
                                // keeps the key present in _Fields, so the new-fields pass below
                                // will not treat it as new.
                                differences.Add(fieldValue.Key, string.Empty);
                            }
                        }

                        // Change the ones that have changed.
                        foreach (KeyValuePair<ContactProperty, string> fieldValue in differences)
                        {
                            _Fields[fieldValue.Key] = fieldValue.Value;

                            // These three properties have parsed companions in ContactFields;
                            // writing only the string slot would leave the old parsed skills,
                            // presence providers or external entries in place.
                            if (fieldValue.Key == ContactProperty.Skills)
                            {
                                _Fields.SetSkills(fieldValue.Value);
                            }
                            else if (fieldValue.Key == ContactProperty.ExternalPresenceProviders)
                            {
                                _Fields.SetExternalPresenceProviders(fieldValue.Value);
                            }
                            else if(fieldValue.Key == ContactProperty.ExternalContactEntries)
                            {
                                _Fields.SetExternalContactEntries(fieldValue.Value);
                            }

                            // DATA CHANGE
                            diffs.Add(fieldValue.Key);

                            // Clear cache if this has changed.
                            if (_PhoneNumberFields.ContainsKey(fieldValue.Key))
                            {
                                _PhoneNumberFields.Remove(fieldValue.Key);
                            }
                        }

                        // Check for fields that did not exist before.
                        foreach (KeyValuePair<ContactProperty, string> fieldValue in newData.Fields)
                        {
                            // Runs after the update pass, so keys this entry already had,
                            // including ones just set to "", are skipped and only keys whose slot
                            // is null here are added.
                            if (!_Fields.ContainsKey(fieldValue.Key))
                            {
                                _Fields[fieldValue.Key] = fieldValue.Value;

                                if (fieldValue.Key == ContactProperty.Skills)
                                {
                                    _Fields.SetSkills(fieldValue.Value);
                                }
                                else if (fieldValue.Key == ContactProperty.ExternalPresenceProviders)
                                {
                                    _Fields.SetExternalPresenceProviders(fieldValue.Value);
                                }
                                else if(fieldValue.Key == ContactProperty.ExternalContactEntries)
                                {
                                    _Fields.SetExternalContactEntries(fieldValue.Value);
                                }

                                // DATA CHANGE
                                diffs.Add(fieldValue.Key);

                                //Also just in case, clear cache for this if it exists.
                                if (_PhoneNumberFields.ContainsKey(fieldValue.Key))
                                {
                                    _PhoneNumberFields.Remove(fieldValue.Key);
                                }

                            }
                        }

                        // Tracker data is kept outside the field tables, so compare it directly.
                        string newTrackerData = newData.GetStringField(ContactProperty.TrackerData);
                        // Both sides read through GetStringField, which falls back to the
                        // compressed copy, so missing tracker data on either side reads as the
                        // empty string and two missing values count as no change.
                        if (newTrackerData != GetStringField(ContactProperty.TrackerData))
                        {
                            // Written into the table only briefly; the CompressTrackerData call
                            // below moves it out again.
                            _Fields[ContactProperty.TrackerData] = newTrackerData;

                            // DATA CHANGE
                            diffs.Add(ContactProperty.TrackerData);
                        }

                        // need to refresh the tracker data encoding
                        if (diffs.Contains(ContactProperty.TrackerData))
                        {
                            // Re-runs compression whenever any pass recorded a TrackerData change,
                            // so the new string leaves _Fields and _TrackerData is rebuilt from
                            // it.
                            CompressTrackerData();
                        }

                    }   // lock (this._SyncLock)

                    if (diffs.Count == 0)
                    {
                        diffs = null;
                    }

                    return diffs;
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get a read-only string that corresponds to a Contact Property Enum
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal string GetStringField(ContactProperty propertyId)
        {
            // Looks in the field table first and only then at the compressed tracker data, so a
            // TrackerData string written into the table and not yet compressed wins. Never returns
            // null: a missing field comes back as the empty string. Reads without taking
            // _SyncLock.
            try
            {
                string outString;
                if (this._Fields.TryGetValue(propertyId, out outString))
                {
                    return outString;
                }
                if (propertyId == ContactProperty.TrackerData && _TrackerData != null)
                {
                    return _TrackerData.String;
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }

            // Not found, return empty.
            return string.Empty;
        }

        /// <summary>
        /// Get a DirectoryPhoneNumber structure that corresponds to a Contact Property Enum
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal DirectoryPhoneNumber GetPhoneNumberField(ContactProperty propertyId)
        {
            // Returns the cached decode for the property, decoding and caching it on first use.
            // The cache entry stays until DoMergeDiff drops it for a changed field.
            try
            {
                // The cache lookup and the add run under the lock.
                DirectoryPhoneNumber pn;
                lock (_SyncLock)
                {
                    if (!this._PhoneNumberFields.TryGetValue(propertyId, out pn))
                    {
                        // Not Found, create one now
                        string stringPN = GetStringField(propertyId);

                        // A present but empty field is treated the same as a missing one.
                        if (stringPN.Length > 0)
                        {
                            pn = DecodePhoneNumber(propertyId, stringPN);
                        }
                        else
                        {
                            // Every contact with no value for a phone property gets, and caches,
                            // this one shared instance.
                            pn = _EmptyPhoneNumber;
                        }

                        // Add this to the dictionary, so we don't have to do this again.
                        _PhoneNumberFields.Add(propertyId, pn);
                    }
                }

                if (pn != null)
                {
                    return pn;
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }

            return _EmptyPhoneNumber;
        }

        /// <summary>
        /// Returns the number as an EditableDirectoryPhoneNumber, creating and caching an editable
        /// copy on first use so edits made through it are picked up by EncodePhoneNumbers. An empty
        /// field gives a new empty editable number rather than the shared empty instance. If the
        /// property's cache entry was filled earlier by GetPhoneNumberField with a plain
        /// DirectoryPhoneNumber, the as-cast at the end yields null.
        /// </summary>
        internal EditableDirectoryPhoneNumber GetEditablePhoneNumberField(ContactProperty propertyId)
        {
            try
            {
                if (!this._PhoneNumberFields.TryGetValue(propertyId, out DirectoryPhoneNumber pn))
                {
                    // Not Found, create one now
                    string stringPN = GetStringField(propertyId);

                    if (stringPN.Length > 0)
                    {
                        pn = new EditableDirectoryPhoneNumber(DecodePhoneNumber(propertyId, stringPN));
                    }
                    else
                    {
                        pn = new EditableDirectoryPhoneNumber();
                    }

                    // Add this to the dictionary, so we don't have to do this again.
                    lock (_SyncLock)
                    {
                        _PhoneNumberFields.Add(propertyId, pn);
                    }
                }

                return pn as EditableDirectoryPhoneNumber;
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Must run before the field table is read for saving; otherwise edits held in editable
        /// phone numbers exist only in the cache.
        /// </summary>
        internal void PrepareForSave()
        {
            EncodePhoneNumbers();
        }

        internal void EncodePhoneNumbers()
        {
            lock (_SyncLock)
            {
                // Only cache entries created through GetEditablePhoneNumberField are written back;
                // plain decodes were made from the table and are left alone.
                foreach (KeyValuePair<ContactProperty, DirectoryPhoneNumber> kv in _PhoneNumberFields)
                {
                    //if it's a known editable object, encode it as a string
                    if (kv.Value is EditableDirectoryPhoneNumber editablePN)
                    {
                        _Fields[kv.Key] = EncodeDirectoryPhoneNumber(editablePN);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a stored number of the form display text, newline, TAPI number; the display text
        /// is split further into base and extension by SeparateExtension. Example: "100^22\n9100"
        /// gives base "100", extension "22", manual dial, wdpPhoneNumber "100" and TAPI "9100";
        /// with "100/^22" instead the extension is auto-dialed and wdpPhoneNumber becomes "100 22".
        /// Null or empty input yields all-empty parts.
        /// </summary>
        internal static DirectoryPhoneNumber DecodePhoneNumber(ContactProperty propertyId, string number)
        {
            string baseNumber = string.Empty;
            string ext = string.Empty;
            bool autoDialExt = false;
            string wdpPhoneNumber = string.Empty;
            string tapiNumber = string.Empty;

            if (!string.IsNullOrEmpty(number))
            {
                int index = number.IndexOf("\n");

                // A newline at position 0 would leave an empty display part, so it is handled like
                // no newline: the whole string is used as base, wdpPhoneNumber and TAPI number
                // with no extension.
                if (index >= 1)
                {
                    string displayNumber = number.Substring(0, index);
                    tapiNumber = number.Substring(index + 1);

                    SeparateExtension(displayNumber, out baseNumber, out ext, out autoDialExt);

                    wdpPhoneNumber = baseNumber;

                    // Only an auto-dial extension is appended to wdpPhoneNumber; a manual-dial
                    // extension is kept out of it.
                    if (autoDialExt && ext.Length > 0)
                    {
                        wdpPhoneNumber = wdpPhoneNumber + " " + ext;
                    }
                }
                else
                {
                    tapiNumber = number;
                    wdpPhoneNumber = number;
                    baseNumber = number;
                }
            }

            return new DirectoryPhoneNumber(baseNumber, ext, autoDialExt, wdpPhoneNumber, tapiNumber, propertyId);
        }

        /// <summary>
        /// Searches for the auto-dial markers "/^" then "^/" and, failing both, the manual marker
        /// "^"; the first marker found splits base from extension, skipping two or one characters.
        /// Example: "100/^22" gives "100", "22", auto-dial. A two-character marker at position 0 is
        /// not accepted, so the search falls through to "^": "/^12" gives base "/", extension "12",
        /// manual dial. A "^" at position 0 is accepted and gives an empty base.
        /// </summary>
        private static void SeparateExtension(string wholeNumber, out string baseNumber, out string ext, out bool autoDialExt)
        {
            if (string.IsNullOrEmpty(wholeNumber))
            {
                baseNumber = ext = string.Empty;
                autoDialExt = false;
                return;
            }

            int index = wholeNumber.IndexOf("/^");   // Auto-dial extension.
            if (index <= 0)
            {
                index = wholeNumber.IndexOf("^/");   // For Real?  See this in Real-Life, it still exists.
            }

            if (index <= 0)
            {
                index = wholeNumber.IndexOf("^");    // Manual-Dial Extension (show as part of number in UI, but won't auto-dial).
                autoDialExt = false;
            }
            else
            {
                autoDialExt = true;
            }

            if (index < 0)
            {   // Not found
                baseNumber = wholeNumber;
                ext = string.Empty;
                return;
            }

            baseNumber = wholeNumber.Substring(0, index);
            ext = wholeNumber.Substring(index + (autoDialExt ? 2 : 1));
        }

        /// <summary>
        /// Inverse of SeparateExtension for the display part: joins base and extension with "/^"
        /// for auto-dial or "^" otherwise, e.g. ("100", "22", true) gives "100/^22". Auto-dial
        /// always uses "/^", never the "^/" form that decoding also accepts. A null, empty or
        /// all-whitespace base returns the extension alone with no marker, and an empty extension
        /// returns the base alone.
        /// </summary>
        public static string BuildWholeNumber(string baseNumber, string ext, bool autoDialExt)
        {
            if (string.IsNullOrEmpty(baseNumber) || baseNumber.All(char.IsWhiteSpace))
            {
                return ext;
            }

            var sb = new StringBuilder();

            sb.Append(baseNumber);

            if (ext.Length > 0)
            {
                if (autoDialExt)
                {
                    sb.Append("/^");
                }
                else
                {
                    sb.Append("^");
                }
            }

            sb.Append(ext);

            return sb.ToString();
        }

        /// <summary>
        /// Render a DirectoryPhoneNumber (without the TAPI portion) as encoded string.
        /// </summary>
        /// <param name="pn"></param>
        /// <returns></returns>
        internal static string EncodeDirectoryPhoneNumber(DirectoryPhoneNumber pn)
        {
            return BuildWholeNumber(pn.PhoneNumber, pn.Extension, pn.AutodialExtension);
        }

        /// <summary>
        /// Get an access rights structrure that corresponds to an Contact Entry Property.
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal ContactAccessRights GetAccessRightsField(ContactProperty propertyId)
        {
            // A missing or empty field gives None. Otherwise the text is parsed as an unsigned
            // decimal; if parsing fails (negative, non-numeric or too large) result stays 0 and
            // None is returned. Example: "13" is 0x1 | 0x4 | 0x8 and becomes Read, Update and
            // Delete.
            try
            {
                string stringRights = GetStringField(propertyId);

                if (stringRights.Length > 0)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Directories.note("Access String: {}", stringRights);
                    uint result;
                    UInt32.TryParse(stringRights, out result); // Fails safe, ignoring garbage.

                    return ConvertToAccessRights(result);
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }

            return ContactAccessRights.None;
        }

        /// <summary>
        /// Uses the invariant culture so the stored text does not vary with the thread culture.
        /// </summary>
        internal static string EncodeAccessRights(ContactAccessRights rights)
        {
            int intRights = (int)rights;
            return Convert.ToString(intRights, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps each stored bit to its flag one at a time instead of casting the number, so only
        /// bits 0x1, 0x2, 0x4 and 0x8 reach the result; three other bits are traced as unsupported
        /// and the rest are dropped silently. Example: 0x25 holds Read, Update and 0x20, so it
        /// returns Read and Update and logs a warning.
        /// </summary>
        internal static ContactAccessRights ConvertToAccessRights(uint intValue)
        {
            ContactAccessRights rights = ContactAccessRights.None;

            if ((intValue & 0x00000008) != 0)
            {
                rights |= ContactAccessRights.Delete;
            }

            if ((intValue & 0x00000002) != 0)
            {
                rights |= ContactAccessRights.Create;
            }

            if ((intValue & 0x00000001) != 0)
            {
                rights |= ContactAccessRights.Read;
            }

            if ((intValue & 0x00000004) != 0)
            {
                rights |= ContactAccessRights.Update;
            }

            if ((intValue & 0x00000010) != 0)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("Not a supported access type for a contact entry - Rename ignored");
            }

            if ((intValue & 0x00004000) != 0)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("Not a supported access type for a contact entry - PrimaryNumber ignored");
            }

            if ((intValue & 0x00000020) != 0)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("Not a supported access type for a contact entry - DirectoryAdmin ignored");
            }

            return rights;
        }

        /// <summary>
        /// Returns the object currently held by the field table; a merge that changes this field
        /// replaces it with a new object, so a reference kept from earlier still shows the old
        /// data.
        /// </summary>
        internal ExternalPresenceProviders ExternalPresenceProviders
        {
            get { return this._Fields.ExternalPresenceProviders; }
        }

        /// <summary>
        /// Returns the field table's live list; SetSkills clears and refills this same list when a
        /// merge changes Skills.
        /// </summary>
        internal List<UserSkill> Skills
        {
            get { return this._Fields.Skills; }
        }

        /// <summary>
        /// Get the primary number designation that corresponds to a Contact Entry Property.
        /// This must be a ContactProperty.PrimaryNumber
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal ContactPrimaryNumberDesignation GetPrimaryNumberDesignation(ContactProperty propertyId)
        {
            // A missing field or unknown code gives None.
            try
            {
                //get the string designation
                string stringDesignation = GetStringField(propertyId);
                return ConvertToPrimaryNumberDesignation(stringDesignation);
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Matches the stored text against the nine codes as whole strings, ignoring case, so "b2"
        /// gives BusinessPhone2 and is not mistaken for "B". Null, empty or any other text falls
        /// through to None.
        /// </summary>
        internal static ContactPrimaryNumberDesignation ConvertToPrimaryNumberDesignation(string primaryStringText)
        {
            try
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.note("primaryStringText: {}", primaryStringText);
                if (0 == string.Compare(primaryStringText, "E", true))
                {
                    return ContactPrimaryNumberDesignation.Extension;
                }
                if (0 == string.Compare(primaryStringText, "B", true))
                {
                    return ContactPrimaryNumberDesignation.BusinessPhone;
                }
                if (0 == string.Compare(primaryStringText, "M", true))
                {
                    return ContactPrimaryNumberDesignation.MobilePhone;
                }
                if (0 == string.Compare(primaryStringText, "A", true))
                {
                    return ContactPrimaryNumberDesignation.AssistantPhone;
                }
                if (0 == string.Compare(primaryStringText, "B2", true))
                {
                    return ContactPrimaryNumberDesignation.BusinessPhone2;
                }
                if (0 == string.Compare(primaryStringText, "H", true))
                {
                    return ContactPrimaryNumberDesignation.HomePhone;
                }
                if (0 == string.Compare(primaryStringText, "H2", true))
                {
                    return ContactPrimaryNumberDesignation.HomePhone2;
                }
                if (0 == string.Compare(primaryStringText, "P", true))
                {
                    return ContactPrimaryNumberDesignation.Pager;
                }
                if (0 == string.Compare(primaryStringText, "F", true))
                {
                    return ContactPrimaryNumberDesignation.Fax;
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }

            //No designation set for this contact entry.
            return ContactPrimaryNumberDesignation.None;
        }

        /// <summary>
        /// Inverse of ConvertToPrimaryNumberDesignation; None and any value outside the listed
        /// cases become the empty string.
        /// </summary>
        internal static string ConvertPrimaryNumberDesignationToString(ContactPrimaryNumberDesignation primaryNumber)
        {
            string lookupVal;
            try
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.note("primaryStringText: {}", primaryNumber.ToString());
                switch (primaryNumber)
                {
                    case ContactPrimaryNumberDesignation.Extension:
                        lookupVal = "E"; break;
                    case ContactPrimaryNumberDesignation.BusinessPhone:
                        lookupVal = "B"; break;
                    case ContactPrimaryNumberDesignation.MobilePhone:
                        lookupVal = "M"; break;
                    case ContactPrimaryNumberDesignation.AssistantPhone:
                        lookupVal = "A"; break;
                    case ContactPrimaryNumberDesignation.BusinessPhone2:
                        lookupVal = "B2"; break;
                    case ContactPrimaryNumberDesignation.HomePhone:
                        lookupVal = "H"; break;
                    case ContactPrimaryNumberDesignation.HomePhone2:
                        lookupVal = "H2"; break;
                    case ContactPrimaryNumberDesignation.Pager:
                        lookupVal = "P"; break;
                    case ContactPrimaryNumberDesignation.Fax:
                        lookupVal = "F"; break;
                    case ContactPrimaryNumberDesignation.None:
                        lookupVal = string.Empty; break;
                    default:
                        return string.Empty;
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }

            return lookupVal;
        }

        /// <summary>
        /// Get ContactSource flags Designation that corresponds to a Contact Entry Property.
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal ContactSource GetContactSources(ContactProperty propertyId)
        {
            try
            {
                //get the string designation
                string stringDesignation = GetStringField(propertyId);
                return ConvertToContactSourceDesignation(stringDesignation);
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Parses a '|'-separated list, trimming each entry and comparing with ordinal,
        /// case-insensitive rules. Empty entries and "Unknown" are skipped, unrecognised names are
        /// traced and skipped, and known names are ORed onto Unknown. Example: "Unknown| ic |Lync"
        /// gives IC | Lync; null or empty text gives Unknown with a warning.
        /// </summary>
        internal static ContactSource ConvertToContactSourceDesignation(string contactSourceText)
        {
            try
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.status("contactSourceText: {}", contactSourceText);

                ContactSource sources = ContactSource.Unknown;

                if (string.IsNullOrEmpty(contactSourceText))
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("An empty contact source designation string was encountered.");
                    return sources;
                }

                string[] contactSources = contactSourceText.Split('|');

                foreach (string source in contactSources)
                {
                    string src = source.Trim();

                    if (src.Length > 0 && !string.Equals(src, "Unknown", StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.Equals(src, "IC", StringComparison.OrdinalIgnoreCase))
                        {
                            sources |= ContactSource.IC;
                        }
                        else if (string.Equals(src, "Lync", StringComparison.OrdinalIgnoreCase))
                        {
                            sources |= ContactSource.Lync;
                        }
                        else if (string.Equals(src, "SameTime", StringComparison.OrdinalIgnoreCase))
                        {
                            sources |= ContactSource.SameTime;
                        }
                        else
                        {
                            PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("Unknown contact source designation: {}", src);
                        }
                    }
                }

                return sources;
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Always begins the list with "Unknown", then appends each flag whose bits are all set in
        /// the fixed order IC, Lync, SameTime; ConvertToContactSourceDesignation skips the
        /// "Unknown" entry when reading it back.
        /// </summary>
        internal static string ConvertContactSourceDesignationToString(ContactSource contactSource)
        {
            try
            {
                List<string> contactSources = new List<string>();

                PELMEDEX.IceLib.Internal.TraceTopics.Directories.status("contactSourceText: {}", contactSource.ToString());

                contactSources.Add("Unknown");

                if ((contactSource & ContactSource.IC) == ContactSource.IC)
                {
                    contactSources.Add("IC");
                }

                if ((contactSource & ContactSource.Lync) == ContactSource.Lync)
                {
                    contactSources.Add("Lync");
                }

                if ((contactSource & ContactSource.SameTime) == ContactSource.SameTime)
                {
                    contactSources.Add("SameTime");
                }

                return string.Join("|", contactSources.ToArray());
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Get a read-only collection of the '|'-delimited strings stored in a Contact Entry Property.
        /// </summary>
        /// <param name="propertyId"></param>
        /// <returns></returns>
        internal ReadOnlyCollection<string> GetStringCollectionField(ContactProperty propertyId)
        {
            // Splits on '|' without trimming or dropping empty entries, so "a||b" yields three
            // items with an empty middle one. A missing or empty field returns a read-only wrapper
            // over the shared empty list.
            try
            {
                string delimitString = GetStringField(propertyId);

                if (delimitString.Length > 0)
                {
                    string[] strings = delimitString.Split('|');

                    var retVal = new ReadOnlyCollection<string>(strings);

                    return retVal;
                }
                else
                {
                    return _EmptyStringList.AsReadOnly();
                }
            }
            catch (Exception e)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Null or empty filter lists match everything; otherwise every item must match and the
        /// first mismatch ends the check. An item type that does not override MatchesFilterItem
        /// uses the base version, which rejects every entry.
        /// </summary>
        internal bool MatchesFilter(ReadOnlyCollection<ContactFilterItem> filterItems)
        {
            // No filter?
            if (filterItems == null || filterItems.Count == 0)
            {
                return true;
            }

            foreach (ContactFilterItem filterItem in filterItems)
            {
                // All filters must match this item.
                if (!filterItem.MatchesFilterItem(this))
                {
                    return false;
                }
            }

            // All filters matched!
            return true;
        }

        /// <summary>
        /// Compares one property of two entries for sorting, returning negative, zero or positive.
        /// Phone properties compare decoded display strings ignoring case, decoding and caching
        /// them if needed; access rights compare as enum values; missing string values read as ""
        /// and so sort before filled ones.
        /// </summary>
        internal static int CompareProperty(ContactProperty property, ContactEntryImpl x, ContactEntryImpl y)
        {
            switch (property)
            {
                case ContactProperty.BusinessPhone:
                case ContactProperty.BusinessPhone2:
                case ContactProperty.HomePhone2:
                case ContactProperty.MobilePhone:
                case ContactProperty.Fax:
                case ContactProperty.Pager:
                case ContactProperty.AssistantPhone:
                case ContactProperty.HomePhone:
                    {
                        string xVal = x.GetPhoneNumberField(property).DisplayString;
                        string yVal = y.GetPhoneNumberField(property).DisplayString;
                        return string.Compare(xVal, yVal, true);
                    }

                case ContactProperty.AccessRights:
                    {
                        ContactAccessRights xVal = x.GetAccessRightsField(property);
                        ContactAccessRights yVal = y.GetAccessRightsField(property);
                        if (xVal < yVal)
                        {
                            return -1;
                        }

                        if (xVal > yVal)
                        {
                            return 1;
                        }

                        return 0;
                    }

                case ContactProperty.VoicemailLocation:
                    {
                        string xVal = x.GetStringField(property);
                        string yVal = y.GetStringField(property);
                        return string.Compare(xVal, yVal, true);
                    }

                // Lists compare by item count first and only then item by item ignoring case, so
                // ["b"] sorts before ["a", "c"].
                case ContactProperty.Workgroups:
                    {
                        ReadOnlyCollection<string> xVal = x.GetStringCollectionField(property);
                        ReadOnlyCollection<string> yVal = y.GetStringCollectionField(property);

                        if (xVal.Count < yVal.Count)
                        {
                            return -1;
                        }

                        if (xVal.Count > yVal.Count)
                        {
                            return 1;
                        }

                        for (int i = 0; i < xVal.Count && i < yVal.Count; i++)
                        {
                            int result = string.Compare(xVal[i], yVal[i], true);

                            if (result != 0)
                            {
                                return result;
                            }
                        }

                        return 0;
                    }

                // Compared from the raw '|'-separated field like Workgroups, so the items still
                // carry their "skill=", "prof=" and "des=" prefixes rather than being parsed
                // UserSkill objects.
                case ContactProperty.Skills:
                    {
                        ReadOnlyCollection<string> xVal = x.GetStringCollectionField(property);
                        ReadOnlyCollection<string> yVal = y.GetStringCollectionField(property);

                        if (xVal.Count < yVal.Count)
                        {
                            return -1;
                        }

                        if (xVal.Count > yVal.Count)
                        {
                            return 1;
                        }

                        for (int i = 0; i < xVal.Count && i < yVal.Count; i++)
                        {
                            int result = string.Compare(xVal[i], yVal[i], true);

                            if (result != 0)
                            {
                                return result;
                            }
                        }

                        return 0;
                    }

                default:
                    {
                        string xVal = x.GetStringField(property);
                        string yVal = y.GetStringField(property);
                        return string.Compare(xVal, yVal, true);
                    }
            }

        }

        /// <summary>
        /// Initial value of _SpecialIndex; the constructor overwrites it with the passed index.
        /// </summary>
        internal const int SpecialIndexDefault = -1;

        /// <summary>
        /// Represents the Id of the contact entry, e.g., "user.217".
        /// </summary>
        private string _EntryId;

        /// <summary>
        /// Represents the fields of information that this contact contains.
        /// </summary>
        private readonly ContactFields _Fields;

        private readonly object _SyncLock;

        /// <summary>
        /// Cache of decoded phone numbers, so that we aren't decoding them over and over again.
        /// </summary>
        private readonly Dictionary<ContactProperty, DirectoryPhoneNumber> _PhoneNumberFields;

        /// <summary>
        /// Special Index for Contact Object in MRU Cache.
        /// </summary>
        private readonly int _SpecialIndex = SpecialIndexDefault;

        /// <summary>
        /// Shared by all instances and returned by GetPhoneNumberField for every empty phone field.
        /// </summary>
        private static readonly DirectoryPhoneNumber _EmptyPhoneNumber = new DirectoryPhoneNumber();
        /// <summary>
        /// Backing list for GetStringCollectionField's empty result; the ReadOnlyCollection wrapper
        /// keeps callers from adding to it.
        /// </summary>
        private static readonly List<string> _EmptyStringList = new List<string>();

        /// <summary>
        /// Null when the entry has no tracker data; otherwise holds the string that
        /// CompressTrackerData removed from _Fields.
        /// </summary>
        private CompressedString _TrackerData;

        /// <summary>
        /// Parsed from the ExternalContactEntries field by ContactFields and replaced with a new
        /// object when a merge changes that field.
        /// </summary>
        internal ExternalContactEntries ExternalContactEntries
        {
            get { return _Fields.ExternalContactEntries; }
        }
    }
}
