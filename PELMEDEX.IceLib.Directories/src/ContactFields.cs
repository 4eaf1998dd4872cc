/*
 * Stores a contact's field values in a string array indexed by the numeric value of each
 * ContactProperty, where a null slot means the field is absent and an empty string means present
 * but blank. The array length is the largest enum value plus one, computed once and shared by all
 * instances. Three fields also keep parsed companions, presence providers, external contact
 * entries and skills, which Add and the Set methods rebuild from the string while the plain
 * indexer updates only the string. Enumeration, Count and ToString visit only non-null slots whose
 * index is a defined enum value, in ascending index order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


namespace PELMEDEX.IceLib.Directories
{
    internal class ContactFields : IEnumerable<KeyValuePair<ContactProperty, string>>
    {
        /// <summary>
        /// The first construction scans the enum for its largest value, e.g. values 0 to 40 give 41
        /// slots, so every property value is a valid index.
        /// </summary>
        internal ContactFields()
        {
            if (_FieldsSize == 0)
            {
                Array array = Enum.GetValues(typeof(ContactProperty));

                foreach (int enumVal in array)
                {
                    if (enumVal > _FieldsSize)
                    {
                        _FieldsSize = enumVal;
                    }
                }

                _FieldsSize += 1;
            }

            _Fields = new string[_FieldsSize];
        }

        internal ContactFields(ContactFields fields)
        {
            // Strings are immutable, so cloning the array separates the copies; the parsed
            // companions are cloned through their own Clone methods and each skill is cloned one
            // by one.
            _Fields = (string[])fields._Fields.Clone();
            _PresenceProviders = fields.ExternalPresenceProviders.Clone();
            _ExternalContactEntries = fields.ExternalContactEntries.Clone();

            foreach (UserSkill skill in fields.Skills)
            {
                _Skills.Add(skill.Clone());
            }
        }

        internal string this[ContactProperty property]
        {
            get
            {
                // Returns null for an absent field; a value outside the array throws
                // IndexOutOfRangeException.
                return _Fields[(int)property];
            }

            set
            {
                _Fields[(int)property] = value;
            }
        }

        /// <summary>
        /// Unlike the indexer, also refreshes the parsed companion: null or empty text for presence
        /// providers or external entries leaves the previous parsed object in place, while Skills
        /// is always reparsed, so empty text clears the list.
        /// </summary>
        internal void Add(ContactProperty property, string fieldValue)
        {
            this[property] = fieldValue;

            if(property == ContactProperty.ExternalPresenceProviders && !string.IsNullOrEmpty(fieldValue))
            {
                SetExternalPresenceProviders(fieldValue);
            }
            else if(property == ContactProperty.ExternalContactEntries && !string.IsNullOrEmpty(fieldValue))
            {
                SetExternalContactEntries(fieldValue);
            }
            else if(property == ContactProperty.Skills)
            {
                SetSkills(fieldValue);
            }
        }

        /// <summary>
        /// Walks every slot on each call.
        /// </summary>
        internal int Count
        {
            get
            {
                int count = 0;

                for (int index = 0; index < _Fields.Length; index++)
                {
                    if (_Fields[index] != null && Enum.IsDefined(typeof(ContactProperty), index))
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        internal bool TryGetValue(ContactProperty property, out string fieldValue)
        {
            fieldValue = this[property];
            
            // An empty string counts as present; only null is absent.
            if (fieldValue != null)
            {
                return true;
            }

            return false;
        }

        internal bool ContainsKey(ContactProperty property)
        {
            bool containsKey = (this[property] == null ? false : true);

            return containsKey;
        }

        internal void Remove(ContactProperty property)
        {
            // Clears only the string slot; parsed companions are left as they are.
            this[property] = null;
        }

        internal ExternalPresenceProviders ExternalPresenceProviders
        {
            get { return _PresenceProviders; }
        }

        internal List<UserSkill> Skills
        {
            get { return this._Skills; }
        }

        internal void SetExternalPresenceProviders(string xml)
        {
            _PresenceProviders = new ExternalPresenceProviders(xml);
        }

        internal ExternalContactEntries ExternalContactEntries
        {
            get { return _ExternalContactEntries; }
        }

        internal void SetExternalContactEntries(string xml)
        {
            _ExternalContactEntries = new ExternalContactEntries(xml);
        }
        
        /// <summary>
        /// Parses text such as "skill=Sales|prof=3|des=5|skill=Billing|prof=1|des=2" into two
        /// UserSkill objects. Each "skill=" segment starts a new skill and "prof=" or "des=" set
        /// values on the current one; those are ignored before the first skill or when not an
        /// integer, and other segments are skipped. Text with fewer than three segments leaves the
        /// list empty.
        /// </summary>
        internal void SetSkills(string encodedSkills)
        {
            _Skills.Clear();

            if (string.IsNullOrEmpty(encodedSkills))
            {
                return;
            }

            string[] skills = encodedSkills.Split('|');

            if (skills.Length < 3)
            {
                return;
            }

            UserSkill skill = null;

            int proficiency, desireToUse;

            foreach (string skillData in skills)
            {
                if (skillData.StartsWith(_SkillsIdentifier))
                {
                    if (skill != null)
                    {
                        _Skills.Add(skill);
                    }

                    skill = new UserSkill();
                    skill.Name = skillData.Substring(_SkillsIdentifier.Length);
                }
                else if (skillData.StartsWith(_ProficiencyIdentifier))
                {
                    proficiency = 0;

                    if (skill != null && int.TryParse(skillData.Substring(_ProficiencyIdentifier.Length), out proficiency))
                    {
                        skill.Proficiency = proficiency;
                    }
                }
                else if (skillData.StartsWith(_DesireToUseIdentifier))
                {
                    desireToUse = 0;

                    if (skill != null && int.TryParse(skillData.Substring(_DesireToUseIdentifier.Length), out desireToUse))
                    {
                        skill.DesireToUse = desireToUse;
                    }
                }
            }

            if (skill != null)
            {
                _Skills.Add(skill);
            }
        }

        #region IEnumerable<KeyValuePair<ContactProperty,string>> Members

        public IEnumerator<KeyValuePair<ContactProperty, string>> GetEnumerator()
        {
            // Lazy iterator over the live array, so a value written to a later slot during
            // enumeration may still be returned.
            for (int index = 0; index < _Fields.Length; index++)
            {
                if (_Fields[index] != null && Enum.IsDefined(typeof(ContactProperty), index))
                {
                    yield return new KeyValuePair<ContactProperty, string>((ContactProperty)index, _Fields[index]);
                }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("ContactFields: { ");

            for (int index = 0; index < _Fields.Length; index++)
            {
                if (_Fields[index] != null && Enum.IsDefined(typeof(ContactProperty), index))
                {
                    sb.AppendFormat("{0}=>{1}, ", Enum.ToObject(typeof(ContactProperty), index), _Fields[index]);
                }
            }

            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Prefixes matched with StartsWith at the start of each '|'-separated segment of the
        /// Skills field.
        /// </summary>
        internal const string _SkillsIdentifier = "skill=";
        internal const string _ProficiencyIdentifier = "prof=";
        internal const string _DesireToUseIdentifier = "des=";

        private readonly string[] _Fields;
        /// <summary>
        /// Shared by all instances; zero means the size has not been computed yet.
        /// </summary>
        private static int _FieldsSize = 0;
        private ExternalPresenceProviders _PresenceProviders = new ExternalPresenceProviders();
        private ExternalContactEntries _ExternalContactEntries = new ExternalContactEntries();
        private List<UserSkill> _Skills = new List<UserSkill>();
    }
}
