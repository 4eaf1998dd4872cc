using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>Represents an entry returned from a QueryPhoneNumberDetails request.</summary>
    [Serializable]
    public class PhoneNumber
    {
        /// <summary>Constructs a PhoneNumber instance.</summary>
        internal PhoneNumber()
        {
        }

        /// <summary>
        /// These keys are matched exactly, and any other key in the additional details is read and
        /// then ignored.
        /// </summary>
        private const string _EditBaseIdentifier = "edit-base";
        private const string _ExtensionIdentifier = "extension";
        private const string _AutoDialExtensionIdentifier = "auto-dial-extension";

        /// <summary>
        /// Reads a count followed by that many key and value string pairs. If a read fails, the
        /// fields read so far are kept and the exception is only traced, so the caller gets no
        /// error.
        /// </summary>
        internal void ReadAdditionalDetails(PELMEDEX.ThinBridge.NotifierReader reader)
        {
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                try
                {
                    // The count is unsigned, so a count of zero reads nothing and leaves the edit
                    // base, extension and auto-dial flag at their defaults.
                    uint itemCount = reader.ReadUInt32();
                    for (uint itemIndex = 0; itemIndex < itemCount; ++itemIndex)
                    {
                        string key = reader.ReadString();
                        string value = reader.ReadString();

                        switch (key)
                        {
                            case _EditBaseIdentifier:
                                _EditBase = value;
                                break;
                            case _ExtensionIdentifier:
                                _Extension = value;
                                break;
                            case _AutoDialExtensionIdentifier:
                                // Only the exact string "1" turns the flag on; null, empty, "0",
                                // "true" and any other value give false.
                                _AutoDialExtension = string.IsNullOrEmpty(value) ? false : (value == "1" ? true : false);
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                }
            }
        }

        /// <summary>
        /// Fields are read in a fixed order that has to match the order the server writes them in.
        /// Moving one read shifts every later field.
        /// </summary>
        internal static PhoneNumber Read(PELMEDEX.ThinBridge.NotifierReader reader)
        {
            using (ScopeTrace scope = TraceTopics.Interactions.scope())
            {
                PhoneNumber addressInfo = new PhoneNumber();

                // If a read throws, the exception is traced and a partly filled instance is still
                // returned instead of the error being passed up.
                try
                {
                    addressInfo._RawText = reader.ReadString();
                    addressInfo._NormalizedText = reader.ReadString();
                    addressInfo._DisplayText = reader.ReadString();
                    addressInfo._DefaultClassification = reader.ReadString();
                    addressInfo._DialCapable = reader.ReadBoolean();
                    string queueType = reader.ReadString();
                    // A queue type string that is not recognised becomes QueueType.None rather
                    // than raising an error.
                    addressInfo._QueueType = QueueId.ToQueueType(queueType);
                    addressInfo._QueueName = reader.ReadString();
                    addressInfo._VoicemailCapable = reader.ReadBoolean();
                    addressInfo._Internal = reader.ReadBoolean();
                    uint classificationCount = reader.ReadUInt32();
                    // The array gets its size before any classification is read, so a read that
                    // fails partway through leaves null entries at the end.
                    addressInfo._Classifications = new string[classificationCount];

                    for (uint classificationIndex = 0; classificationIndex < classificationCount; ++classificationIndex)
                    {
                        string classification = reader.ReadString();
                        addressInfo._Classifications[classificationIndex] = classification;
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                }

                return addressInfo;
            }
        }

        /// <summary>Returns the matched text given to the request as well as any prepended or appended text,
        /// but without any formatting.</summary>
        public string RawText { get { return _RawText; } }

        /// <summary>Returns the fully normalized text.</summary>
        public string NormalizedText { get { return _NormalizedText; } }

        /// <summary>Returns the text used for display.</summary>
        public string DisplayText { get { return _DisplayText; } }

        /// <summary>Returns the default classification for the matched addressing rules.</summary>
        public string DefaultClassification { get { return _DefaultClassification; } }

        /// <summary>Returns the list of classifications for the matched addressing rules.</summary>
        public ReadOnlyCollection<string> Classifications { get { return Array.AsReadOnly(_Classifications); } }

        /// <summary>Returns whether the phone number represents an internal interaciton.</summary>
        public bool Internal { get { return _Internal; } }

        /// <summary>Returns the queue type representating by the phone number.</summary>
        public QueueType QueueType { get { return _QueueType; } }

        /// <summary>Returns the name of the queue represented by the phone number.</summary>
        public string QueueName { get { return _QueueName; } }

        /// <summary>Returns whether an interaction to the addressed destination can be voicemailed.</summary>
        public bool VoicemailCapable { get { return _VoicemailCapable; } }

        /// <summary>Returns whether the addressed destination is capable of being dialed (PlaceCall API).</summary>
        public bool DialCapable { get { return _DialCapable; } }
        /// <summary>Returns the edit base of the phone number.</summary>
        public string EditBase { get { return _EditBase; } }
        /// <summary>Returns the extension of the phone number.</summary>
        public string Extension { get { return _Extension; } }

        /// <summary>Returns whether the extension is dialed automatically.</summary>
        public bool AutoDialExtension { get { return _AutoDialExtension; } }

        private string _RawText = string.Empty;
        private string _NormalizedText = string.Empty;
        private string _DisplayText = string.Empty;
        private string _DefaultClassification = string.Empty;
        /// <summary>
        /// Stays null if reading fails before the classification count. Classifications then
        /// throws, because Array.AsReadOnly rejects null.
        /// </summary>
        private string[] _Classifications;
        private string _QueueName = string.Empty;
        private string _EditBase = string.Empty;
        private string _Extension = string.Empty;
        private bool _Internal;
        private QueueType _QueueType;
        private bool _VoicemailCapable;
        private bool _DialCapable;
        private bool _AutoDialExtension;

        /// <summary>Returns the string representation of the PhoneNumber.</summary>
        /// <returns>The string representation of the PhoneNumber.</returns>
        public override string ToString()
        {
            return string.Format("[{0}:NormalizedText={1}, DisplayText={2}, RawText={3}, DefaultClassification={4}, Classifications={5}, DialCapable={6}, QueueType={7}, QueueName={8}, VoicemailCapable={9}, Internal={10}, EditBase={11}, Extension={12}, AutoDialExtension={13}]", GetType().FullName, _NormalizedText, _DisplayText, _RawText, _DefaultClassification, PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray(string.Empty, _Classifications, "|"), _DialCapable, _QueueType, _QueueName, _VoicemailCapable, _Internal, _EditBase, _Extension, _AutoDialExtension);
        }
    }
}
