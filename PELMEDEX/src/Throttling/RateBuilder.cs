/*
 * Builds a Rate fluently: ThrottleTo, AtMost or NoMoreThan takes the count, Every takes the
 * period, and Milliseconds produces the Rate. Each entry call creates a fresh private Builder that
 * records the values in turn, so separate chains never share state.
 */
using System;

namespace PELMEDEX.Throttling
{
    public class RateBuilder : IRateBuilder, IFluentInterface
    {
        /// <summary>
        /// Explicit interface implementation, so a call through IRateBuilder reaches the same
        /// static entry point.
        /// </summary>
        RateBuilderInterfaces.IPeriod IRateBuilder.ThrottleTo(int count)
        {
            return ThrottleTo(count);
        }

        /// <summary>
        /// Initiates the fluent interface for the limit.
        /// </summary>
        /// <param name="count">The max number that are allowed to pass through the limit.</param>
        /// <returns></returns>
        public static RateBuilderInterfaces.IPeriod ThrottleTo(int count)
        {
            return new Builder().ThrottleTo(count);
        }

        /// <summary>
        /// AtMost and NoMoreThan are aliases of ThrottleTo.
        /// </summary>
        public static RateBuilderInterfaces.IPeriod AtMost(int count)
        {
            return ThrottleTo(count);
        }

        public static RateBuilderInterfaces.IPeriod NoMoreThan(int count)
        {
            return ThrottleTo(count);
        }

        Type IFluentInterface.GetType()
        {
            return GetType();
        }

        private class Builder : RateBuilderInterfaces.IPeriod, RateBuilderInterfaces.IRate, IFluentInterface
        {
            private int _Count;
            /// <summary>
            /// Held as a plain int; only Milliseconds() treats it as milliseconds.
            /// </summary>
            private int _PeriodInt;

            public RateBuilderInterfaces.IPeriod ThrottleTo(int count)
            {
                _Count = count;
                return this;
            }

            public RateBuilderInterfaces.IRate Every(int period)
            {
                _PeriodInt = period;
                return this;
            }

            public RateBuilderInterfaces.IRate Every(TimeSpan period)
            {
                // The int cast truncates TotalMilliseconds, so a period of 1.5 ms becomes 1.
                return Every((int)period.TotalMilliseconds);
            }

            public Rate Milliseconds()
            {
                // Rate converts the int with TimeSpan.FromMilliseconds, so
                // Every(250).Milliseconds() gives a Period of 250 ms.
                return new Rate(_Count, _PeriodInt);
            }

            Type IFluentInterface.GetType()
            {
                return GetType();
            }
        }
    }
}
