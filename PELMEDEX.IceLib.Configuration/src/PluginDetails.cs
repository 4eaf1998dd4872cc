/*
 * Describes a plugin by key name, required flag, assembly name and identity type. The three
 * strings pass through Guard checks before assignment, and all four values stay fixed after
 * construction because their setters are private.
 */
namespace PELMEDEX.IceLib.Configuration
{
    class PluginDetails
    {
        public string KeyName { get; private set; }
        public bool IsRequired { get; private set; }
        public string AssemblyName { get; private set; }
        public string IdentityType { get; private set; }

        public PluginDetails(string keyName, bool isRequired, string assemblyName, string identityType)
        {
            Guard.ArgumentNotNullOrEmptyString(keyName, "keyName");
            Guard.ArgumentNotNullOrEmptyString(assemblyName, "assemblyName");
            Guard.ArgumentNotNullOrEmptyString(identityType, "identityType");

            KeyName = keyName;
            // IsRequired is a bool, so it has no guard and false is an accepted value.
            IsRequired = isRequired;
            AssemblyName = assemblyName;
            IdentityType = identityType;
        }

        public override string ToString()
        {
            // Uses the invariant culture; IsRequired appears as True or False.
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "KeyName='{0}', IsRequired='{1}', AssemblyName='{2}', IdentityType='{3}'",
                KeyName, IsRequired, AssemblyName, IdentityType);
        }
    }
}
