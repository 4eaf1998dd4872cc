/*
 * These are state codes numbered 1 to 11 in sequence rather than as bits, so an interaction holds
 * one state at a time, and a default value of 0 matches none.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalInteractionState
    {
        eInteractionStateAlerting = 1,
        eInteractionStateConnected = 2,
        eInteractionStateHeld = 3,
        eInteractionStateParked = 4,
        eInteractionStateInternalDisconnect = 5,
        eInteractionStateExternalDisconnect = 6,
        eInteractionStateMessaging = 7,
        eInteractionStateSuspended = 8,
        eInteractionStateSystem = 9,
        eInteractionStateOffering = 10,
        eInteractionStateProceeding = 11
    }
}
