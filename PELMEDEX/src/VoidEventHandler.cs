namespace PELMEDEX
{
    /// <summary>
    /// Callback taking no arguments and returning nothing.
    /// </summary>
    public delegate void VoidEventHandler();
}
