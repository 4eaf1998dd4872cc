/*
 * Imperial length units numbered in ascending size, from thou to league.
 */
namespace PELMEDEX.Measurement
{
    public enum ImperialLengthUnit
    {
        Thou = 0,
        Inch = 1,
        Foot = 2,
        Yard = 3,
        Furlong = 4,
        Mile = 5,
        League = 6
    }
}
