using System;

namespace PELMEDEX.Throttling
{
    public class RateBuilderInterfaces
    {
        public interface IPeriod : IFluentInterface
        {
            /// <summary>  Sets the period of the limit. </summary>
            RateBuilderInterfaces.IRate Every(int period);

            /// <summary>  Sets the period of the limit. </summary>
            RateBuilderInterfaces.IRate Every(TimeSpan period);
        }

        public interface IRate : IFluentInterface
        {
            /// <summary> Sets the limit to process per the specified number of milleseconds.</summary>
            Rate Milliseconds();
        }
    }
}
