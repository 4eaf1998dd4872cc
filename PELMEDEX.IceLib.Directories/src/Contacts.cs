/*
 * Parses a binary contact-notification message and turns its rows into ContactEntry objects. The
 * NotificationData constructor reads the payload in a fixed order: filter id, sort id, total
 * count, filtered count, entry count, then for each entry an id string, a field count and that
 * many pairs of Int64 field code and string value, and last an optional boolean. Each entry is
 * held as a NotificationContactData with its NotificationContactFieldData fields in read order.
 * DeserializeContacts later maps every field code to a contact property through the directory
 * metadata category, giving a few codes extra handling.
 */
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// One raw field of a contact: the field code as read from the payload and its value still in
    /// string form.
    /// </summary>
    internal class NotificationContactFieldData
    {
        private long _id;
        public long Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        
        /* This is the value for the contact field, NOT the typed ContactValue that is used in the APIs */
        private string _value;
        public string Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public NotificationContactFieldData(long id, string value)
        {
            Id = id;
            Value = value;
        }
    }
    
    /// <summary>
    /// One raw contact row: its entry id plus its fields in payload order. Fields starts as an
    /// empty collection, so AddField never works on null.
    /// </summary>
    internal class NotificationContactData
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        
        private System.Collections.Generic.ICollection<NotificationContactFieldData> _fields;
        public System.Collections.Generic.ICollection<NotificationContactFieldData> Fields
        {
            get { return _fields; }
            private set { _fields = value; }
        }
        
        public NotificationContactData(string id)
        {
            Id = id;
            Fields = new System.Collections.ObjectModel.Collection<NotificationContactFieldData>();
        }

        public void AddField(NotificationContactFieldData notificationContactFieldData)
        {
            Fields.Add(notificationContactFieldData);
        }
    }

    internal class NotificationData
    {
        private uint _eventId;
        public uint EventId
        {
            get { return _eventId; }
            private set { _eventId = value; }
        }

        private uint _filterId;
        public uint FilterId
        {
            get { return _filterId; }
            private set { _filterId = value;  }
        }

        private uint _sortId;
        public uint SortId
        {
            get { return _sortId; }
            private set { _sortId = value; }
        }

        private uint _totalCount;
        public uint TotalCount
        {
            get { return _totalCount; }
            private set { _totalCount = value; }
        }

        private uint _filteredCount;
        public uint FilteredCount
        {
            get { return _filteredCount; }
            private set { _filteredCount = value; }
        }

        private List<NotificationContactData> _entries;
        public List<NotificationContactData> Entries
        {
            get { return _entries; }
            set { _entries = value; }
        }

        //Adding this value for future use. This value allows us for future proofing in the case where there are more value following it.
        //Old clients will ignore this value if its not requested as they are already read all the data and are not expecting more data.
        //New clients can request an additional boolean when requesting a watchable meta data refresh
        //The service will then send you the bool if requested, adn the client can use it.
        private bool _clearExistingRows;
        public bool ClearExistingRows
        {
            get { return _clearExistingRows; }
            set { _clearExistingRows = value; }
        }

        /// <summary>
        /// Throws ArgumentNullException before reading anything when the message is null. EventId
        /// comes from the message itself, not from the payload.
        /// </summary>
        public NotificationData(Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            EventId = message.EventID;
            Entries = new List<NotificationContactData>();

            try
            {
                // The reads below must stay in this order; reading any value out of place shifts
                // every later value and misreads the rest of the payload.
                var reader = message.Payload.Reader;
                
                FilterId = reader.ReadUInt32();
                SortId = reader.ReadUInt32();
                TotalCount = reader.ReadUInt32();
                FilteredCount = reader.ReadUInt32();
                var entryCount = reader.ReadUInt32();

                // The counts drive the loops. For example, entryCount 2 with fieldCount 3 each
                // reads two id strings, two field counts and six code-and-value pairs.
                for (var eIndex = 0; eIndex < entryCount; ++eIndex)
                {
                    var entryId = reader.ReadString();
                    var fieldCount = reader.ReadUInt32();

                    var data = new NotificationContactData(entryId);
                    
                    for (var fIndex = 0; fIndex < fieldCount; ++fIndex)
                    {
                        var fieldCode = reader.ReadInt64();
                        var fieldValStr = reader.ReadString();

                        data.AddField(new NotificationContactFieldData(fieldCode, fieldValStr));
                    }

                    Entries.Add(data);
                }

                // The trailing boolean is read only when bytes remain after the last entry;
                // otherwise ClearExistingRows keeps its default of false.
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    ClearExistingRows = reader.ReadBoolean();
                }
            }
            catch (Exception ex)
            {
                // Any read failure is logged and rethrown, so the constructor fails instead of
                // returning a partly filled object.
                TraceTopics.Directories.exception(ex);
                throw;
            }
        }

        public List<ContactEntry> DeserializeContacts(DirectoryMetadataCategory directoryMetadataCategory)
        {
            // The capacity is preset because exactly one ContactEntry is produced per raw entry.
            var contacts = new List<ContactEntry>(Entries.Count);
            // Reset for each entry, so an entry with no nickname field gets -1.
            var nickNameFieldId = -1;

            foreach (var xmlData in Entries)
            {
                // Reset for each entry, so a nickname found on one contact is never carried over
                // to the next.
                nickNameFieldId = -1;
                var fields = new ContactFields();
                foreach (var cData in xmlData.Fields)
                {
                    if (cData.Id == (long)ING.ContactGet.NicknameField)
                    {
                        // The nickname field's value is parsed as an Int32; a non-numeric value
                        // makes Convert.ToInt32 throw, which aborts the whole deserialization.
                        nickNameFieldId = Convert.ToInt32(cData.Value);
                    }
                    else if (cData.Id == (long)ING.ContactGet.ExternalPresenceProvidersField)
                    {
                        fields.SetExternalPresenceProviders(cData.Value);
                    }
                    else if (cData.Id == (long)ING.ContactGet.ExternalContactEntriesField)
                    {
                        fields.SetExternalContactEntries(cData.Value);
                    }
                    else if (cData.Id == (long)ING.ContactGet.SkillsField)
                    {
                        fields.SetSkills(cData.Value);
                    }

                    // The special codes above are not skipped here: after their setter call, they
                    // are still stored under their mapped property as well.
                    var contactProperty = ContactDirectoryCacheImpl.IntToDirectoryContactProperty(directoryMetadataCategory, cData.Id);
                    fields[contactProperty] = cData.Value;
                }

                // The nickname id passed here is -1 when the entry has no nickname field.
                var di = new ContactEntryImpl(xmlData.Id, fields, nickNameFieldId);
                var dei = new ContactEntry(di);

                contacts.Add(dei);
            }

            return contacts;
        }
    }
}
