/*
 * How a registration may coexist with others for the same alias: single, overridable, or multiple.
 */
namespace PELMEDEX.Components
{
    public enum RegistrationSharing
    {
        Single = 0,
        AllowOverride = 1,
        AllowMultiple = 2
    }
}
