/*
 * Immutable pairing of a ComponentAlias with the RegistrationSharing mode it was registered under.
 * Both arguments are checked in the constructor, and ToString gives a bracketed summary of the
 * two.
 */
namespace PELMEDEX.Components.Internal
{
    internal class ComponentAliasRegistration
    {
        public ComponentAliasRegistration(ComponentAlias componentAlias, RegistrationSharing registrationSharing)
        {
            Guard.ArgumentNotNull(componentAlias, "componentAlias");
            Guard.ArgumentIsValidNonFlagsEnumValue(registrationSharing, "registrationSharing");
            
            ComponentAlias = componentAlias;
            RegistrationSharing = registrationSharing;
        }

        public ComponentAlias ComponentAlias { get; private set; }

        public RegistrationSharing RegistrationSharing { get; private set; }

        public override string ToString()
        {
            string aliasInfo = "[ComponentAliasRegistration:";
            aliasInfo += "RegistrationSharing=";
            aliasInfo += RegistrationSharing;
            aliasInfo += " for ";
            aliasInfo += ComponentAlias;
            aliasInfo += "]";

            return aliasInfo;
        }
    }
}
