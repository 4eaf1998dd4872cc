/*
 * Imperial mass units numbered in ascending size, from grain to ton.
 */
namespace PELMEDEX.Measurement
{
    public enum ImperialMassUnit
    {
        Grain = 0,
        Drachm = 1,
        Ounce = 2,
        Pound = 3,
        Stone = 4,
        Quarter = 5,
        Hundredweight = 6,
        Ton = 7
    }
}
