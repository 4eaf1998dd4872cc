/*
 * Immutable pair of a count and a period, such as 5 per 1000 ms; neither value is validated.
 */
using System;

namespace PELMEDEX.Throttling
{
	public struct Rate
	{
		private readonly int _Count;

		private readonly TimeSpan _Period;

		public int Count { get { return _Count; } }

		public TimeSpan Period { get { return _Period; } }

		public Rate(int count, TimeSpan period)
		{
			_Count = count;
		    _Period = period;
		}

		/// <summary>
		/// For example, new Rate(5, 1000) holds Count 5 and a Period of one second.
		/// </summary>
		public Rate(int count, int periodMilliseconds)
			: this(count, TimeSpan.FromMilliseconds(periodMilliseconds))
		{

		}
	}
}
