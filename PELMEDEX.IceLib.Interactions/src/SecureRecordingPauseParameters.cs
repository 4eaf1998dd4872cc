using PELMEDEX.IceLib.Internal;
using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Secure recording pause parameters.
    /// </summary>
    /// <example>
    /// <code>
    /// SecureRecordingPauseParameters pauseParameters = new SecureRecordingPauseParameters(SecureRecordingPauseAction.Resume);
    /// </code>
    /// </example>
    public class SecureRecordingPauseParameters
    {
        /// <summary>
        /// Recording pause action.
        /// </summary>
        public SecureRecordingPauseAction Action { get; private set; }

        /// <summary>
        /// Recording pause timeout.
        /// </summary>
        public TimeSpan Timeout { get; private set; }

        /// <summary>
        /// Constructors. Creates an instance of the SecureRecordingPauseParameters with the specified normal action.
        /// </summary>
        /// <param name="action">Recording pause action.</param>
        /// <exception cref="ArgumentException">Thrown if action contains an invalid value.</exception>
        public SecureRecordingPauseParameters(SecureRecordingPauseAction action)
        {
            // None and PauseWithSpecifiedTimeout are rejected here; the timeout variant must be
            // built through the TimeSpan constructor so it always has a valid timeout.
            if (action == SecureRecordingPauseAction.None || action == SecureRecordingPauseAction.PauseWithSpecifiedTimeout)
            {
                throw Error.InvalidEnumValue("action");
            }
            Action = action;
            // Non-timeout actions always carry TimeSpan.Zero.
            Timeout = TimeSpan.Zero;
        }

        /// <summary>
        /// Constructors. Creates an instance of SecureRecordingPauseParameters with a Pause - Wait Timeout action.
        /// </summary>
        /// <param name="timeout">Timeout for the recording pause.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if Timeout is out of range (less than one second, or
        /// not less than the maximum 32-bit signed integer when specified as a total number of seconds).</exception>
        public SecureRecordingPauseParameters(TimeSpan timeout)
        {
            // The accepted range is from 1 second inclusive up to int.MaxValue seconds exclusive,
            // so the value fits in an int of seconds. For example, 0.5 s is rejected and 1 s is
            // accepted.
            if (timeout.TotalSeconds >= int.MaxValue || timeout.TotalSeconds < 1)
            {
                throw Error.ArgumentOutOfRange("timeout");
            }
            Action = SecureRecordingPauseAction.PauseWithSpecifiedTimeout;
            Timeout = timeout;
        }
    }
}
