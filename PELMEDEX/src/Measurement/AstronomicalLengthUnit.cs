/*
 * Length units for astronomical distances, from the light-second to the parsec; the values are
 * sequential indexes, not scale factors.
 */
namespace PELMEDEX.Measurement
{
    public enum AstronomicalLengthUnit
    {
        LightSecond = 0,
        AstronomicalUnit = 1,
        LightMinute = 2,
        Microparsec = 3,
        LightHour = 4,
        LightDay = 5,
        Milliparsec = 6,
        LightWeek = 7,
        LightMonth = 8,
        LightYear = 9,
        Parsec = 10
    }
}
