/*
 * Holds a phone number classification's id and display name, both checked by guards at
 * construction and not changeable afterwards, plus a culture-invariant text form.
 */
namespace PELMEDEX.IceLib.Configuration
{
    class PhoneNumberClassificationDetails
    {
        internal PhoneNumberClassificationDetails(string id, string displayName)
        {
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");

            Id = id;
            DisplayName = displayName;
        }

        internal string Id { get; private set; }
        internal string DisplayName { get; private set; }

        /// <summary>
        /// Readable description of PhoneNumberClassificationDetails object.
        /// </summary>
        public override string ToString()
        {
            // For example, id "a" and display name "b" give Id='a', DisplayName='b'.
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "Id='{0}', DisplayName='{1}'",
                Id, DisplayName);
        }
    }
}
