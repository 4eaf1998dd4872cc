/*
 * Activates component instances from registration data, either at once or deferred until
 * ProcessDeferredActivations is called.
 */
namespace PELMEDEX.Components.Internal
{
    internal interface IComponentActivation
    {
        object ActivateInstance(ComponentRegistrationData componentRegistration);

        void ActivateInstanceDeferred(ComponentRegistrationData componentRegistration);

        void ProcessDeferredActivations();
    }
}
