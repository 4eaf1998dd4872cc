/*
 * Starts a fluent rate limit: ThrottleTo takes a count and returns the step for its period.
 */
namespace PELMEDEX.Throttling
{
    public interface IRateBuilder : IFluentInterface
    {
        RateBuilderInterfaces.IPeriod ThrottleTo(int count);
    }
}
