namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalClassOfService
    {
        /// <summary>
        /// The numbers are set explicitly; keep existing values when adding members.
        /// </summary>
        eClassOfServiceGeneral = 0,
        eClassOfServiceHighlyAvailable = 1,
        eClassOfServiceSparselyAvailable = 2
    }
}
