/*
 * Counts down from a timeout by reading a Stopwatch, and can fire a callback once through a
 * one-shot Threading.Timer. _Timeout is the effective deadline and _RequestedTimeout is the
 * original one; Reset and Restart copy the original back. Stop pauses both the watch and the
 * timer, and Start resumes them. Each time the timer is rescheduled it uses the time remaining, so
 * paused time is not counted. Without a callback there is no timer, and expiry is seen only by
 * polling IsExpired or Remaining.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace PELMEDEX.Diagnostics
{
    /// <summary> 
    /// A countdown timer that can pass state to its callback. 
    /// </summary> 
    public class CountdownStopwatch
    {
        #region Fields

        /// <summary>
        /// A value of -1 ms is what Threading.Timer takes to mean "never fire"; a period of -1 ms
        /// makes it fire once.
        /// </summary>
        private static readonly TimeSpan _Infinite = TimeSpan.FromMilliseconds(-1d);

        /// <summary>
        /// Set to zero by isExpired, so the countdown starts out already expired.
        /// </summary>
        private TimeSpan _Timeout;
        /// <summary>
        /// Reported by Timeout and restored by Reset and Restart.
        /// </summary>
        private readonly TimeSpan _RequestedTimeout;

        private readonly Stopwatch _Watch;
        /// <summary>
        /// Null when no callback is given, which is why RestartTimer and StopTimer return early.
        /// </summary>
        private readonly Timer _Timer;

        #endregion

        #region Constructors

        /// <summary> 
        /// Initializes a new instance of the CountdownStopwatch class. 
        /// </summary> 
        /// <param name="callback">The callback to invoke when the timeout elapses.</param>
        /// <param name="state">An opaque object to pass to the callback upon invocation.</param>
        /// <param name="timeout"></param>
        /// <param name="isExpired"></param>
        public CountdownStopwatch(Action<object> callback, object state, TimeSpan timeout, bool isExpired)
        {
            _RequestedTimeout = timeout;
            _Timeout = _RequestedTimeout;

            // The watch starts here, so the countdown runs from construction without a call to
            // Start.
            _Watch = Stopwatch.StartNew();

            if (isExpired)
            {
                 // With a zero deadline, Elapsed >= 0 is always true, so IsExpired is true at once
                 // and Remaining is negative.
                 _Timeout = TimeSpan.FromTicks(0);
            }

            if (callback != null)
            {
                var timerCallback = new TimerCallback(s => callback(s));

                // Created disabled so that _Timer is assigned before RestartTimer computes the
                // real due time.
                _Timer = new Timer(timerCallback, state, _Infinite, _Infinite);
                // For an already-expired instance, dueTime clamps to zero, so the callback fires
                // almost at once.
                RestartTimer();
            }
        }

        public CountdownStopwatch(Action<object> callback, object state, TimeSpan timeout)
            : this(callback, state, timeout, false)
        {
        }

        public CountdownStopwatch(TimeSpan timeout, bool isExpired)
            : this(null, null, timeout, isExpired)
        {
        }

        public CountdownStopwatch(TimeSpan timeout)
            : this(timeout, false)
        {
        }

        public CountdownStopwatch(Action<object> callback, object state, int millisecondsTimeout, bool isExpired)
            : this(callback, state, TimeSpan.FromMilliseconds(millisecondsTimeout), isExpired)
        {
        }

        public CountdownStopwatch(Action<object> callback, object state, int millisecondsTimeout)
            : this(callback, state, millisecondsTimeout, false)
        {
        }

        public CountdownStopwatch(int millisecondsTimeout, bool isExpired)
            : this(null, null, millisecondsTimeout, isExpired)
        {
        }

        public CountdownStopwatch(int millisecondsTimeout)
            : this(millisecondsTimeout, false)
        {
        }

        #endregion

        #region Public Properties

        public TimeSpan Timeout
        {
            // Returns the requested value even when isExpired zeroed the effective deadline.
            get { return _RequestedTimeout; }
        }

        public bool IsRunning
        {
            get { return _Watch.IsRunning; }
        }

        public bool IsExpired
        {
            get
            {
                // The test is inclusive: with a 5 s timeout the instance is expired at exactly 5 s
                // elapsed.
                return _Watch.Elapsed >= _Timeout;
            }
        }

        public TimeSpan Remaining
        {
            // Goes negative after expiry; for example, a 5 s timeout with 7 s elapsed gives -2 s.
            get { return _Timeout - _Watch.Elapsed; }
        }

        #endregion

        #region Public Methods

        public CountdownStopwatch Start()
        {
            // The watch is resumed before the timer is rescheduled, so Remaining reflects the time
            // already used.
            _Watch.Start();
            RestartTimer();

            return this;
        }

        public CountdownStopwatch Stop()
        {
            // The timer is halted first so it cannot fire while the watch is being paused.
            StopTimer();
            _Watch.Stop();

            return this;
        }

        public CountdownStopwatch Reset()
        {
            StopTimer();
            
            _Timeout = _RequestedTimeout;
            // Leaves the watch stopped at zero with the timer disabled, so Start is needed to
            // count again.
            _Watch.Reset();

            return this;
        }

        public CountdownStopwatch Restart()
        {
            StopTimer();
            
            _Timeout = _RequestedTimeout;
            
            _Watch.Reset();
            _Watch.Start();
            
            RestartTimer();

            return this;
        }
        #endregion

        #region Overridden Methods

        public override string ToString()
        {
            var runningText = IsRunning ? "Running" : "Not running";
            var expiredText = IsExpired ? "Expired" : "Not expired";

            return string.Format("Timeout: {0}, Remaining: {1} ({2} - {3})", Timeout, Remaining, runningText, expiredText);
        }

        #endregion

        #region Private Methods

        private void RestartTimer()
        {
            if (_Timer == null)
            { return; }

            // A negative deadline such as -1 ms is passed straight through as the due time;
            // otherwise the timer is due when the remaining time runs out.
            var dueTime = _Timeout < TimeSpan.Zero ? _Timeout : Remaining;
            // Past expiry, Remaining is negative, so it is clamped to zero and the callback fires
            // immediately.
            if (_Timeout >= TimeSpan.Zero && dueTime < TimeSpan.Zero)
            { dueTime = TimeSpan.Zero; }
            // The timer drops a due time's fraction of a millisecond, so it is rounded up; else the
            // callback ran before IsExpired turned true.
            if (_Timeout >= TimeSpan.Zero)
            { dueTime = TimeSpan.FromMilliseconds(Math.Ceiling(dueTime.TotalMilliseconds)); }

            // Example: a Remaining of 1499.3 ms becomes a due time of 1500 ms. The infinite period
            // makes each schedule fire at most once.
            _Timer.Change(dueTime, _Infinite);
        }

        private void StopTimer()
        {
            if (_Timer == null)
            { return; }

            // Setting both values to -1 ms disables the timer without disposing it, so
            // RestartTimer can rearm it later.
            _Timer.Change(_Infinite, _Infinite);
        }

        #endregion
    }
}
