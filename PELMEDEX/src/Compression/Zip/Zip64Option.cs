/*
 * ZIP64 extension use; Default and Never share the value 0, so they are the same setting.
 */
namespace PELMEDEX.Compression.Zip
{
    public enum Zip64Option
    {
        Default = 0,
        Never = 0,
        AsNecessary = 1,
        Always = 2
    }
}
