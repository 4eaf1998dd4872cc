using System.Diagnostics;

namespace PELMEDEX
{
	public static class ApplicationWatch
	{
		/// <summary>
		/// Starts on first use of the class. Values are Stopwatch ticks, which are not TimeSpan
		/// ticks.
		/// </summary>
		private static readonly Stopwatch _watch = Stopwatch.StartNew();

        /// <summary>
        /// Gets the number of application level ticks.
        /// </summary>
        /// <value>The ticks.</value>
		public static long CurrentTicks
		{
			get { return _watch.ElapsedTicks; }
		}
	}
}
