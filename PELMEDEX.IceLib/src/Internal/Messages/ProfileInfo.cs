/*
 * Holds one profile key with its list of string values. It serializes inline, with no header, as
 * the key followed by a count-prefixed value list. GetProfileInfoResponse and
 * SetProfileInfoRequest write and read lists of these records back to back, so each record must
 * consume exactly what it wrote.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class ProfileInfo : Message {
    	protected List<string> _ProfileValues = new List<string>();
        protected string _ProfileKey;
        public string ProfileKey
        {
            get
            {
                return _ProfileKey;
            }
            set
            {
                _ProfileKey = value;
                _InternalUseOnlyHasSetProfileKey = true;
            }
        }
        protected bool _InternalUseOnlyHasSetProfileKey;

        public List<string> ProfileValues
        {
            get
            {
                return _ProfileValues;
            }
            set
            {
                _ProfileValues = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // The key is required and checked before writing. The value list has no flag, so an
            // empty list writes a zero count.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetProfileKey, "ProfileKey");
            writer.Write(ProfileKey);
            writer.Write(_ProfileValues.Count);
            for(int i = 0; i < _ProfileValues.Count; i++) {
                string val = _ProfileValues[i];
                writer.Write(val);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                ProfileKey = reader.ReadString();
                int arraySize0 = reader.ReadInt32();
                List<string> profileValues = new List<string>();
                // A count of zero or less leaves ProfileValues empty, while the key is still set.
                for(int i = 0; i < arraySize0; i++) {
                    string val;
                    val = reader.ReadString();
                    profileValues.Add(val);
                }
                // A new list replaces the old reference. Reading through the setter marks
                // ProfileKey as set, so the record can be sent again.
                ProfileValues = profileValues;

                return this;
    }
    }

} 
