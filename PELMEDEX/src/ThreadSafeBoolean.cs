using System;
using System.Threading;

namespace PELMEDEX
{
    /// <summary>
    /// A Boolean value that can be updated atomically.
    /// This provides a way to define a thread safe boolean value without
    /// the call-specific locking that would be necessary if read or write
    /// operations were code protected within the thread.
    /// </summary>
    public struct ThreadSafeBoolean
	{
		/// <summary>
		/// Held as an int because Interlocked.Exchange has no bool overload. 1 means true and 0
		/// means false.
		/// </summary>
		private int _Value;

		/// <summary>
		/// Creates and initializes a new instance with the boolean value <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The boolean value to initialize the instance with. </param>
		public ThreadSafeBoolean(bool value)
		{
			// As a struct, every copy has its own _Value. Threads only see each other's updates
			// when they all work on the same storage location.
			_Value = value ? 1 : 0;
		}

		/// <summary>
		/// Explicitly set to <see langword="true"/>.
		/// </summary>
		public bool SetTrue()
		{
			// Returns true only when this call changed the value from false. Among racing callers,
			// exactly one gets true.
			return (Interlocked.Exchange(ref _Value, 1) == 0);
		}
        
		/// <summary>
		/// Explicitly set to <see langword="false"/>.
		/// </summary>
		public bool SetFalse()
		{
			// Returns true only when this call changed the value from true.
			return (Interlocked.Exchange(ref _Value, 0) == 1);
		}

		/// <summary>
		/// Sets the boolean value to the given value. 
        /// true if <paramref name="value"/> is <see langword="true"/>; otherwise, false.
		/// </summary>
		public bool Set(bool value)
		{
			// Returns whether the stored value actually changed.
			if (!value)
				return SetFalse();
			return SetTrue();
		}

        /// <summary>
        /// Performs the conversion from the class's underlying flag data type.
        /// </summary>
        /// <param name="instance">
        /// The thread-safe boolean instance to convert from. 
        /// </param>
        /// <returns>
        /// A <see cref="System.Boolean"/> that represents the boolean value
        /// stored in the <paramref name="instance"/> parameter. 
        /// </returns>
        public static implicit operator bool(ThreadSafeBoolean instance)
        {
            // memory needs to be synchronized due to an optimization the JIT
            // does where it checks a boolean with a cached local copy.
            Thread.MemoryBarrier();
            return (instance._Value == 1);
        }
    }
}
