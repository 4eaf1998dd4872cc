using System;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Represents a unique ID to represent a contextually aware object.
	/// </summary>
	internal class InstanceId
	{
		static private long _UniqueId;

		/// <summary>
		/// The underlying Id.
		/// </summary>
		private readonly ulong _Value;

		/// <summary>
		/// Instantiate new instance of instance Id.
		/// </summary>
		public InstanceId()
		{
			// Reset the counter when it reaches its maximum so InterlockedIncrement does not cause numeric overflow issues
			Interlocked.CompareExchange(ref _UniqueId, 0, long.MaxValue);
			// Ids start at 1. Once the counter sits at long.MaxValue it is reset to 0, so the next
			// id is 1 again and the value fits in ulong.
			_Value = (UInt64)Interlocked.Increment(ref _UniqueId);
		}

		/// <summary></summary>
		public ulong Value
		{
			get
			{
				return _Value;
			}
		}

		/// <summary></summary>
		public static implicit operator ulong(InstanceId instanceId)
		{
			return instanceId._Value;
		}

		/// <summary></summary>
		public override string ToString()
		{
			return _Value.ToString();
		}
	}
}
