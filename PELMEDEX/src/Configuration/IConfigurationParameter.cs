namespace PELMEDEX.Configuration
{
    /// <summary>
    /// Tells an <see cref="IConfigurationSource"/> where a section is saved to or removed from;
    /// null means the source's own configuration file.
    /// </summary>
    public interface IConfigurationParameter
    {
    }
}
