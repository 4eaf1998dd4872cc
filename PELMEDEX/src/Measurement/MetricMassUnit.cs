/*
 * Metric mass units valued by their power-of-ten exponent relative to the gram: Kilograms is 3,
 * meaning 10^3 grams, and Micrograms is -6, meaning 10^-6 grams.
 */
namespace PELMEDEX.Measurement
{
    public enum MetricMassUnit
    {
        Yoctograms = -24,
        Zeptograms = -21,
        Attograms = -18,
        Femtograms = -15,
        Picograms = -12,
        Nanograms = -9,
        Micrograms = -6,
        Milligrams = -3,
        Centigrams = -2,
        Decigrams = -1,
        Grams = 0,
        Decagrams = 1,
        Hectograms = 2,
        Kilograms = 3,
        Megagrams = 6,
        Gigagrams = 9,
        Teragrams = 12,
        Petagrams = 15,
        Exagrams = 18,
        Zettagrams = 21,
        Yottagrams = 24
    }
}
