using System;
using System.Threading;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// A unique identification value for objects that should receive a unique ID, other than its reference, but are required or bound by some reason to remove the concept of a reference equality.  
    /// To see an example of the how the InstanceId is used, please see any creation or query method for the <see cref="PELMEDEX.IceLib.Connection.Interaction.Interactions" />.
    /// </summary>
    internal class InstanceId
    {
        private readonly UInt64 _Value;
        /// <summary>
        /// This counter is shared by every instance, and it is changed only through Interlocked so
        /// that concurrent constructors never receive the same value.
        /// </summary>
        private static Int64 _UniqueId;

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Internal.InstanceId"/> class.
        /// </summary>
        /// <remarks>
        /// At initialization time, the InstanceId class uses Interlocked.CompareExchange to reset the counter to 0 if it has reached Int64.MaxValue.  From there the value is increased by one.  
        /// </remarks>
        public InstanceId()
        {
            // Resetting to 0 once the counter reaches Int64.MaxValue prevents the increment below
            // from overflowing to a negative value, which would wrap to a huge UInt64. After the
            // reset, ids begin again at 1, so values are unique only until that wraparound.
            Interlocked.CompareExchange(ref InstanceId._UniqueId, 0, Int64.MaxValue);
            // The first id handed out is 1, so 0 is never issued before the reset.
            _Value = (UInt64) Interlocked.Increment(ref InstanceId._UniqueId);
        }

        /// <summary>
        /// Gets the value of the <see cref="PELMEDEX.IceLib.Internal.InstanceId" />.
        /// </summary>
        /// <value>The value.</value>
        public UInt64 Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// Provides a <see langword="UInt64" /> version of the <see cref="PELMEDEX.IceLib.Internal.InstanceId" /> for use in interop scenarios.
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>UInt64 that represents the instanceId</returns>
        /// <remarks>
        /// This operator is used in circumstances where care must be taken while interacting with 3rd party libraries, where assumptions of UInt64 are made.  Please note that the UInt64 cannot be 
        /// directly converted back into a <see cref="PELMEDEX.IceLib.Internal.InstanceId" /> - no equality of the encapsulated value can be assumed.  UInt64 can be converted to a string, however.
        /// </remarks>
        public static implicit operator UInt64(InstanceId instanceId)
        {
            return instanceId._Value;
        }

        /// <summary>
        /// Overrides the <see cref="M:Object.ToString" /> method.  In order to provide a more friendly text description of the <see cref="PELMEDEX.IceLib.Internal.InstanceId" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:InstanceId" />.
        /// </returns>
        /// <remarks>
        /// The ToString method translates the underlying <see langword="UInt64" /> to a string.  This can sometimes be very useful for comparing the ID of two 
        /// objects to see if they are the same instance without casting to a common base type.
        /// </remarks>
        public override string ToString()
        {
            return _Value.ToString();
        }

    }
}
