namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalDeviceType
    {
        /// <summary>
        /// The numbers are set explicitly; keep existing values when adding members.
        /// </summary>
        eDeviceTypeGeneral = 0,
        eDeviceTypeWin32 = 1,
        eDeviceTypePocketPC = 2,
        eDeviceTypeWeb = 3,
        eDeviceTypePhone = 4,
        eDeviceTypeSIP = 5,
        eDeviceTypeLinux = 6,
        eDeviceTypeMac = 7
    }
}
